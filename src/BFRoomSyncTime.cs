/*
 * Measures the round trip of fishcome_sync_time requests on the room connection and maps it to a
 * NetLatencyState, dispatching ON_NET_LATENCY_STATE_CHANGE whenever the state changes. Init resets
 * state, registers the response callback and sends the first request. The first reply sends a
 * second request at once, and the second reply switches to timed syncing, starts the game and
 * dispatches BF_GAME_START. Update must then be driven every frame, and OnDestroy removes the
 * callback.
 */
using UnityEngine;

// 对战房间时间同步
// 用于计算网络延时
public class BFRoomSyncTime
{
    private static BFRoomSyncTime s_instance;
    private NetLatencyState m_netState;             //当前网络延时状态
    private SyncTimeState m_syncState;              //同步时间状态

    private float m_lastTime;                       //本次请求开始时间
    private float m_delayTime;                      //当前网络延时

    private bool m_firstSync;                       //首次同步标记
    /// <summary>
    /// m_runTime counts seconds since the last reply, or while waiting, since the pending request;
    /// m_runTime2 counts seconds since the last send or resend.
    /// </summary>
    private float m_runTime;
    private float m_runTime2;
    private bool m_lastReqHasReturn;

    private const float UPDATE_INTERVAL = 1.0f;     //秒发送一次请求

    public BFRoomSyncTime() { }

    public void Init()
    {
        m_netState = NetLatencyState.Good;
        m_syncState = SyncTimeState.None;
        m_runTime = 0f;
        m_runTime2 = 0f;
        m_firstSync = true;
        m_lastReqHasReturn = true;

        ProtocolProcessor.AddCallback(SpRpcOp.Response, "fishcome_sync_time", OnResponse);
        Request();
    }

    public void OnDestroy()
    {
        ProtocolProcessor.RemoveCallback(SpRpcOp.Response, "fishcome_sync_time", OnResponse);
    }

    /// <summary>
    /// Requests only repeat after the game has started; before that, each reply chains the next
    /// request, and an outstanding request is resent every interval.
    /// </summary>
    public void Update()
    {
        if (m_syncState != SyncTimeState.TimedSync && m_lastReqHasReturn) { return; }

        float dt = Time.deltaTime;

        if (m_lastReqHasReturn)
        {
            m_runTime += dt;
            if (m_runTime >= UPDATE_INTERVAL)
            {
                m_runTime = 0;
                m_runTime2 = 0;
                Request();
            }
        }
        else
        {
            m_runTime += dt;
            m_runTime2 += dt;
            // While waiting, the elapsed wait stands in for latency, so a stalled reply raises the
            // state: 0.7 s without a reply gives VeryPoor.
            netState = ComputeNetworkState(m_runTime);
            if (m_runTime2 >= UPDATE_INTERVAL)
            {
                m_runTime2 = 0f;
                // m_runTime is not reset on a resend, so the waiting estimate keeps growing, while
                // the delay measured on reply starts from the latest send.
                Request();
            }
        }
    }

    private void Request()
    {
        // The flag is cleared even when the room is not connected, so Update keeps retrying every
        // interval until a send succeeds and a reply comes.
        m_lastReqHasReturn = false;

        if (ClientNet.instance.isRoomConnect)
        {
            m_lastTime = Time.realtimeSinceStartup;
            // Reports the previous measured delay in whole milliseconds: 0.25 s is sent as 250,
            // and 0 before the first reply.
            SpObject sendArgs = new SpObject(SpObject.ArgType.Table, "delay", (int)(m_delayTime * 1000));
            ClientNet.instance.SendRoomMsg("fishcome_sync_time", sendArgs);
        }
    }

    // 时间回包
    private void OnResponse(string protoname, SpObject args)
    {
        int errorCode = args["error_code"].AsInt();
        if (errorCode != 0)
        {
            // Returning here leaves m_lastReqHasReturn false, so Update treats the request as
            // pending and resends it.
            GameLogger.LogError("Sync Time Response ErrorCode=" + errorCode);
            return;
        }

        //记录网络延时
        m_delayTime = Time.realtimeSinceStartup - m_lastTime;

        if (m_syncState == SyncTimeState.None)
        {
            m_syncState = SyncTimeState.FirstSync;
            //首次连续发送两个请求
            Request();
        }
        else if (m_syncState == SyncTimeState.FirstSync)
        {
            m_syncState = SyncTimeState.TimedSync;
            BFLogicMgr.instance.StartGame();
            EventDispatcher.instance.DispatchEvent("BF_GAME_START", new object[0]);
        }

        // Applied on every successful reply, including the two initial ones.
        netState = ComputeNetworkState(m_delayTime);

        m_runTime = 0f;
        m_runTime2 = 0f;
        m_lastReqHasReturn = true;
    }

    private NetLatencyState ComputeNetworkState(float latency)
    {
        // Thresholds are in seconds and each is exclusive: 0.2 gives Good, 0.5 gives Poor, 0.9
        // gives Lag.
        if (latency > 0.8f)
        {
            return NetLatencyState.Lag;
        }
        else if (latency > 0.6f)
        {
            return NetLatencyState.VeryPoor;
        }
        else if (latency > 0.4f)
        {
            return NetLatencyState.Poor;
        }
        else if (latency > 0.2f)
        {
            return NetLatencyState.Normal;
        }

        return NetLatencyState.Good;
    }

    public NetLatencyState netState
    {
        get { return m_netState; }
        set
        {
            // The event fires only on a real change, so repeated equal readings stay silent.
            if (m_netState != value)
            {
                m_netState = value;
                EventDispatcher.instance.DispatchEvent("ON_NET_LATENCY_STATE_CHANGE", new object[] { value });
            }
        }
    }

    public float delayTime
    {
        get { return m_delayTime; }
    }

    public static BFRoomSyncTime instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new BFRoomSyncTime();
            }
            return s_instance;
        }
    }
}
