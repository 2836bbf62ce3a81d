extern alias server;
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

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

    [CollectionDefinition("StartedGame")]
    public class StartedGameCollection : ICollectionFixture<StartedGame> { }
}
