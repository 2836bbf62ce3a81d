/*
 * Tests the client's network path against a server that each test starts on a free port. ClientNet
 * is initialized, connects and reports state changes to its listeners. Messages are sent as
 * SpObject tables by protocol name, and replies come back through ProtocolProcessor callbacks
 * keyed by op and name. RunUntil pumps frames until a reply appears. The tests cover a gm command,
 * matching into a room with frame updates, and the failures for a refused connection and an
 * unknown protocol. Callbacks are removed in finally, so a failing assertion does not leave a
 * handler registered for later tests.
 */
extern alias server;
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NetTests : ServerTest
    {
        /// <summary>
        /// Port 0 lets the server pick any free port, which the tests read back from m_server.port.
        /// </summary>
        public NetTests() : base(0) { }

        /// <summary>
        /// Records every state change in the order it was reported, so tests can assert the exact
        /// sequence.
        /// </summary>
        private class States : INetStateListener
        {
            public readonly List<NetState> seen = new List<NetState>();
            public void OnNetStateChanged(NetState state, object param = null) { seen.Add(state); }
        }

        [Fact]
        public void AGmCommandGoesToTheServerAndItsAnswerToTheCallback()
        {
            var states = new States();
            ClientNet.Initialize();
            ClientNet.instance.AddNetStateListener(states);
            ClientNet.instance.Connect("127.0.0.1", m_server.port, false);
            Assert.True(RunUntil(() => ClientNet.instance.isConnect));
            // Exactly two states are expected before the connection is up, with nothing between
            // them.
            Assert.Equal(new[] { NetState.ConnectStart, NetState.ConnectSuccess }, states.seen);

            SpObject answer = null;
            ProtocolProcessor.Callback cb = (name, args) => answer = args;
            // A reply to the client's own gm request arrives with the Response op.
            ProtocolProcessor.AddCallback(SpRpcOp.Response, "gm", cb);
            try
            {
                Assert.True(ClientNet.instance.Send("gm", new SpObject(SpObject.ArgType.Table, "cmd", "addexp 10")));
                Assert.True(RunUntil(() => answer != null));
                Assert.True(answer["ok"].AsBoolean());
                Assert.Equal("gm addexp 10 done", answer["msg"].AsString());
                // The counters are static on RemoteConnection and only have to be nonzero after
                // one full round trip.
                Assert.True(RemoteConnection.sendCount > 0 && RemoteConnection.recvCount > 0);
            }
            finally
            {
                ProtocolProcessor.RemoveCallback(SpRpcOp.Response, "gm", cb);
            }
        }

        [Fact]
        public void ARoomFrameComesBackWithTheInputSentAndTheNewUnit()
        {
            ClientNet.Initialize();
            ClientNet.instance.Connect("127.0.0.1", m_server.port, false);
            Assert.True(RunUntil(() => ClientNet.instance.isConnect));
            SpObject match = null;
            ProtocolProcessor.Callback onMatch = (n, a) => match = a;
            // The match result is pushed by the server as its own message, so the callback is
            // keyed on the Request op rather than the Response op.
            ProtocolProcessor.AddCallback(SpRpcOp.Request, "fcome_match_result", onMatch);
            ClientNet.instance.Send("fishcome_match_players", new SpObject(SpObject.ArgType.Table, "scene_type", 1));
            Assert.True(RunUntil(() => match != null));
            // Removed as soon as the match arrives, so later tests do not see it.
            ProtocolProcessor.RemoveCallback(SpRpcOp.Request, "fcome_match_result", onMatch);
            Assert.Equal("127.0.0.1", match["node_ip"].AsString());
            int zone = match["zone_refid"].AsInt();

            // The room uses a second connection, with its own flag (isRoomConnect) and send call
            // (SendRoomMsg).
            ClientNet.instance.RoomConnect(match["node_ip"].AsString(), match["port"].AsInt(), false);
            Assert.True(RunUntil(() => ClientNet.instance.isRoomConnect));
            SpObject login = null;
            var frames = new List<SpObject>();
            ProtocolProcessor.Callback onLogin = (n, a) => login = a;
            ProtocolProcessor.Callback onFrame = (n, a) => frames.Add(a);
            ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_login_zone", onLogin);
            // Frame updates are pushed repeatedly, so each one is collected in frames rather than
            // keeping only the last.
            ProtocolProcessor.AddCallback(SpRpcOp.Request, "fishcome_frame_update", onFrame);
            try
            {
                ClientNet.instance.SendRoomMsg("fishcome_login_zone", new SpObject(SpObject.ArgType.Table, "uid", "u1", "zone_refid", zone));
                Assert.True(RunUntil(() => login != null));
                Assert.Equal(0, login["error_code"].AsInt());
                int refid = login["unit_refid"].AsInt();

                var frame = new SpObject(SpObject.ArgType.Table, "zone_refid", zone, "frameno", 1);
                var moves = new SpObject(SpObject.ArgType.Array);
                // A negative posx checks the sign, and ctime 9876543210 is beyond the int range,
                // so it is written as a long and read back with AsLong.
                moves.Append(new SpObject(SpObject.ArgType.Table, "refid", refid, "posx", -1500, "posy", 250000, "vecx", 0, "vecy", 1000, "speed", 5000, "ctime", 9876543210L));
                frame.Insert("moves", moves);
                ClientNet.instance.SendRoomMsg("fishcome_frame_update", frame);
                // Waits until the frame carrying the sent moves has returned and at least two
                // frames exist, so the frame-number comparison has two frames to compare.
                Assert.True(RunUntil(() => frames.Exists(f => f["moves"] != null) && frames.Count >= 2));

                // The new unit arrives in a frame's units section, with the unit_refid from the
                // login and uid u1 as its nickname.
                var unit = frames.Find(f => f["units"] != null)["units"].AsArray()[0];
                Assert.Equal(refid, unit["refid"].AsInt());
                Assert.Equal("u1", unit["playerinfo"]["nickname"].AsString());
                var mv = frames.Find(f => f["moves"] != null)["moves"].AsArray()[0];
                Assert.Equal(-1500, mv["posx"].AsInt());
                Assert.Equal(250000, mv["posy"].AsInt());
                Assert.Equal(9876543210L, mv["ctime"].AsLong());
                // Frame numbers rise, so the last frame received is numbered above the first.
                Assert.True(frames[frames.Count - 1]["frameno"].AsInt() > frames[0]["frameno"].AsInt());
            }
            finally
            {
                ProtocolProcessor.RemoveCallback(SpRpcOp.Response, "fishcome_login_zone", onLogin);
                ProtocolProcessor.RemoveCallback(SpRpcOp.Request, "fishcome_frame_update", onFrame);
            }
        }

        [Fact]
        public void ARefusedConnectionAndAnUnknownProtocolAreReported()
        {
            var states = new States();
            ClientNet.Initialize();
            ClientNet.instance.AddNetStateListener(states);
            // Stopping the server before connecting to its port makes the connection refused,
            // which shows up as ConnectFail.
            m_server.Stop();
            ClientNet.instance.Connect("127.0.0.1", m_server.port, false);
            Assert.True(RunUntil(() => states.seen.Contains(NetState.ConnectFail)));
            Assert.False(ClientNet.instance.isConnect);
            // Without a connection Send returns false and logs the protocol name instead of
            // throwing.
            Assert.False(ClientNet.instance.Send("gm", new SpObject(SpObject.ArgType.Table, "cmd", "x")));
            Assert.Contains(Log, l => l.Contains("not connected, can't send gm"));

            // m_server is already stopped, so a second server is started on a free port with its
            // log discarded.
            var server = new server::GameServer.Server { log = s => { } };
            server.Start(0);
            try
            {
                ClientNet.instance.Connect("127.0.0.1", server.port, false);
                Assert.True(RunUntil(() => ClientNet.instance.isConnect));
                // A protocol name outside the schema makes Send return false while the connection
                // is up.
                Assert.False(ClientNet.instance.Send("no_such_protocol", new SpObject(SpObject.ArgType.Table)));
                Assert.Contains(Log, l => l.Contains("unknown protocol no_such_protocol"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
