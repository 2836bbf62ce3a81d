/*
 * Bullet that first flies straight from the start point to the end point, then homes in on a given
 * fish until it is within that fish's radius. Along the way its active collider on
 * LocalBullet_OtherFish reports every fish it touches through the hit callback, and these hits do
 * not stop the bullet. DestroySelf removes the collider, notifies the owner through the destroy
 * callback, then runs the shared blast and removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFLocalBulletCycle : BFLocalBulletBase
{
    public delegate void DestroyCallback(BFLocalBulletBase bullet);
    protected DestroyCallback m_destroyCallback;

    private BFFish m_fish;
    private float m_factor;

    public void Init(BFFish fish, Vector3 startPos, Vector3 endPos, float speed, BFBulletCfgItem bulletCfg, HitedCallBack hitCallback, DestroyCallback destroyCallback, string blastAudio)
    {
        Init(startPos, endPos, speed, bulletCfg.radius, 0, 0, hitCallback, blastAudio);

        m_fish = fish;
        m_destroyCallback = destroyCallback;
        // Converts speed in units per second into lerp progress per second. Points 10 units apart
        // at speed 5 give 0.5, so the straight leg takes 2 seconds.
        m_factor = speed / (endPos - startPos).magnitude;
        //碰撞器
        BFColliderMgr.instance.AddCol(BFColLayerType.LocalBullet_OtherFish, true, 0, m_trans, bulletCfg.radius, false, null, CollisionEnter, null);
    }

    void Update()
    {
        if (m_timer < 1)
        {
            m_timer += Time.deltaTime * m_factor;
            Vector3 pos = Vector3.Lerp(m_startPos, m_endPos, m_timer);
            m_trans.position = pos;
        }
        else
        {
            // Once the straight leg ends, a missing, destroyed or dead fish ends the flight at
            // once.
            if (m_fish == null || m_fish.isDestroyed || m_fish.isDead)
            {
                DestroySelf();
                return;
            }
            Vector3 cur = m_trans.position;
            Vector3 target = m_fish.moveNow.pos;
            Vector3 dir = target - cur;
            m_trans.position += dir.normalized * m_speed * Time.deltaTime;
            // Distance is measured before this step's move and compared with the fish's radius
            // squared.
            if (dir.sqrMagnitude < m_fish.radius * m_fish.radius)
            {
                DestroySelf();
            }
        }
    }

    protected override void DestroySelf()
    {
        BFColliderMgr.instance.RemoveCol(BFColLayerType.LocalBullet_OtherFish, true, m_trans);
        if (m_destroyCallback != null)
        {
            m_destroyCallback(this);
        }
        base.DestroySelf();
    }

    #region Collider 相关

    private void CollisionEnter(List<BFColliderMgr.Collider> cols)
    {
        List<int> tags = GetHitTags(cols);
        if (tags.Count > 0 && m_hitCallback != null)
        {
            m_hitCallback(tags);
        }
    }

    #endregion
}
