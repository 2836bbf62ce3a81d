using UnityEngine;

/// <summary>
/// 鱼行为基类
/// </summary>
public class BFFishAction
{
    public DelegateFunc onFinish;
    public bool isFinish;

    protected IBFFish m_itf;

    public BFFishAction(IBFFish itf)
    {
        m_itf = itf;
    }

    public virtual void Init(params object[] param) { }
    public virtual void Update(float dt) { }
    public virtual void Reset() { }

    /// <summary>
    /// Marks the action finished before notifying, so the callback sees isFinish true; the
    /// controller drops it on its next Update.
    /// </summary>
    protected void EmitOnFinish()
    {
        isFinish = true;
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
