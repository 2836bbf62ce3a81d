/// <summary>
/// The game that GameCore runs: it gets the lifecycle calls that Runner receives from the engine.
/// </summary>
public abstract class BaseGameCarrier
{
    public virtual void OnAwake() { }
    public virtual void OnStart() { }
    public virtual void OnUpdate() { }
    public virtual void OnLateUpdate() { }
    public virtual void OnFixedUpdate() { }
    public virtual void OnApplicationPause(bool pauseState) { }
    public virtual void OnApplicationFocus(bool hasFocus) { }
}
