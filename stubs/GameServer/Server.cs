// Stand-in for the game, room and update servers and the package host: answers the requests the client sends and relays each room's frames, as a lockstep relay does; it does not rebuild the game's server rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        private readonly SpTypeManager m_c2s = SpTypeManager.Import(c2s.sproto);
        private readonly SpTypeManager m_s2c = SpTypeManager.Import(s2c.sproto);
        private readonly List<Client> m_clients = new List<Client>();
        private readonly Dictionary<int, Room> m_rooms = new Dictionary<int, Room>();
        /// <summary>The room that each signed-in account's last match gave, by its uid. A game connection without one is
        /// the local test account's, which a sign-in with the SDK's stored token goes on using without asking this server.</summary>
        private readonly Dictionary<string, Room> m_accountRooms = new Dictionary<string, Room>();
        private const string LocalAccount = "local-test-account";
        private TcpListener m_listener;
        private Timer m_frameTimer;
        private int m_nextRoom = 1;
        private int m_nextRefid = 1000;

        /// <summary>Milliseconds between two room frames (the client's logic frame, 0.1 s).</summary>
        public int frameMs = 100;
        public int port { get; private set; }
        public Action<string> log = Console.WriteLine;

        public void Start(int listenPort)
        {
            m_listener = new TcpListener(IPAddress.Loopback, listenPort);
            m_listener.Start();
            port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_frameTimer = new Timer(_ => Tick(), null, frameMs, frameMs);
            new Thread(Accept) { IsBackground = true }.Start();
            log("GameServer listening on 127.0.0.1:" + port);
        }

        public void Stop()
        {
            m_frameTimer?.Dispose();
            m_listener?.Stop();
            m_updateListener?.Stop();
            if (m_http != null && m_http.IsListening) m_http.Close();
            lock (m_clients) foreach (var c in m_clients) c.Close();
        }

        private void Accept() { Accept(m_listener, () => new SpRpc(m_c2s, m_s2c, "package")); }

        private void Accept(TcpListener listener, Func<SpRpc> rpc)
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                var c = new Client(this, tcp, rpc());
                lock (m_clients) m_clients.Add(c);
                new Thread(c.Run) { IsBackground = true }.Start();
            }
        }

        internal void Dropped(Client c)
        {
            lock (m_clients) m_clients.Remove(c);
            lock (m_rooms) foreach (var r in m_rooms.Values) Leave(r, c);
        }

        // A player who leaves a room or drops: in the room's next frame the others get status Leave for its king and school,
        // unless it leaves before a frame has brought them.
        private static void Leave(Room room, Client c)
        {
            lock (room)
            {
                if (!room.members.Remove(c) || room.joined.Remove(c)) return;
                foreach (int refid in new[] { c.refid, c.group, c.follow }) room.statuses.Add(T("refid", refid, "status", 2));
            }
        }

        private static SpObject T(params object[] kv) { return new SpObject(SpObject.ArgType.Table, kv); }

        // One request of a client; the answer goes back with the request's session.
        internal void Handle(Client c, SpRpcResult req)
        {
            string name = req.Protocol.Name;
            var a = req.Arg ?? new SpObject(SpObject.ArgType.Table);
            log("recv " + name);
            switch (name)
            {
                case "heartbeat":
                    return;
                case "login":
                    c.uid = "uid_" + a.AsString("openid", "guest", false);
                    c.Reply(req, T("errorCode", 0, "now", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                        "accountInfo", T("uid", c.uid, "nickname", a.AsString("openid", "guest", false), "openid", a.AsString("openid", "", false))));
                    return;
                case "login_openid2_login_do":
                    c.state = Guid.NewGuid().ToString("N");
                    c.Reply(req, T("error_code", 0, "state", c.state));
                    return;
                case "login_openid2_callback":
                    // Any code from the SDK signs in the local test account, for the state this server gave.
                    if (c.state == null || a.AsString("state", "", false) != c.state || string.IsNullOrEmpty(a.AsString("code", "", false)))
                    {
                        c.Reply(req, T("error_code", 3));
                        return;
                    }
                    c.Reply(req, T("error_code", 0, "openid", LocalAccount, "access_token", "token-" + Guid.NewGuid().ToString("N"),
                        "refresh_token", "refresh-" + Guid.NewGuid().ToString("N")));
                    return;
                case "gm":
                    c.Reply(req, T("ok", true, "msg", "gm " + a.AsString("cmd", "", false) + " done"));
                    return;
                case "fishcome_match_players":
                {
                    Room room = null;
                    int sceneType = a.AsInt("scene_type", 1, false);
                    lock (m_rooms)
                    {
                        // A match joins the open room (one with players in it) of its scene type, or opens one.
                        foreach (var r in m_rooms.Values) lock (r) if (room == null && r.sceneType == sceneType && r.members.Count > 0) room = r;
                        if (room == null)
                        {
                            room = new Room { id = m_nextRoom++, sceneType = sceneType };
                            m_rooms[room.id] = room;
                        }
                    }
                    lock (m_accountRooms) m_accountRooms[c.uid ?? LocalAccount] = room;
                    c.Reply(req, T("error_code", 0, "time", 0));
                    c.Push("fcome_match_result", T("error_code", 0, "zone_refid", room.id, "node_ip", "127.0.0.1", "port", port));
                    return;
                }
                case "fishcome_reconnect":
                {
                    // The room of the account's match, while it stands (while players are in it).
                    Room room;
                    lock (m_accountRooms) m_accountRooms.TryGetValue(c.uid ?? LocalAccount, out room);
                    if (room != null) lock (room) if (room.members.Count == 0) room = null;
                    c.Reply(req, room == null ? T("error_code", 1) : T("error_code", 0, "zone_refid", room.id, "node_ip", "127.0.0.1", "port", port));
                    return;
                }
                case "fishcome_login_zone":
                {
                    Room room;
                    lock (m_rooms) m_rooms.TryGetValue(a.AsInt("zone_refid", 0, false), out room);
                    if (room == null) { c.Reply(req, T("error_code", 1)); return; }
                    c.uid = a.AsString("uid", c.uid, false);
                    c.refid = Interlocked.Increment(ref m_nextRefid);
                    lock (room) { room.members.Add(c); room.joined.Add(c); }
                    c.Reply(req, T("error_code", 0, "zone_refid", room.id, "scene_type", room.sceneType, "scene_id", 1,
                        "unit_refid", c.refid, "unit_baseid", 1, "team_id", c.refid, "posx", 0, "posy", 0, "vecx", 1000, "vecy", 0,
                        "speed", 5000, "color_id", 1, "left_time", 720));
                    return;
                }
                case "fishcome_sync_time":
                    c.Reply(req, T("error_code", 0));
                    return;
                case "fishcome_role_revive":
                {
                    // The king comes back in the room's next frame (status Reborn).
                    Room room = FindRoom(c);
                    if (room != null) lock (room) room.statuses.Add(T("refid", c.refid, "status", 3, "killer_refid", 0));
                    c.Reply(req, T("error_code", room == null ? 1 : 0));
                    return;
                }
                case "fishcome_leave_zone":
                {
                    Room room = FindRoom(c);
                    if (room != null) Leave(room, c);
                    c.Reply(req, T("error_code", 0));
                    return;
                }
                case "fishcome_frame_update":
                {
                    Room room = FindRoom(c);
                    if (room == null) return;
                    lock (room)
                    {
                        room.inputs.Add(a);
                        // A buff that the player uses starts on its king in the next frame.
                        if (a["buff_id"] != null)
                            room.buffs.Add(T("refid", c.refid, "buff_id", a["buff_id"].AsInt(), "status", 2, "buff_refid", Interlocked.Increment(ref m_nextRefid)));
                        // A passive skill that the player picks from an offer is equipped (status EquipSuccess).
                        var pick = a["unlock_skill"];
                        if (pick != null)
                            room.equipped = T("refid", pick.AsInt("refid", 0, false), "status", 1, "skill_ids", new SpObject(SpObject.ArgType.Array, pick.AsInt("skill_id", 0, false)));
                    }
                    return;
                }
                case "get_update_info":
                {
                    // The description of Data/Update, unless the client already has its version.
                    string text = File.ReadAllText(Path.Combine(updateFolder, "update.json"));
                    string newest = System.Text.Json.JsonDocument.Parse(text).RootElement.GetProperty("newest_version").GetString();
                    if (a.AsString("res_version", "", false) == newest) text = "{\"update_type\":0}";
                    c.Reply(req, T("error_code", 0, "attach_msg", text));
                    return;
                }
                default:
                    log("no answer for " + name);
                    if (req.Protocol.HasResponse) c.Reply(req, T());
                    return;
            }
        }

        private Room FindRoom(Client c)
        {
            lock (m_rooms) foreach (var r in m_rooms.Values) lock (r) if (r.members.Contains(c)) return r;
            return null;
        }

        // Each tick every room sends one frame to all its players: the units of players who have just
        // joined and the moves, attacks and requests its players sent since the last frame.
        private void Tick()
        {
            List<Room> rooms;
            lock (m_rooms) rooms = new List<Room>(m_rooms.Values);
            foreach (var room in rooms)
            {
                SpObject frame, first = null;
                List<Client> members, newcomers;
                lock (room)
                {
                    if (room.members.Count == 0) continue;
                    frame = T("frameno", ++room.frameno);
                    // Each player who has just joined comes with its king and the king's school: a follow group
                    // (the group of the king's follow fish) holding one follow fish.
                    var units = new SpObject(SpObject.ArgType.Array);
                    var children = new SpObject(SpObject.ArgType.Array);
                    foreach (var j in room.joined)
                    {
                        j.group = Interlocked.Increment(ref m_nextRefid);
                        j.follow = Interlocked.Increment(ref m_nextRefid);
                        School(j, null, units, children);
                    }
                    // The players who have just joined also get the kings that were in the room before them, where
                    // their last moves put them.
                    newcomers = new List<Client>(room.joined);
                    var known = new SpObject(SpObject.ArgType.Array);
                    var knownChildren = new SpObject(SpObject.ArgType.Array);
                    if (newcomers.Count > 0)
                        foreach (var m in room.members)
                            if (!newcomers.Contains(m))
                            {
                                SpObject last;
                                room.lastMoves.TryGetValue(m.refid, out last);
                                School(m, last, known, knownChildren);
                            }
                    room.joined.Clear();
                    // The first frame also brings the room's first food, a row of each kind in the food table.
                    if (room.frameno == 1)
                        foreach (int baseid in FoodIds())
                            for (int k = 1; k <= 5; k++)
                                units.Append(T("refid", Interlocked.Increment(ref m_nextRefid), "baseid", baseid, "team_id", 0, "is_dead", false, "unit_type", 3, "type", 1,
                                    "posx", 2000 * k, "posy", 3000 * (baseid - 1), "vecx", 0, "vecy", 0, "speed", 0));
                    if (units.Count > 0) frame.Insert("units", units);
                    if (children.Count > 0) frame.Insert("unitchildren", children);
                    var moves = new SpObject(SpObject.ArgType.Array);
                    // A requested skill starts (status AttTo) under a new tag of the room's, a hit that the client
                    // reports lands (AttHit), and each ends (AttBack) in the next frame.
                    var attacks = Take(room.ending);
                    foreach (var input in room.inputs)
                    {
                        var m = input["moves"];
                        // The room relays a player's moves as frame moves (BFSyncMoveType.FrameMove, 0).
                        if (m != null && m.AsArray() != null)
                            foreach (var mv in m.AsArray())
                            {
                                mv.Insert("type", 0);
                                moves.Append(mv);
                                room.lastMoves[mv.AsInt("refid", 0, false)] = mv;
                            }
                        var at = input["attacks"];
                        if (at != null && at.AsArray() != null)
                            foreach (var x in at.AsArray())
                            {
                                int cast = Interlocked.Increment(ref m_nextRefid), skill = x.AsInt("skill_id", 0, false), attacker = x.AsInt("refid", 0, false);
                                room.casts[cast] = skill;
                                attacks.Append(Attack(cast, skill, attacker, x.AsInt("target_refid", 0, false), 1, x.AsInt("bullet_refid", 0, false)));
                                room.ending.Add(Attack(cast, skill, attacker, 0, 3, 0));
                            }
                        var hits = input["hits"];
                        if (hits != null && hits.AsArray() != null)
                            foreach (var h in hits.AsArray())
                            {
                                int cast = h.AsInt("cast_refid", 0, false), attacker = h.AsInt("unit_refid", 0, false), skill;
                                if (room.casts.TryGetValue(cast, out skill))
                                    foreach (var tag in h["hits"].AsArray())
                                    {
                                        attacks.Append(Attack(cast, skill, attacker, tag.AsInt(), 2, 0));
                                        room.ending.Add(Attack(cast, skill, attacker, 0, 3, 0));
                                    }
                            }
                        if (input["auto_combat"] != null) frame.Insert("auto_combat", input["auto_combat"].AsBoolean());
                    }
                    room.inputs.Clear();
                    if (room.equipped != null)
                    {
                        frame.Insert("unlock_skills", room.equipped);
                        room.equipped = null;
                    }
                    if (room.buffs.Count > 0) frame.Insert("buffs", Take(room.buffs));
                    if (room.statuses.Count > 0) frame.Insert("status", Take(room.statuses));
                    if (moves.Count > 0) frame.Insert("moves", moves);
                    if (attacks.Count > 0) frame.Insert("attacks", attacks);
                    members = new List<Client>(room.members);
                    if (known.Count > 0)
                    {
                        first = T();
                        foreach (var kv in frame.AsTable()) first.Insert(kv.Key, kv.Value);
                        foreach (var u in units.AsArray()) known.Append(u);
                        foreach (var ch in children.AsArray()) knownChildren.Append(ch);
                        first.Insert("units", known);
                        first.Insert("unitchildren", knownChildren);
                    }
                }
                foreach (var c in members) c.Push("fishcome_frame_update", first != null && newcomers.Contains(c) ? first : frame);
            }
        }

        // The update server: the update protocol as the client's UpdateChecker declares it.
        private const string UpdateSchema = @"
.package {
	type 0 : integer
	session 1 : integer
}
get_update_info 1 {
	request {
		phone_plat 0 : integer
		client_version 1 : string
		res_version 2 : string
		login_channel 3 : string
	}
	response {
		error_code 0 : integer
		attach_msg 1 : string
		update_bonus 2 : string
		update_text 3 : string
	}
}
heartbeat 2 {
}";
        private TcpListener m_updateListener;
        private HttpListener m_http;
        public string updateFolder = Path.Combine(UnityEngine.Application.dataPath, "Update");

        /// <summary>Answers get_update_info on updatePort and serves the files of Data/Update over HTTP on httpPort.</summary>
        public void StartUpdate(int updatePort, int httpPort)
        {
            var types = SpTypeManager.Import(UpdateSchema);
            m_updateListener = new TcpListener(IPAddress.Loopback, updatePort);
            m_updateListener.Start();
            new Thread(() => Accept(m_updateListener, () => new SpRpc(types, types, "package"))) { IsBackground = true }.Start();
            m_http = new HttpListener();
            m_http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            m_http.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            log("update server on 127.0.0.1:" + updatePort + ", files on http://127.0.0.1:" + httpPort + "/");
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = m_http.GetContext(); }
                catch (Exception) { return; }
                string file = Path.Combine(updateFolder, Path.GetFileName(ctx.Request.Url.AbsolutePath));
                log("http " + ctx.Request.Url.AbsolutePath);
                try
                {
                    if (!File.Exists(file)) ctx.Response.StatusCode = 404;
                    else using (var f = File.OpenRead(file)) { ctx.Response.ContentLength64 = f.Length; f.CopyTo(ctx.Response.OutputStream); }
                }
                catch (Exception e) { log("http error: " + e.Message); }
                ctx.Response.Close();
            }
        }

        // The ids of the shipped food table (Data's unessentialconfig bundle, found as the game finds its data).
        private static IEnumerable<int> FoodIds()
        {
            var bundle = UnityEngine.AssetBundle.LoadFromFile(UnityEngine.Application.dataPath + "!assets/res/assets/resources/res/config/unessentialconfig.bundle");
            var table = bundle == null ? null : bundle.LoadAsset<UnityEngine.TextAsset>("bfFishFoodCfg");
            if (table == null) yield break;
            foreach (var item in System.Xml.Linq.XDocument.Parse(table.text).Root.Elements("item"))
                yield return (int)item.Attribute("id");
        }

        private class Room
        {
            public int id;
            public int sceneType;
            public int frameno;
            public readonly List<Client> members = new List<Client>();
            public readonly List<Client> joined = new List<Client>();
            public readonly List<SpObject> inputs = new List<SpObject>();
            /// <summary>The units' statuses for the next frame (reborn, leave).</summary>
            public readonly List<SpObject> statuses = new List<SpObject>();
            public readonly List<SpObject> ending = new List<SpObject>();
            public readonly List<SpObject> buffs = new List<SpObject>();
            public SpObject equipped;
            public readonly Dictionary<int, int> casts = new Dictionary<int, int>();
            /// <summary>The last move relayed for each unit, by its tag.</summary>
            public readonly Dictionary<int, SpObject> lastMoves = new Dictionary<int, SpObject>();
        }

        /// <summary>A player's king, its follow group and the group's follow fish, at the king's last move (or where a
        /// joining king starts).</summary>
        private static void School(Client j, SpObject at, SpObject units, SpObject children)
        {
            int x = at == null ? 0 : at.AsInt("posx", 0, false), y = at == null ? 0 : at.AsInt("posy", 0, false);
            int vx = at == null ? 1000 : at.AsInt("vecx", 0, false), vy = at == null ? 0 : at.AsInt("vecy", 0, false);
            int speed = at == null ? 5000 : at.AsInt("speed", 0, false);
            units.Append(T("refid", j.refid, "baseid", 1, "team_id", j.refid, "is_dead", false, "unit_type", 1, "type", 2,
                "posx", x, "posy", y, "vecx", vx, "vecy", vy, "speed", speed,
                "playerinfo", T("openid", j.uid ?? "", "nickname", j.uid ?? "", "color_id", 1)));
            units.Append(T("refid", j.group, "baseid", 1, "team_id", j.refid, "is_dead", false, "unit_type", 2, "type", 2,
                "posx", x - 2000, "posy", y, "vecx", vx, "vecy", vy, "speed", speed, "fishgroupinfo", T("king_refid", j.refid, "color_id", 1)));
            children.Append(T("refid", j.follow, "type", 0, "baseid", 1, "group_refid", j.group, "level", 1, "offsetx", 0, "offsety", 0));
        }

        /// <summary>What waits for the next frame, as an array; the list is emptied.</summary>
        private static SpObject Take(List<SpObject> pending)
        {
            var array = new SpObject(SpObject.ArgType.Array);
            foreach (var item in pending) array.Append(item);
            pending.Clear();
            return array;
        }

        private static SpObject Attack(int cast, int skill, int attacker, int attacked, int status, int bullet)
        {
            return T("refid", cast, "skill_id", skill, "action_id", 1, "attacker_refid", attacker, "attacked_refid", attacked,
                "status", status, "client_bullet_refid", bullet, "trigger_type", 1);
        }
    }

    /// <summary>One client connection: packages with a two-byte big-endian length in front.</summary>
    internal class Client
    {
        private readonly Server m_server;
        private readonly TcpClient m_tcp;
        private readonly NetworkStream m_stream;
        private readonly SpRpc m_rpc;
        public string uid;
        public string state;
        public int refid;
        /// <summary>The tags of the player's follow group and its follow fish in the room.</summary>
        public int group, follow;

        public Client(Server server, TcpClient tcp, SpRpc rpc)
        {
            m_server = server;
            m_tcp = tcp;
            m_stream = tcp.GetStream();
            m_rpc = rpc;
        }

        public void Run()
        {
            var head = new byte[2];
            try
            {
                while (ReadAll(head))
                {
                    var pkg = new byte[(head[0] << 8) | head[1]];
                    if (!ReadAll(pkg)) break;
                    SpRpcResult r;
                    lock (m_rpc) r = m_rpc.Dispatch(pkg);
                    if (r.Op != SpRpcOp.Request || r.Protocol == null) { m_server.log("unknown package"); continue; }
                    m_server.Handle(this, r);
                }
            }
            catch (Exception e)
            {
                m_server.log("connection error: " + e.Message);
            }
            Close();
            m_server.Dropped(this);
        }

        private bool ReadAll(byte[] buf)
        {
            int n = 0;
            while (n < buf.Length)
            {
                int k = m_stream.Read(buf, n, buf.Length - n);
                if (k <= 0) return false;
                n += k;
            }
            return true;
        }

        public void Reply(SpRpcResult req, SpObject args)
        {
            if (!req.Protocol.HasResponse) return;
            byte[] pkg;
            lock (m_rpc) pkg = m_rpc.Response(req.Protocol.Name, args, req.Session);
            Write(pkg);
        }

        public void Push(string name, SpObject args)
        {
            byte[] pkg;
            lock (m_rpc) pkg = m_rpc.Request(name, args);
            Write(pkg);
        }

        private void Write(byte[] pkg)
        {
            var frame = new byte[pkg.Length + 2];
            frame[0] = (byte)(pkg.Length >> 8);
            frame[1] = (byte)pkg.Length;
            Array.Copy(pkg, 0, frame, 2, pkg.Length);
            try { lock (m_stream) m_stream.Write(frame, 0, frame.Length); }
            catch (Exception) { Close(); }
        }

        public void Close() { m_tcp.Close(); }
    }
}
