/*
 * Invincibility buff that shows the base particle on the fish's hips and then resets that
 * particle's local scale to one.
 */
using CSkill;
using UnityEngine;

public class FishBuffInvincible : FishBuff
{
    public FishBuffInvincible(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
    }

    protected override void ShowParticle()
    {
        base.ShowParticle();
        Transform ptcTrans = this.m_particle.transform;
        ptcTrans.localScale = Vector3.one;
    }
}
