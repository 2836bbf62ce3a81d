extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Sp;

// The engine loop and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts each test on an empty scene and records what the game logs.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly List<LogType> LogTypes = new List<LogType>();
        private readonly Action<string, LogType> m_listener;

        protected EngineTest()
        {
            EngineLoop.Reset();
            m_listener = (text, type) => { lock (Log) { Log.Add(text); LogTypes.Add(type); } };
            Debug.logWritten += m_listener;
        }

        public virtual void Dispose()
        {
            Debug.logWritten -= m_listener;
            EngineLoop.Reset();
        }

        /// <summary>Runs frames of dt seconds until the condition holds or the real-time limit passes.</summary>
        internal static bool RunUntil(Func<bool> done, float seconds = 3f, float dt = 1f / 30f)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                EngineLoop.Frame(dt);
                if (done()) return true;
                System.Threading.Thread.Sleep(5);
            }
            return false;
        }
    }

    /// <summary>An engine test with the server stand-in listening on the given port (0: any free one);
    /// what the server logs (each request received, each file served) is kept in ServerLog.</summary>
    public abstract class ServerTest : EngineTest
    {
        protected readonly List<string> ServerLog = new List<string>();
        protected readonly server::GameServer.Server m_server;

        protected ServerTest(int port)
        {
            m_server = new server::GameServer.Server { log = s => { lock (ServerLog) ServerLog.Add(s); } };
            m_server.Start(port);
        }

        public override void Dispose()
        {
            m_server.Stop();
            base.Dispose();
        }
    }
}

namespace Game.Tests
{
    /// <summary>The game's scene as the Player builds it, with GlobalObjs read from it as the start reads it.</summary>
    public static class Scene
    {
        public static GameObject Build()
        {
            var root = GamePlayer.Scene.BuildGlobalObjs();
            GlobalObjs.Init();
            return root;
        }

        /// <summary>A device on which the game has not run before: no saved values, no installed update.</summary>
        public static void NewDevice()
        {
            PlayerPrefs.DeleteAll();
            string dir = Application.persistentDataPath;
            foreach (var f in new[] { "version.txt", "1.zip", "updateInfo.txt" })
                if (File.Exists(Path.Combine(dir, f))) File.Delete(Path.Combine(dir, f));
            if (Directory.Exists(Path.Combine(dir, "res"))) Directory.Delete(Path.Combine(dir, "res"), true);
        }

        /// <summary>Opens the shipped config bundles the way the start does, and reads the resource and text tables.</summary>
        public static void LoadConfig()
        {
            bool done = false;
            CfgBundleLoader.CreateLoader(() => done = true);
            for (int i = 0; i < 20 && !done; i++) EngineLoop.Frame(1f / 30f);
            if (!done) throw new InvalidOperationException("config bundles did not load");
            ResourceManager.instance.Initialize();
            I18NS.instance.initialize();
        }
    }

    /// <summary>Sproto tables and arrays, and whole server messages, written the way the server's messages are.</summary>
    public static class Sp
    {
        private static readonly SpTypeManager s_c2s = SpTypeManager.Import(c2s.sproto);
        private static readonly SpTypeManager s_s2c = SpTypeManager.Import(s2c.sproto);

        /// <summary>The server's answer to a request of the client's schema.</summary>
        public static SpRpcResult Answer(string proto, SpObject arg) { return new SpRpcResult(SpRpcOp.Response, s_c2s.GetProtocolByName(proto), arg, 1); }

        /// <summary>A message the server pushes unasked (the server-to-client schema).</summary>
        public static SpRpcResult Pushed(string proto, SpObject arg) { return new SpRpcResult(SpRpcOp.Request, s_s2c.GetProtocolByName(proto), arg, 0); }

        public static SpObject T(params object[] kv) { return new SpObject(SpObject.ArgType.Table, kv); }

        public static SpObject A(params SpObject[] items)
        {
            var a = new SpObject(SpObject.ArgType.Array);
            foreach (var i in items) a.Append(i);
            return a;
        }
    }

    /// <summary>What the room server pushes, as the battle tests hand it to the client's ProtocolProcessor.</summary>
    public static class Room
    {
        /// <summary>A room frame, as the room server would push it, with the sections given. It is numbered after
        /// the last frame received, so that it is read after that frame's moves.</summary>
        public static SpRpcResult Frame(params object[] sections)
        {
            var frame = T("frameno", (int)BFDataMgr.instance.serverFrame + 1);
            for (int i = 0; i < sections.Length; i += 2) frame.Insert((string)sections[i], sections[i + 1]);
            return Pushed("fishcome_frame_update", frame);
        }

        /// <summary>A move of type Jump to a place on the plane, in the room's thousandths.</summary>
        public static SpObject JumpTo(int refid, Vector2 to)
        {
            return T("refid", refid, "type", (int)BFSyncMoveType.Jump,
                "posx", Mathf.RoundToInt(to.x * 1000), "posy", Mathf.RoundToInt(to.y * 1000), "vecx", -1000, "vecy", 0, "speed", 5000);
        }

        /// <summary>The room moves an entity to a place on the plane at once.</summary>
        public static void Jump(int refid, Vector2 to)
        {
            ProtocolProcessor.Dispatch(Frame("moves", A(JumpTo(refid, to))));
        }

        /// <summary>A unit of the room's (base id 1 of its table) comes into the world at a place, with any
        /// further fields given.</summary>
        public static void Arrives(int refid, BFEntityType type, int team, Vector2 at, params object[] more)
        {
            var unit = JumpTo(refid, at);
            unit.Insert("baseid", 1);
            unit.Insert("team_id", team);
            unit.Insert("is_dead", false);
            unit.Insert("unit_type", (int)type);
            for (int i = 0; i < more.Length; i += 2) unit.Insert((string)more[i], more[i + 1]);
            ProtocolProcessor.Dispatch(Frame("units", A(unit)));
        }
    }
}
