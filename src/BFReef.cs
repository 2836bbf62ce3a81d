/*
 * A static reef entity built from its child SphereColliders. Init scales the reef by cfg.radius
 * and records each child's world radius in a BFReefItem. While the reef is visible, each item is
 * registered with ColliderManager. The collision callback stores the latest array of colliding
 * fish transforms, which BFReefCtrler reads with GetFishTransArr and then clears. Items are
 * unregistered when the reef is hidden and on Destroy.
 */
using UnityEngine;

public class BFReef : BFStatic
{
    private BFNeutralUnitItemCfg m_cfg;
    private BFReefItem[] m_items;
    private Transform[] m_fishTransArr;

    public BFReef(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.Reef;
    }

    public void Init(BFNeutralUnitItemCfg cfg)
    {
        m_cfg = cfg;
        // Scaling first means the lossyScale read below already includes the reef radius.
        m_trans.localScale = m_trans.localScale * cfg.radius;
        m_radius = cfg.radius;
        SphereCollider[] colliders = trans.GetComponentsInChildren<SphereCollider>();
        m_items = new BFReefItem[colliders.Length];
        for (int i = 0; i < colliders.Length; i++)
        {
            SphereCollider collider = colliders[i];
            Vector3 scale = collider.transform.lossyScale;
            // The largest axis is used, so non-uniform scale gives the bigger sphere. Example:
            // radius 0.5 with scale (2, 3, 2) gives 1.5.
            float radius = collider.radius * Mathf.Max(scale.x, scale.y, scale.z);
            m_items[i] = new BFReefItem(collider.transform, radius);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        for (int i = 0, count = m_items.Length; i < count; i++)
        {
            BFReefItem item = m_items[i];
            ColliderManager.instance.RemoveBullet(item.trans);
        }
    }

    public Transform[] GetFishTransArr()
    {
        return m_fishTransArr;
    }

    public void ClearFishTransArr()
    {
        m_fishTransArr = null;
    }

    protected void OnCollidedWithFish(Transform[] transArr)
    {
        // Each callback replaces the array rather than appending, so only the latest hit list is
        // kept until cleared.
        m_fishTransArr = transArr;
    }

    protected override void OnVisibilityChange()
    {
        base.OnVisibilityChange();
        if (isClientVisible)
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
        for (int i = 0, count = m_items.Length; i < count; i++)
        {
            BFReefItem item = m_items[i];
            // The same range is passed for both sizes; e.g. item radius 1.5 gives 1800.
            float range = item.radius * 1200f;            
            ColliderManager.instance.AddBullet(item.trans, range, range, OnCollidedWithFish);
        }
    }

    private void RemoveFromCollisionDetect()
    {
        for (int i = 0, count = m_items.Length; i < count; i++)
        {
            BFReefItem item = m_items[i];
            ColliderManager.instance.RemoveBullet(item.trans);
        }
    }

    public class BFReefItem
    {
        private Transform m_trans;
        private float m_radius;

        public BFReefItem(Transform trans, float radius)
        {
            m_trans = trans;
            m_radius = radius;
        }

        public Transform trans { get { return m_trans; } }
        public float radius { get { return m_radius; } }

        public Vector2 planePos
        {
            get
            {
                Vector3 p = m_trans.position;
                // World z becomes the plane x and world y the plane y; world x is dropped.
                return new Vector2(p.z, p.y);
            }
        }
    }
}
