/*
 * Bullet entity that reuses the fish entity base but marks itself as Bullet type. Init sizes it
 * from config. InitStart and Destroy pair up to add and remove a circle collider for bullets of
 * other teams, and Destroy also plays the configured blast effect.
 */
using UnityEngine;

public class BFBullet : BFFish
{
    private BFBulletCfgItem m_cfg;

    public BFBullet(Transform trans, int tagId, int subId) : 
        base(trans, tagId, subId)
    {
        m_type = BFEntityType.Bullet;
    }

    public void Init(BFBulletCfgItem cfg)
    {
        m_cfg = cfg;
        if (m_cfg != null)
        {
            // Scale and collision radius both come from the config radius, so the visible size
            // matches the hit circle.
            m_trans.localScale = Vector3.one * m_cfg.radius;
            m_radius = cfg.radius;
        }
    }

    public override void InitStart()
    {
        base.InitStart();

        // Only bullets from teams other than the local king's go on the passive side of
        // SelfFish_OtherBullet. Destroy repeats the same team test, so it removes only what was
        // added.
        if (m_teamId != BFLogicMgr.instance.playCtrler.localPlayer.kingFish.teamId)
        {
            BFColliderMgr.instance.AddCol(BFColLayerType.SelfFish_OtherBullet, false, tagId, m_trans, radius, false);
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        //碰撞
        if (m_teamId != BFLogicMgr.instance.playCtrler.localPlayer.kingFish.teamId)
        {
            BFColliderMgr.instance.RemoveCol(BFColLayerType.SelfFish_OtherBullet, false, m_trans);
        }

        //播放爆炸特效
        if (m_cfg.blastParticle > 0)
        {
            GameObject particleObj = ParticleManager.instance.PlayParticle(m_cfg.blastParticle, m_trans.position, 2.0f);
            // A positive blastRange rescales the effect to the blast area.
            if (m_cfg.blastRange > 0)
            {
                UnityUtils.ScaleParticleInChildren(particleObj, m_cfg.blastRange, false);
            }
        }
    }
}
