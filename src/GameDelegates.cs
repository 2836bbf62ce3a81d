/// <summary>
/// Declares the global delegate types that callbacks across the game must match: resource loading
/// completion, GUI pointer input, audio fade-out, network replies, object destruction and generic
/// parameter-array handlers. They hold no logic and only fix signatures.
/// </summary>
public delegate void BatchResLoadOnComplete(UnityEngine.Object obj, int param);

public delegate void DelegateFunc();

public delegate void DelegateFuncByGo(UnityEngine.GameObject target);

/// <summary>
/// This is the only type here that returns bool. The params array lets a caller pass any number of
/// untyped arguments, including none.
/// </summary>
public delegate bool DelegateJudgeFunc(params object[] parameter);

public delegate void HitedCallBack(UnityEngine.Transform[] trans);

public delegate object MyEventHandler(params object[] objs);

public delegate void OnAudioFadeOutCallback(string audioName);

public delegate void OnDestroyCallBack(UnityEngine.GameObject obj);

public delegate void OnRecvData(SpRpcResult result);

public delegate void OnResourceLoadEnd(params object[] param);

public delegate void RegisterFunc(params object[] parameter);

public delegate void ResourceLoadOnComplete(int id, UnityEngine.Object obj, params object[] param);

public delegate void ResourceLoaderOnComplete();

public delegate void guiMouseClick(UnityEngine.GameObject target);

public delegate void guiMouseClick2(UnityEngine.GameObject target, object arg);

/// <summary>
/// Down and Up receive a position, while Drag below receives the movement delta instead.
/// </summary>
public delegate void guiMouseDown(UnityEngine.GameObject target, UnityEngine.Vector2 curPos);

public delegate void guiMouseDrag(UnityEngine.GameObject target, UnityEngine.Vector2 curDelta);

public delegate void guiMouseUp(UnityEngine.GameObject target, UnityEngine.Vector2 curPos);

public delegate void updateRedPoint();

public delegate void windowFadingComplete(bool fadingOut);
