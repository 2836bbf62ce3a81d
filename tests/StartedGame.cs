extern alias server;
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.Sp;

namespace Game.Tests.Started
{
    /// <summary>The game started once from the Player's scene, with the server stand-in, for every test class of
    /// this namespace. The game's singletons live as long as the process, so these tests run in a test process
    /// of their own (README, .ci/run).</summary>
    public sealed class StartedGame : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly server::GameServer.Server Server = new server::GameServer.Server();

        public StartedGame()
        {
            EngineLoop.Reset();
            Debug.logWritten += (text, type) => { lock (Log) Log.Add(text); };
            Server.Start(7788);
            Server.StartUpdate(7789, 7790);
            // A device on which the game ran before: no installed update, and the volumes its pause panel saved.
            Scene.NewDevice();
            GData.Set(GDataType.MusicVolume, "0.5");
            GData.Set(GDataType.SoundVolume, "0.6");
            GamePlayer.Scene.Load();
        }

        public void Dispose() { Server.Stop(); }

        /// <summary>A battle is on, with its main panel up.</summary>
        public static bool InBattle()
        {
            var ctrler = BFLogicMgr.instance.playCtrler;
            return BFDataMgr.instance.inRoom && ctrler != null && ctrler.localPlayer != null && ctrler.localPlayer.kingFish != null
                && GlobalObjs.s_curMainPanel != null && GlobalObjs.s_curMainPanel.activeInHierarchy;
        }

        /// <summary>Runs frames at the engine loop's 30 a second in real time, as the Player does, so that the room's
        /// frames come in step with the game's clock; for that long, or until the condition holds.</summary>
        public static bool Play(float seconds, Func<bool> until = null)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= seconds * 30; i++)
            {
                EngineLoop.Frame(1f / 30f);
                if (until != null && until()) return true;
                int wait = (int)(i * 1000 / 30f - clock.ElapsedMilliseconds);
                if (wait > 0) System.Threading.Thread.Sleep(wait);
            }
            return until == null;
        }

        public int Count(string line) { lock (Log) return Log.FindAll(l => l.Contains(line)).Count; }
    }

    /// <summary>A test on the started game: each begins in a battle.</summary>
    public abstract class StartedGameTest
    {
        protected readonly StartedGame m_game;

        protected StartedGameTest(StartedGame game)
        {
            m_game = game;
            Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f), string.Join("\n", m_game.Log));
        }
    }

    /// <summary>A second player, on the game's own connection: it asks for a battle of the started game's type, which
    /// puts it in that room, and signs in there. Disposing it drops its connection.</summary>
    public sealed class OtherPlayer : IDisposable
    {
        public readonly RemoteConnection Connection = new RemoteConnection();
        public readonly List<SpObject> Frames = new List<SpObject>();
        public readonly SpObject Match, Login;

        public OtherPlayer(StartedGame game, string uid)
        {
            SpObject match = null, login = null;
            Connection.Initialize(s2c.sproto, c2s.sproto, "package", r =>
            {
                if (r.Protocol.Name == "fcome_match_result") match = r.Arg;
                else if (r.Protocol.Name == "fishcome_login_zone") login = r.Arg;
                else if (r.Protocol.Name == "fishcome_frame_update") Frames.Add(r.Arg);
            }, false);
            Connection.Connect("127.0.0.1", game.Server.port, false);
            Assert.True(Wait(() => Connection.isConnect));
            Connection.Send("fishcome_match_players", T("scene_type", (int)BFLogicMgr.instance.sceneType));
            Assert.True(Wait(() => match != null));
            Match = match;
            Connection.Send("fishcome_login_zone", T("uid", uid, "zone_refid", Match["zone_refid"].AsInt()));
            Assert.True(Wait(() => login != null));
            Login = login;
        }

        public int King { get { return Login["unit_refid"].AsInt(); } }

        /// <summary>Plays the game for up to 3 seconds, until the condition holds, reading what comes to this player.</summary>
        public bool Wait(Func<bool> done) { return StartedGame.Play(3f, () => { Connection.Update(); return done(); }); }

        public void Dispose() { Connection.Close(); }
    }

    [CollectionDefinition("StartedGame")]
    public class StartedGameCollection : ICollectionFixture<StartedGame> { }
}
