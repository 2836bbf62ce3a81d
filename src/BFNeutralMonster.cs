/*
 * A fish-type entity set up from a BFNeutralMonsterItemCfg. Init applies scale, hp, radius and
 * attack animation time, and InitSkills adds every active and passive skill at level 1. The entity
 * joins the touch controller on InitStart and leaves it on Destroy. Die stops movement and
 * destroys the entity 0.2 s later. Being attacked shows the hp slider and plays the hurt
 * animation.
 */
using UnityEngine;

public class BFNeutralMonster : BFFish
{
    private BFNeutralMonsterItemCfg m_cfg;

    public BFNeutralMonster(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.NeutralMonster;
    }

    public void Init(BFNeutralMonsterItemCfg cfg)
    {
        m_cfg = cfg;
        // A null cfg leaves the stats unchanged, but the collider flag is still set below.
        if (m_cfg != null)
        {
            m_trans.localScale = Vector3.one * m_cfg.prefabScale;
            m_hp = cfg.hp;
            m_radius = cfg.radius;
            m_attAniTime = cfg.attAniMaxTime;
            m_hp = m_hpMax = cfg.hp;
        }

        m_hasCollider = true;
    }

    public override void InitStart()
    {
        base.InitStart();
        BFLogicMgr.instance.touchCtrler.AddEntity(this);
    }

    protected override void InitSkills()
    {
        // m_cfg is read without a check, so Init must have been given a non-null cfg first.
        int[] skillIds = m_cfg.activeSkills;
        for (int i = 0, count = skillIds.Length; i < count; i++)
        {
            m_skillOwner.AddSkill(skillIds[i], 1);
        }
        skillIds = m_cfg.passiveSkills;
        for (int i = 0, count = skillIds.Length; i < count; i++)
        {
            m_skillOwner.AddSkill(skillIds[i], 1);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        BFLogicMgr.instance.touchCtrler.RemoveEntity(this);
    }

    public override void Die()
    {
        // The guard keeps repeated Die calls from scheduling a second destruction.
        if (m_isDead)
        {
            return;
        }
        base.Die();
        moveCtrler.Active(false);
        DelayCallMgr.Call(() =>
        {
            BFLogicMgr.instance.world.DestroyEntiry(this);
        }, 0.2f);
    }

    protected override void AddToCollisionDetect()
    {
        base.AddToCollisionDetect();
        // Besides the base layers, the monster is added on SelfSearchCircle_OtherFish with its
        // radius. RemoveFromCollisionDetect removes that same layer.
        BFColliderMgr.instance.AddCol(BFColLayerType.SelfSearchCircle_OtherFish, false, tagId, m_trans, (BFFloat)m_radius, false);
    }

    protected override void RemoveFromCollisionDetect()
    {
        base.RemoveFromCollisionDetect();
        BFColliderMgr.instance.RemoveCol(BFColLayerType.SelfSearchCircle_OtherFish, false, m_trans);
    }

    public override void BeAttacked(int attackerTag)
    {
        base.BeAttacked(attackerTag);
        m_uiCtrler.ShowHpSlider();
        PlayHurtAni();
    }
}
