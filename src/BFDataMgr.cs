/*
 * Runs the client side of a room-based battle session. It registers handlers for server messages
 * and handles the steps of joining a room: a match result or reconnect reply supplies the room
 * address to connect to, and a successful login reply starts the clock and marks the client as in
 * a room. While in a room, gameplay calls such as AttackRequest, ReqSkill, SendBulletHitMsg and
 * BuffUseReqest stage fields in one pending table. ClientFrameUpdate adds the frame number and
 * local movement, sends the table as fishcome_frame_update, then discards it so the next frame
 * starts fresh. Incoming frame updates set serverFrame and go to BFSyncFrameProcessor, and floats
 * travel as integers scaled by 1000.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LuaFramework;

public class BFDataMgr
{
    #region 字段
    /// <summary>
    /// Backing store for the instance property, which creates it on first access.
    /// </summary>
    public static BFDataMgr s_instance;
    /// <summary>
    /// Scale that turns float positions, directions and speeds into protocol integers; the int cast
    /// truncates toward zero, so 2.5 becomes 2500 and -0.0126 becomes -12.
    /// </summary>
    public const int kMultiThousand = 1000;
    public const float kThousandTh = 0.001f;
    /// <summary>
    /// Gates ClientFrameUpdate and SyncEntity; it is set only after a successful room login and
    /// cleared by a successful exit, HideRoom and Clear.
    /// </summary>
    private bool m_inRoom;
    /// <summary>
    /// Time base captured at room login; clientTime adds the real time elapsed since then.
    /// </summary>
    private long m_clientTime;
    private float m_lastRealtime;
    /// <summary>
    /// True after a reconnect reply and false after a fresh match result; exposed read-only through
    /// isReconnect.
    /// </summary>
    private bool m_isReconnect;
    public int roomId;
    public string roomIp;
    public int roomPort;
    /// <summary>
    /// Incremented once per ClientFrameUpdate while in a room, even on frames that send nothing, so
    /// the frameno values of consecutive sent messages can skip numbers.
    /// </summary>
    public long clientFrame;
    /// <summary>
    /// Latest frameno received in a server frame update; BFDynamic compares it against the frame of
    /// its last forced position snap.
    /// </summary>
    public long serverFrame;
    //------ 向服务器下发的协议相关 ------
    private SpObject m_clientFrameSpObject; //每帧下发的客户端信息
    #endregion
    #region 生命周期
    /// <summary>
    /// Private, so instances come only from the instance property; each constructed instance
    /// registers its own set of protocol callbacks.
    /// </summary>
    BFDataMgr()
    {
        RegistProtoCallback();
    }
    //------ 公共方法 ------
    private void RegistProtoCallback()
    {
        ProtoRequest();
        ProtoResponse();
    }
    /// <summary>
    /// Handlers for messages the server starts: frame updates, attack results, and the match result
    /// that carries the room address.
    /// </summary>
    private void ProtoRequest()
    {
        //向服务器请求
        ProtocolProcessor.AddCallback(SpRpcOp.Request, "fishcome_frame_update", delegate (string s, SpObject spObj)
        {
            SyncEntity(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Request, "fishcome_attack_start", delegate (string s, SpObject spObj)
        {
            AttackResponse(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Request, "fcome_match_result", delegate (string s, SpObject spObj)
        {
            MatchConnectRoomRequest(spObj);
        });
    }
    /// <summary>
    /// Handlers for replies to requests the client sent; each target method reads error_code from
    /// the reply.
    /// </summary>
    private void ProtoResponse()
    {
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_match_players", delegate (string s, SpObject spObj)
        {
            BFMatchPlayersResponse(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_leave_zone", delegate (string s, SpObject spObj)
        {
            ExitRoomResponse(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_role_revive", delegate (string s, SpObject spObj)
        {
            RebornResponse(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_reconnect", delegate (string s, SpObject spObj)
        {
            ReconnectRoomResponse(spObj);
        });
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_login_zone", delegate (string s, SpObject spObj)
        {
            LoginRoomResponse(spObj);
        });
    }
    /// <summary>
    /// 进入房间
    /// </summary>
    public void EnterRoomRequest( int sceneType, string proto)
    {
        GameLogger.LogYellow(string.Format("EnterRoomRequest,sceneType={0},proto={1}", sceneType, proto));
        ClientNet.instance.Send(proto, new SpObject(SpObject.ArgType.Table, "scene_type", sceneType));
    }
    void BFMatchPlayersResponse(SpObject args)
    {
        GameLogger.LogYellow("BFMatchPlayersResponse");
        Util.DumpObject(args);
        // Only failures are acted on here: a nonzero code is forwarded on BF_ENTER_ROOM_REQ_SUC,
        // and a zero code does nothing because the room address comes through the
        // fcome_match_result request handled by MatchConnectRoomRequest.
        int errorCode = args["error_code"].AsInt();
        if (errorCode != 0)
        {
            EventDispatcher.instance.DispatchEvent("BF_ENTER_ROOM_REQ_SUC", errorCode);
            GameLogger.LogError("BFMatchPlayersResponse error=" + errorCode);
        }
    }
    /// <summary>
    /// 进入房间
    /// </summary>
    public void MatchConnectRoomRequest(SpObject args)
    {
        GameLogger.LogYellow("ConnectRoomRequest");
        Util.DumpObject(args);
        int errorCode = args["error_code"].AsInt();
        // On failure the stored room address keeps its previous values and no connection is
        // attempted; the same event name carries both failures and success, and listeners tell
        // them apart by the code.
        if(errorCode!=0)
        {
            EventDispatcher.instance.DispatchEvent("BF_ENTER_ROOM_REQ_SUC", errorCode);
            GameLogger.LogYellow("ConnectRoomRequest error = " + errorCode);
            return;
        }
        // Marks a fresh entry; ReconnectRoomResponse sets the flag the other way before making the
        // same RoomConnect call.
        m_isReconnect = false;
        // Room id, host and port are stored before connecting so that LoginRoomRequest can later
        // send roomId.
        roomId = args["zone_refid"].AsInt();
        roomIp = args["node_ip"].AsString();
        roomPort = args["port"].AsInt();
        ClientNet.instance.RoomConnect(roomIp, roomPort, false);
    }
    /// <summary>
    /// 进入房间
    /// </summary>
    public void LoginRoomRequest()
    {
        GameLogger.LogYellow("LoginRoomRequest");
        // Identifies the player by MyInfoMgr's uid and the room chosen by the last match or
        // reconnect reply.
        var request = new SpObject(SpObject.ArgType.Table, "uid", MyInfoMgr.instance.uid, "zone_refid", roomId);
        ClientNet.instance.SendRoomMsg("fishcome_login_zone", request);
        Util.DumpObject(request);
    }
    void LoginRoomResponse(SpObject args)
    {
        GameLogger.LogYellow("LoginRoomResponse");
        Util.DumpObject(args);
        int errorCode= args["error_code"].AsInt();
        // A rejected login drops the room socket before reporting the code, so no half-joined
        // connection is kept.
        if (errorCode != 0)
        {
            GameLogger.LogYellow("LoginRoomResponse error = " + errorCode);
            ClientNet.instance.RoomDisconnect();
            EventDispatcher.instance.DispatchEvent("BF_ENTER_ROOM_REQ_SUC", errorCode);
            return;
        }

        // Order matters: the clock is started and BFLogicMgr is initialised from the reply before
        // m_inRoom opens the gate for frame sending and sync handling, and only then are listeners
        // told of success with code 0.
        InitClientTimer();
        BFLogicMgr.instance.Init(args);
        m_inRoom = true;
        EventDispatcher.instance.DispatchEvent("BF_ENTER_ROOM_REQ_SUC", errorCode);
    }
    /// <summary>
    /// 断线重连清楚了上一场的服务器数据，保留了本地数据
    /// </summary>
    /// <param name="args"></param>
    void ReconnectRoomResponse(SpObject args)
    {
        GameLogger.LogYellow("ReconnectRoomResponse");
        Util.DumpObject(args);
        int errorCode = args["error_code"].AsInt();
        if (errorCode != 0)
        {
            EventDispatcher.instance.DispatchEvent("BF_ENTER_ROOM_REQ_SUC", errorCode);
            GameLogger.LogYellow("ReconnectRoomResponse error = " + errorCode);
            return;
        }

        // Same connect as a fresh match but flagged as a reconnect; the stored room id, host and
        // port are replaced by the reply's values.
        m_isReconnect = true;
        roomId = args["zone_refid"].AsInt();
        roomIp = args["node_ip"].AsString();
        roomPort = args["port"].AsInt();
        ClientNet.instance.RoomConnect(roomIp,roomPort,false);
    }
    /// <summary>
    /// 退出房间
    /// </summary>
    public void ExitRoomRequest()
    {
        GameLogger.LogYellow("fishcome_leave_zone");
        // Leaves the room identified by BFLogicMgr's zoneId, not by the roomId field.
        ClientNet.instance.SendRoomMsg("fishcome_leave_zone", new SpObject(SpObject.ArgType.Table, "zone_refid", BFLogicMgr.instance.zoneId));
    }
    /// <summary>
    /// 退出房间
    /// </summary>
    public void ExitRoomResponse(SpObject args)
    {
        GameLogger.LogYellow("ExitRoomResponse");
        Util.DumpObject(args);
        int errorCode = args["error_code"].AsInt();
        // A nonzero code leaves the client in the room with the socket open; only success tears
        // the session down.
        if (errorCode == 0)
        {
            // Teardown order: stop frame traffic by clearing m_inRoom, drop the room socket,
            // announce BF_GAME_END, then hide panel 30001 and queue the Lua main panel through a
            // preloader.
            m_inRoom = false;
            ClientNet.instance.RoomDisconnect();

            EventDispatcher.instance.DispatchEvent("BF_GAME_END");

            CommonUi.DestroyWaitLoadingPanel();
            PanelMgr.instance.hidePanel(30001, true);
            GamePreloader _p = GamePreloader.CreatePreloaderPanel(true, false);
            _p.EnqueueActionUnit(delegate()
            {
                LuaManager.instance.CallFunction("BFMainPatternPanel.ShowPanel");
            }, 0.01f);
            _p.CoStartActions();
        }
    }
    /// <summary>
    /// 收到服务器关闭房间命令时直接调用，不能通过协议发送过去
    /// </summary>
    public void HideRoom()
    {
        // Same teardown as a successful ExitRoomResponse, without the loading-panel cleanup and
        // the return to the main panel.
        m_inRoom = false;
        ClientNet.instance.RoomDisconnect();
        EventDispatcher.instance.DispatchEvent("BF_GAME_END");
        PanelMgr.instance.hidePanel(30001, true);
    }
    public void Clear()
    {
        // Resets session state without touching the socket: any staged but unsent frame fields are
        // dropped, while clientFrame, serverFrame and the stored room address keep their values.
        m_inRoom = false;
        m_clientFrameSpObject = null;
        BFEntityDataReqest.instance.Clear();
    }

    #endregion

    #region 数据接口
    /// <summary>
    /// 初始化客户端时间
    /// </summary>
    void InitClientTimer()
    {
        // The server time is scaled by 1000 and paired with the current real time; for example
        // 5000 gives a base of 5000000, and clientTime reads 5000250 a quarter second later.
        m_clientTime = GameServerManager.GetCurrentTime()*1000L;
        m_lastRealtime = Time.realtimeSinceStartup;
        GameLogger.Log("InitClientTimer " + m_clientTime);
    }
    /// <summary>
    /// 客户端每帧同步状态
    /// </summary>
    public void ClientFrameUpdate() 
    {
        if (!m_inRoom)
        {
            return;
        }
        // Counted before the send check, so frames with nothing to send still advance the counter.
        clientFrame++;
        var move = GetMoveSpObject();
        // Sends only when something was staged this frame or the local player moved; reading
        // clientFrameSp when only moves exist creates the table with zone_refid.
        if (m_clientFrameSpObject!=null||move!=null)
        {
            clientFrameSp.Insert("frameno",clientFrame);
            if (move!=null)
            {
                clientFrameSp.Insert("moves",move);
            }
            ClientNet.instance.SendRoomMsg("fishcome_frame_update",clientFrameSp);
            // Dropping the table makes the next clientFrameSp access start a new one, so each
            // staged field is sent at most once.
            m_clientFrameSpObject = null;
        }
    }
    SpObject GetMoveSpObject()
    {
        // Needs BFLogicMgr's play controller and local player to exist; entries are keyed by
        // entity tag, which becomes refid.
        var moveInfo = BFLogicMgr.instance.playCtrler.localPlayer.GetLocalEntityMoveInfo();
        if (null == moveInfo || moveInfo.Count == 0)
        {
            return null;
        }
        // Entries with a null value are skipped, but if all are null an empty array is still
        // returned, so ClientFrameUpdate still sends that frame.
        SpObject sMoves = new SpObject(SpObject.ArgType.Array);
        foreach (var each in moveInfo)
        {
            int tag = each.Key;
            BFServerMoveData data = each.Value;
            if (null == data)
            {
                continue;
            }
            // Each entry carries position, direction and speed scaled by 1000 and truncated (posx
            // 3.75 becomes 3750), plus the current clientTime.
            sMoves.Append(new SpObject(SpObject.ArgType.Table,
            "refid", tag,
            "posx", (int)(data.pos.x * kMultiThousand),
            "posy", (int)(data.pos.y * kMultiThousand),
            "vecx", (int)(data.rot.x * kMultiThousand),
            "vecy", (int)(data.rot.y * kMultiThousand),
            "speed", (int)(data.speed * kMultiThousand),
            "ctime", clientTime
            ));
        }
        return sMoves;
    }

    /// <summary>
    /// 请求技能
    /// </summary>
    public void AttackRequestByGroup(int skillId, Dictionary<int,Vector2> chaseGroups)
    {
        // A null map stages nothing; otherwise one attack is staged per entry, using the key as
        // refid and the vector as direction, all marked SelfAllFollow.
        if(chaseGroups!=null)
        { 
            foreach(var each in chaseGroups)
            {
                AttackRequest(each.Key, each.Value, skillId,SkillInfluenceTarget.SelfAllFollow);            
            }
        }
    }
    /// <summary>
    /// 请求技能
    /// </summary>
    public void AttackRequest(int tagId, Vector2 vect, int skillId,SkillInfluenceTarget influenceTarget)
    {
        SpObject attacks = null;
        // All attacks staged before the next ClientFrameUpdate share one attacks array, so several
        // calls in one frame are sent together in call order.
        if (clientFrameSp["attacks"] != null)
        {
            attacks = clientFrameSp["attacks"];
        }
        else
        {
            attacks = new SpObject(SpObject.ArgType.Array);
            clientFrameSp.Insert("attacks", attacks);
        }
        // The direction is scaled by 1000 like movement; unlike ReqSkill, no timestamp is
        // included.
        SpObject attack = new SpObject(SpObject.ArgType.Table,
            "skill_id", skillId,//技能编号
            "refid", tagId,//技能发起对象
            "influence_object", (int)influenceTarget,
            "vecx", (int)(vect.x * kMultiThousand),//技能发起方向
            "vecy", (int)(vect.y * kMultiThousand)
            );
        attacks.Append(attack);
    }
    /// <summary>
    /// NPC释放技能时请求使用
    /// </summary>
    /// <param name="tagId"></param>
    /// <param name="skillId"></param>
    /// <param name="localTag"></param>
    /// <param name="startPos"></param>
    /// <param name="targetPos"></param>
    /// <param name="targetTagId"></param>
    public void ReqSkill(int tagId, int skillId, int localTag,
        Vector2 startPos, Vector2 targetPos, int targetTagId = -1)
    {
        SpObject attacks = null;
        if (clientFrameSp["attacks"] != null)
        {
            attacks = clientFrameSp["attacks"];
        }
        else
        {
            attacks = new SpObject(SpObject.ArgType.Array);
            clientFrameSp.Insert("attacks", attacks);
        }
        // Start and target positions are scaled like movement and stamped with clientTime; the
        // local bullet tag travels as bullet_refid.
        SpObject attack = new SpObject(SpObject.ArgType.Table,
            "refid", tagId,
            "skill_id", skillId,//技能编号
            "bullet_refid", localTag,//子弹需要的的本地唯一ID
            "posx", (int)((startPos.x) * kMultiThousand),//起点
            "posy", (int)((startPos.y) * kMultiThousand),
            "trg_posx", (int)((targetPos.x) * kMultiThousand),//终点
            "trg_posy", (int)((targetPos.y) * kMultiThousand),//终点
            "ctime", clientTime//技能发起时间
            );
        // Only positive target tags are sent, so the default -1 and also 0 leave out target_refid.
        if (targetTagId > 0)
        {
            attack.Insert("target_refid", targetTagId);
        }

        attacks.Append(attack);
    }
    /// <summary>
    /// NPC子弹击中后发送的命中信息
    /// </summary>
    public void SendBulletHitMsg(int tag, int attackerTag, int[] beAttedTags)
    {
        // Hits share one pending hits array, as attacks do; beAttedTags must be non-null because
        // its Length is read directly, while an empty array sends an empty hit list.
        SpObject hits = null;
        if (clientFrameSp["hits"] != null)
        {
            hits = clientFrameSp["hits"];
        }
        else
        {
            hits = new SpObject(SpObject.ArgType.Array);
            clientFrameSp.Insert("hits", hits);
        }
        SpObject tagArr = new SpObject(SpObject.ArgType.Array);
        for (int i = 0, len = beAttedTags.Length; i < len; i++)
        {
            tagArr.Append(beAttedTags[i]);
        }
        SpObject hitInfo = new SpObject(SpObject.ArgType.Table,
            "unit_refid", attackerTag,//发起攻击者
            "hits", tagArr,//命中信息
            "ctime", clientTime//消费的时候立即发送命中，所以可以用createtime来判断命中时间
            );
        // A tag of 0 or less leaves out cast_refid.
        if (tag > 0)
        {
            hitInfo.Insert("cast_refid", tag);
        }
        hits.Append(hitInfo);
    }
    /// <summary>
    /// 加入数据请求列表
    /// </summary>
    /// <param name="tag">请求的对象</param>
    public void AddToEntityReqList(int tag)
    {
        BFEntityDataReqest.instance.AddReqTag(tag);
    }
    /// <summary>
    /// 使用BUFF请求
    /// </summary>
    /// <param name="buffId"></param>
    public void BuffUseReqest(int buffId)
    {
        // Only the first buff staged in a frame is kept; later calls before the next send are
        // ignored.
        if (clientFrameSp["buff_id"] == null)
        {
            clientFrameSp.Insert("buff_id", buffId);
        }
    }
    /// <summary>
    /// 自动战斗请求
    /// </summary>
    public void AutoFightRequest(bool auto)
    {
        // Unlike buffs, the last call before sending wins, because an existing value is
        // overwritten.
        if (clientFrameSp["auto_combat"] == null)
        {
            clientFrameSp.Insert("auto_combat", auto);
        }
        else
        {
            clientFrameSp["auto_combat"].SetValue(auto);
        }
    }
    /// <summary>
    /// 选择被动技能请求
    /// </summary>
    /// <param name="skillId"></param>
    public void SelectPassiveSkill(int tag, int skillId)
    {
        SpObject sSkillUnlockReq = null;
        // Also last-wins: a second selection in the same frame overwrites both refid and skill_id
        // in the staged table.
        if (clientFrameSp["unlock_skill"] == null)
        {
            sSkillUnlockReq = new SpObject(SpObject.ArgType.Table, "refid", tag, "skill_id", skillId);
            clientFrameSp.Insert("unlock_skill", sSkillUnlockReq);
        }
        else
        {
            sSkillUnlockReq = clientFrameSp["unlock_skill"];
            sSkillUnlockReq["refid"].SetValue(tag);
            sSkillUnlockReq["skill_id"].SetValue(skillId);
        }
    }
    /// <summary>
    /// 接收服务器的同步数据
    /// args.sync和args.del
    /// </summary>
    public void SyncEntity(SpObject args)
    {
        // Frames that arrive while not in a room are dropped and do not update serverFrame.
        if (!m_inRoom)
        {
            return;
        }
        serverFrame = args["frameno"].AsLong();
        BFSyncFrameProcessor.instance.AddMsg(args, false);
    }
    /// <summary>
    /// 请求实体数据
    /// </summary>
    public void ReqEntityData()
    {
        List<int> tags = BFEntityDataReqest.instance.reqTags;
        // Moves every pending tag into request_unit_refids and empties the shared list, so each
        // queued tag is staged once; with no pending tags nothing is staged.
        if (tags.Count > 0)
        {
            SpObject arr = null;
            if (clientFrameSp["request_unit_refids"] != null)
            {
                arr = clientFrameSp["request_unit_refids"];
            }
            else
            {
                arr = new SpObject(SpObject.ArgType.Array);
                clientFrameSp.Insert("request_unit_refids", arr);
            }
            tags.ForEach(delegate(int tag)
            {
                arr.Append(tag);
            });
            tags.Clear();
        }
    }
    /// <summary>
    /// 请求复活
    /// </summary>
    public void RebornRequest()
    {
        var sp = new SpObject(SpObject.ArgType.Table, "zone_refid", BFLogicMgr.instance.zoneId);
        ClientNet.instance.SendRoomMsg("fishcome_role_revive", sp);
    }
    /// <summary>
    /// 服务器复活回复
    /// </summary>
    /// <param name="args"></param>
    public void RebornResponse(SpObject args)
    {
        // Only logs; a missing error_code or a code of 0 causes nothing.
        if (args["error_code"] != null)
        {
            int errorCode = args["error_code"].AsInt();
            if (errorCode != 0)
            {
                GameLogger.LogError("Reborn Fail,ErrorCode=" + errorCode);
            }
        }
    }
    /// <summary>
    /// 获取游戏时间
    /// </summary>
    /// <returns></returns>
    public int GetGameTime()
    {
        return BFLogicMgr.instance.left_time;
    }
    public void AttackResponse(SpObject args)
    {
        GameLogger.LogYellow("AttackResponse");
        Util.DumpObject(args);
        // The BF_ATTACK event fires only when the reply has both result and refid.
        if (args != null && args["result"] != null && args["refid"] != null)
        {
            BFAttackReqResult result = (BFAttackReqResult)args["result"].AsInt();

            EventDispatcher.instance.DispatchEvent("BF_ATTACK", result);
        }
    }
    #endregion

    #region 属性
    public static BFDataMgr instance
    {
        get
        {
            // Created on first access, and the constructor registers the protocol callbacks at
            // that moment.
            if (s_instance == null)
            {
                s_instance = new BFDataMgr();
            }
            return s_instance;
        }
    }
    public SpObject clientFrameSp
    {
        get
        {
            // Each new pending table, created after a send or Clear, is seeded with the zoneId
            // current at that moment.
            if(m_clientFrameSpObject==null)
            {
                m_clientFrameSpObject =new SpObject(SpObject.ArgType.Table, "zone_refid", BFLogicMgr.instance.zoneId);
            }
            return m_clientFrameSpObject;
        }
        set
        {
            m_clientFrameSpObject = value;
        }
    }
    //当前客户端时间
    public long clientTime
    {
        get
        {
            // Adds milliseconds elapsed since InitClientTimer to the base; before any login both
            // stored values are zero, so this is simply time since startup in milliseconds.
            return m_clientTime + (long)((Time.realtimeSinceStartup - m_lastRealtime) * 1000);
        }
    }
    //是否重连
    public bool isReconnect
    {
        get
        {
            return m_isReconnect;
        }
    }
    public bool inRoom
    {
        get
        {
            return m_inRoom;
        }
    }
    #endregion
}
