/*
 * Game entry logic driven through BaseGameCarrier's lifecycle methods. OnAwake creates the input
 * controller. OnStart keeps the screen on and the game running in the background, initializes
 * fonts and managers, logs the version and then calls the Lua function Game.Start.
 */
using UnityEngine;

public class MyGame : BaseGameCarrier
{
    InputCtrler m_inputCtrler;

    public override void OnAwake()
    {
        
        m_inputCtrler = new InputCtrler();
    }
    public override void OnStart()
    {
        base.OnStart();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        GlobalFont.Init();
        InitMgr();
        GameLogger.LogGreen("Version: appVer: " + VersionMgr.data.appIdentifer + ", resVer: " + VersionMgr.data.resIdentifer);

        LuaCall.CallFunc("Game.Start");
    }
    public override void OnUpdate()
    {
        // Input is processed before the logic update each frame.
        m_inputCtrler.Update();
        BFLogicMgr.instance.OnUpdate();
    }
    public override void OnLateUpdate()
    {
    }
    public override void OnFixedUpdate()
    {
        BFLogicMgr.instance.OnFixedUpdate();
    }

    private void InitMgr()
    {
        // Lua Game.Init runs before the C# managers here and, through OnStart, before Game.Start.
        LuaCall.CallFunc("Game.Init");
        ScreenCapture.Init();
        Fps.Init();
        ColliderManager.Init();
        BFColliderMgr.Init();
        LoginMgr.instance.Init();
        GTimer.Init();
        Helper_mono.Show();

        BFCfgMgr.instance.Init();
        OptionSettingManager.instance.InitOptionState();
    }

    public override void OnApplicationPause(bool pauseState)
    {
        
    }
}
