/*
 * Makes a static food object interact with king fish through the collider manager. When it becomes
 * visible on the client it registers a circle on the Food_King layer, and it removes that circle
 * when it becomes hidden or is destroyed. A king entering the circle gets EatStart, and one
 * leaving gets EatEnd.
 */
using UnityEngine;

public class BFEdible : BFStatic
{
    public BFEdible(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
    }

    public override void Destroy()
    {
        base.Destroy();
        RemoveFromCollisionDetect();
    }

    protected override void OnVisibilityChange()
    {
        base.OnVisibilityChange();
        if(isClientVisible)
        {
            AddToCollisionDetect();
        }
        else
        {
            RemoveFromCollisionDetect();
        }
    }


    private void AddToCollisionDetect()
    {
        // 这里其实应该是队形的高度 + radius + shell
        float interactRadius = radius + 0.1f;
        // The circle is radius plus 0.1, so a radius of 0.5 registers 0.6; it is centred at
        // planePos and keyed by this entity's tagId and transform.
        BFColliderMgr.instance.AddCol(
            BFColLayerType.Food_King,
            true,
            tagId, trans, (BFVector2)planePos,(BFFloat)interactRadius,
            true, null, OnCollisionEnter, OnCollisionExit
            );
    }

    private void RemoveFromCollisionDetect()
    {
        BFColliderMgr.instance.RemoveCol(BFColLayerType.Food_King, true, trans);
    }


    //只会检测到国王
    protected void OnCollisionEnter(System.Collections.Generic.List<BFColliderMgr.Collider> cols)
    {
        if (isDestroyed)
            return;
        for (int i = 0, icnt = cols.Count; i < icnt; i++)
        {
            BFColliderMgr.Collider col = cols[i];
            // Each collider's tag is resolved to a world entity, and anything that is not a
            // BFKingFish is skipped.
            BFKingFish kingFish = BFLogicMgr.instance.world.GetEntity(col.tag) as BFKingFish;
            if (kingFish != null)
            {
                kingFish.EatStart();
            }
        }
    }

    protected void OnCollisionExit(System.Collections.Generic.List<BFColliderMgr.Collider> cols)
    {
        for (int i = 0, icnt = cols.Count; i < icnt; i++)
        {
            BFColliderMgr.Collider col = cols[i];
            BFKingFish kingFish = BFLogicMgr.instance.world.GetEntity(col.tag) as BFKingFish;
            if (kingFish != null)
            {
                kingFish.EatEnd();
            }
        }
    }

}
