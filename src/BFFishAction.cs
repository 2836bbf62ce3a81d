using UnityEngine;

/// <summary>
/// 鱼行为基类
/// </summary>
public class BFFishAction
{
    // The trigger type of a frame action that the action itself raised.
    public const int kAction = 0;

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
