/*
 * Entity that is not athletic and whose per-frame update only calls VisibilityUpdate(true) instead
 * of the base Update.
 */
using UnityEngine;

// 静态对象
public class BFStatic : BFEntity
{
    public BFStatic(Transform trans, int tagId, int subId)
        : base(trans, tagId,subId)
    {
        m_athletic = false;
    }

    public override void Update()
    {
        VisibilityUpdate(true);
    }
}
