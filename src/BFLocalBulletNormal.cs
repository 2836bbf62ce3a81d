/*
 * Bullet that travels straight from the start point to the end point. It is removed on its first
 * hit that maps to a living fish, or when it arrives. Its collider sits on the active side of
 * LocalBullet_OtherFish and is removed in DestroySelf.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFLocalBulletNormal : BFLocalBulletBase
{
    public void Init(Vector3 startPos, Vector3 endPos, float speed, BFBulletCfgItem bulletCfg, int blastParticleId, float blastRadius, HitedCallBack hitCallback, string blastAudio)
    {
        Init(startPos, endPos, speed, bulletCfg.radius, blastParticleId, blastRadius, hitCallback, blastAudio);
        //碰撞器
        BFColliderMgr.instance.AddCol(BFColLayerType.LocalBullet_OtherFish, true, 0, m_trans, bulletCfg.radius, false, null, CollisionEnter, null);
    }

    void Update()
    {
        // Here speed is progress per second, not distance: speed 2 covers the whole path in 0.5
        // seconds, whatever its length.
        m_timer += Time.deltaTime * m_speed;
        Vector3 pos = Vector3.Lerp(m_startPos, m_endPos, m_timer);
        m_trans.position = pos;
        if (m_timer >= 1)
        {
            DestroySelf();
        }
    }

    protected override void DestroySelf()
    {
        base.DestroySelf();

        BFColliderMgr.instance.RemoveCol(BFColLayerType.LocalBullet_OtherFish, true, m_trans);
    }

    #region Collider 相关

    protected void CollisionEnter(List<BFColliderMgr.Collider> cols)
    {
        List<int> tags = GetHitTags(cols);
        // Hits that resolve to no living fish let the bullet keep flying.
        if (tags.Count > 0)
        {
            if (m_hitCallback != null)
            {
                m_hitCallback(tags);
            }
            DestroySelf();
        }
    }

    #endregion
}
