using LuaInterface;

/// <summary>
/// Registers every Wrap with a Lua state: classes in the global table, the System, UnityEngine and
/// HOTween ones under their namespaces, base classes before the classes that name them.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        L.BeginModule(null);
        AnimationEventReceiveWrap.Register(L);
        AudioManagerWrap.Register(L);
        BFLuaUtilWrap.Register(L);
        CommonUiWrap.Register(L);
        DelayCallMgrWrap.Register(L);
        DepthLevelWrap.Register(L);
        EventDispatcherWrap.Register(L);
        GameServerManagerWrap.Register(L);
        GDataTypeWrap.Register(L);
        GDataWrap.Register(L);
        LoginMgrWrap.Register(L);
        NewPlayerGuideCfgItemWrap.Register(L);
        ParticleManagerWrap.Register(L);
        PlatformSdkMgrWrap.Register(L);
        ScreenAnchorWrap.Register(L);
        ServerConfItemWrap.Register(L);
        SpriteAtlasManagerWrap.Register(L);
        TweenScoreRollWrap.Register(L);
        UIButtonExWrap.Register(L);
        UIDepthMgrWrap.Register(L);
        UpdaterWrap.Register(L);
        L.BeginModule("System");
        System_DelegateWrap.Register(L);
        L.EndModule();
        L.BeginModule("UnityEngine");
        UnityEngine_ApplicationWrap.Register(L);
        UnityEngine_GameObjectWrap.Register(L);
        L.EndModule();
        L.BeginModule("Holoville");
        L.BeginModule("HOTween");
        Holoville_HOTween_EaseTypeWrap.Register(L);
        Holoville_HOTween_SequenceWrap.Register(L);
        L.EndModule();
        L.EndModule();
        L.EndModule();
    }
}
