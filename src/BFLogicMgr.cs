/*
 * Owns one battle's controllers and drives them through a lazily created singleton. Init reads the
 * scene arguments and builds every controller plus the local king, InitStart starts them and moves
 * to time sync, and StartGame switches to Running and starts the logic clock. OnUpdate and
 * OnFixedUpdate tick the controllers only while a game is started. EndGame, also run on the
 * RELOGIN event, tears everything down, and logic frames step at the fixed
 * BFParamCfg.LogicFrameRate whatever the render rate.
 */
using UnityEngine;
using CSkill;

//战场管理，游戏的逻辑控制中心
public class BFLogicMgr
{

    private static BFLogicMgr s_instance;
    private bool m_startGame;       // 是否开始游戏
    private BFGameState m_state;
    private BFWorld m_world;
    private BFPlayerCtrler m_playCtrler;
    private BFMapCtrler m_mapCtrler;
    private BFCamCtrler m_camCtrler;
    private BFMiniMapCtrler m_miniMapCtrler;
    private BFReefCtrler m_reefCtrler;          // 礁石控制
    private BFSafeAreaCtrler m_safeAreaCtrler;  // 安全区控制
    private BFNextRefreshCtrler m_nextRefreshCtrler;
    private BFTouchEntityCtler m_touchEntityCtrler; // 触屏接口
    private TouchCtrler m_touchCtrler;          // 触控器

    // 场景信息
    private int m_zoneId;
    private BFSceneType m_sceneType;
    private int m_left_time;

    private int m_logicFrameCnt;
    private float m_logicFrameTimer;

    /// <summary>
    /// Client tags count down from zero, so the first GenClientTag after Init returns -1, then -2.
    /// </summary>
    private int m_tagCounter;

    /// <summary>
    /// Created on first access; the constructor registers the RELOGIN handler and initialises room
    /// networking, so this happens once per instance.
    /// </summary>
    public static BFLogicMgr instance{
        get {
            if(s_instance == null)
            {
                s_instance = new BFLogicMgr();
            }
            return s_instance;
        }
    }

    public BFWorld world
    {
        get { return m_world; }
    }

    public BFMapCtrler mapCtrler
    {
        get { return m_mapCtrler; }
    }
    
    public BFMiniMapCtrler miniMapCtrler
    {
        get { return m_miniMapCtrler; }
    }

    public BFCamCtrler camCtrler
    {
        get { return m_camCtrler; }
    }

    public BFPlayerCtrler playCtrler
    {
        get { return m_playCtrler; }
    }

    public BFReefCtrler reefCtrler
    {
        get { return m_reefCtrler; }
    }

    public BFSafeAreaCtrler safeAreaCtrler
    {
        get { return m_safeAreaCtrler; }
    }

    public BFNextRefreshCtrler nextRefreshCtrler
    {
        get { return m_nextRefreshCtrler; }
    }

    public BFTouchEntityCtler touchCtrler
    {
        get { return m_touchEntityCtrler; }
    }

    public BFSceneType sceneType
    {
        get { return m_sceneType; }
    }

    public int zoneId
    {
        get { return m_zoneId; }
    }

    public int left_time
    {
        get { return m_left_time; }
    }

    public BFLogicMgr()
    {
        m_world = new BFWorld();
        EventDispatcher.instance.Regist("RELOGIN", OnRelogin);
        BFRoomNetMgr.instance.Init();
    }
    
    public void Init(SpObject args)
    {
        m_state = BFGameState.Initializing;
        m_startGame = false;
        m_zoneId = SpObject.AsInt(args, "zone_refid", 1, false);
        m_sceneType = (BFSceneType)SpObject.AsInt(args, "scene_type", 1, false);
        m_left_time = SpObject.AsInt(args, "left_time", 720, false);

        // scene_id is read directly, with no fallback value unlike the reads above.
        int sceneId = args["scene_id"].AsInt();
        m_mapCtrler = new BFMapCtrler(sceneId);
        m_miniMapCtrler = new BFMiniMapCtrler();
        m_camCtrler = new BFCamCtrler();
        m_camCtrler.Init();
        m_playCtrler = new BFPlayerCtrler();
        m_reefCtrler = new BFReefCtrler();
        m_safeAreaCtrler = new BFSafeAreaCtrler();
        m_nextRefreshCtrler = new BFNextRefreshCtrler();
        m_touchCtrler = new TouchCtrler();
        m_touchEntityCtrler = new BFTouchEntityCtler();

        // Called after every controller exists, through the singleton.
        instance.world.CreateSelfKing( args );

        m_logicFrameCnt = 0;
        m_tagCounter = 0;
        CSkillMgr.instance.Init();
    }

    public void InitStart()
    {
        m_playCtrler.InitStart();
        m_camCtrler.InitStart();
        m_mapCtrler.InitStart();
        m_reefCtrler.InitStart(m_world);
        m_playCtrler.localPlayer.kingFish.uiCtrler.SetActive(true);
        m_state = BFGameState.SyncTimeReq;
        BFRoomSyncTime.instance.Init();
    }

    public void StartGame()
    {
        m_state = BFGameState.Running;

        // The logic timer is set only on the first StartGame after Init or EndGame; later calls
        // change only the state.
        if(!m_startGame)
        {
            m_startGame = true;
            m_logicFrameTimer = Time.realtimeSinceStartup;
        }
    }

    public void EndGame()
    {
        // Clearing the flag first stops OnUpdate and OnFixedUpdate from ticking controllers that
        // are being destroyed.
        m_startGame = false;
        BFDataMgr.instance.Clear();
        m_world.DestroyAllEntiry();

        if (m_camCtrler != null) {
            m_camCtrler.Destroy();
        }
        if (m_mapCtrler != null) {
            m_mapCtrler.Destroy();
        }
        if(m_miniMapCtrler != null)
        {
            m_miniMapCtrler.Destroy();
        }
        if (m_reefCtrler != null) { 
            m_reefCtrler.Destroy(); 
        }
        if (m_safeAreaCtrler != null) {
            m_safeAreaCtrler.OnDestroy();
        }
        if (m_touchEntityCtrler != null) {
            m_touchEntityCtrler.Destroy();
        }
        if (m_touchCtrler != null) {
            m_touchCtrler.Destroy();
        }

        BFRoomSyncTime.instance.OnDestroy();
        BFSyncFrameProcessor.instance.Clear(false);
        BFEntityCtrler.instance.OnDestroy();
        CameraFovAni.instance.Clear();
    }

    public void OnUpdate()
    {
        if(m_startGame)
        {
            OnLogicFrameUpdate();
            m_playCtrler.Update();
            m_miniMapCtrler.Update();
            BFEntityCtrler.instance.Update();
            m_safeAreaCtrler.Update();
            m_mapCtrler.Update();
            m_touchEntityCtrler.Update();
            m_touchCtrler.Update();

            BFRoomSyncTime.instance.Update();
        }
    }

    public void OnFixedUpdate()
    {
        if(m_startGame)
        {
            m_reefCtrler.FixedUpdate();
        }
    }

    void OnLogicFrameUpdate()
    {
        float curTimer = Time.realtimeSinceStartup;
        // At most one logic frame runs per call, and the timer advances by the fixed step rather
        // than to the current time, so a backlog is worked off one frame per update. With rate
        // 0.1, timer 0 and time 0.25, one step sets the timer to 0.1, and at time 0.26 the next
        // call steps again to 0.2.
        if (curTimer - m_logicFrameTimer >= BFParamCfg.LogicFrameRate)
        {
            m_logicFrameTimer += BFParamCfg.LogicFrameRate;
            BFSyncFrameProcessor.instance.LogicUpdate();
            BFDataMgr.instance.ClientFrameUpdate();
        }
    }

    /// <summary>
    /// Ends the running game when a relogin event is dispatched; null is the handler's return
    /// value.
    /// </summary>
    object OnRelogin(params object[] param)
    {
        EndGame();
        return null;
    }

    public int GenClientTag()
    {
        return --m_tagCounter;
    }
}
