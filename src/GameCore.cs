/*
 * Runs the game's startup and per-frame lifecycle by passing engine callbacks to a MyGame
 * instance, held as BaseGameCarrier, and to AppFacade. OnAwake sets up the logger, network message
 * handlers, global objects, the client network and the platform SDK. OnStart queues the rest of
 * the setup as steps on a preloader panel. The framework's own OnStart is called only in the last
 * queued step, after AppFacade starts up.
 */
using LuaFramework;
using UnityEngine;
using LuaInterface;

public class GameCore
{
    private BaseGameCarrier m_gameFrameWork;
    private NetworkMsgEventRegister m_networkMsgEventRegister;

    public GameCore()
    {
        // The concrete game is chosen here, and every lifecycle call below goes through this
        // field.
        m_gameFrameWork = new MyGame();
        m_networkMsgEventRegister = new NetworkMsgEventRegister();
    }

    public void OnAwake()
    {
        m_gameFrameWork.OnAwake();

        Logger.instance.InitLogger();
        m_networkMsgEventRegister.RegistNetworkMsgEvent();

        GlobalObjs.Init();
        ClientNet.Initialize();

        PlatformSdkMgr.instance.InitSdk();

        // Reads GlobalObjs.s_gamePanel, so this call stays after GlobalObjs.Init.
        ScreenAnchor.InitAnchorPos(GlobalObjs.s_gamePanel);
    }

    public void OnStart()
    {
        StartFirstLoading();
    }

    private void StartFirstLoading()
    {
        GamePreloader gameLoader = GamePreloader.CreatePreloaderPanel(true, true);

        gameLoader.EnqueueActionUnit(VersionMgr.Initialize, 0.01f);
        gameLoader.EnqueueActionUnit(CfgBundleLoader.CreateLoader, 0.01f);
        gameLoader.EnqueueActionUnit(delegate() {
            TimerThread.instance.Initialize();
            TimerThread.instance.SetTimer_Loop(0, 1000);
            ResourceManager.instance.Initialize();
            I18NS.instance.initialize();
        }, 0.01f);

        gameLoader.EnqueueActionUnit(GameIcon.StartLoadGameIcon, 0.01f);
        gameLoader.EnqueueActionUnit(delegate() {
            AudioManager.instance.Initialize();
            SpriteAtlasManager.instance.Initialize();
        }, 0.01f);
        gameLoader.EnqueueActionUnit(delegate() {
            AppFacade.Instance.StartUp();
            this.m_gameFrameWork.OnStart();
        }, 0.01f);

        // None of the queued units above runs until this call.
        gameLoader.CoStartActions();
    }

    public void OnUpdate()
    {
        m_gameFrameWork.OnUpdate();
        AppFacade.Instance.UpdateEx();
    }

    public void OnLateUpdate()
    {
        m_gameFrameWork.OnLateUpdate();
        AppFacade.Instance.LateUpdateEx();
    }

    public void OnFixedUpdate()
    {
        m_gameFrameWork.OnFixedUpdate();
		AppFacade.Instance.FixedUpdateEx();
    }

    public void OnApplicationPause(bool pauseState)
    {
        // Event listeners get the pause state before the game framework does.
        EventDispatcher.instance.DispatchEvent("ON_APPLICATION_PAUSE", pauseState);
        m_gameFrameWork.OnApplicationPause(pauseState);
    }

    public void OnApplicationFocus(bool hasFocus)
    {
        EventDispatcher.instance.DispatchEvent("ON_APPLICATION_FOCUS", hasFocus);
        m_gameFrameWork.OnApplicationFocus(hasFocus);
    }

}
