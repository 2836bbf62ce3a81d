/*
 * Base for buffs applied to fish, and the factory that builds them. Create looks up the buff
 * config and picks a subclass by buff type. Each buff gets the fish interface from its
 * FishBuffCtrler, and ShowParticle attaches the configured particle to the fish's hips.
 */
using CSkill;
using UnityEngine;

public class FishBuff : Buff
{
    protected IBFFish m_itf;

    public FishBuff(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
        FishBuffCtrler myBuffCtrler = ctrler as FishBuffCtrler;
        if (myBuffCtrler != null)
        {
            this.m_itf = myBuffCtrler.fishItf;
        }
    }

    public static FishBuff Create(BuffCtrler ctrler, int buffId, int tag)
    {
        BFBuffCfg.Item buffCfg = BFCfgMgr.instance.buffCfg.GetCfg(buffId);
        if (buffCfg == null)
        {
            // An unknown buff id gives null.
            return null;
        }
        switch (buffCfg.type)
        {
            case BuffType.Invincible:
                return new FishBuffInvincible(ctrler, buffCfg, tag);
            case BuffType.Hide:
                return new FishBuffHide(ctrler, buffCfg, tag);
            case BuffType.SkillFillNum:
                return new FishBuffSkillFillNum(ctrler, buffCfg, tag);
            case BuffType.SkillCd:
                return new FishBuffSkillCd(ctrler, buffCfg, tag);
            case BuffType.BulletMoveRange:
            case BuffType.BulletSpeed:
                return new FishBuffSkillFarAttParam(ctrler, buffCfg, tag);

            case BuffType.MoveSpeed:
                // Only a positive movement speed change gets the speed-up subclass; slowdowns and
                // all other types fall through to a plain FishBuff.
                if (buffCfg.atrValue > 0)
                {
                    return new FishBuffSpeedUp(ctrler, buffCfg, tag);
                }
                break;
        }
        return new FishBuff(ctrler, buffCfg, tag);
    }

    protected override void ShowParticle()
    {
        if (this.m_buffCfg.particleId > 0 && this.m_itf != null)
        {
            Transform hips = this.m_itf.hips;
            this.m_particle = ParticleManager.instance.PlayParticle(this.m_buffCfg.particleId);
            Transform ptcTrans = this.m_particle.transform;
            ptcTrans.SetParent(hips, true);
            ptcTrans.localPosition = Vector3.zero;
            ptcTrans.localEulerAngles = Vector3.zero;
            int layer = this.m_buffCfg.particleLayer;
            // A particleLayer of -2 copies the hips layer, 0 or above sets that layer, and other
            // negative values keep the particle's own layers.
            if (layer == -2)
            {
                UnityUtils.changeAllDescendant(ptcTrans, hips.gameObject.layer);
            }
            else if (layer >= 0)
            {
                UnityUtils.changeAllDescendant(ptcTrans, layer);
            }
        }
    }

    protected void UpdateEffDirect(GameObject eff)
    {
        if (eff == null)
        {
            return;
        }
        float angleY = (this.m_itf.trans.eulerAngles.y + 360) % 360;
        // isLeft holds for angles under 90 or above 270. For example, 30 gives |30-180| = 150, so
        // the effect's x scale turns negative, while 200 gives 20 and keeps it positive.
        bool isLeft = Mathf.Abs(angleY - 180) > 90;
        Transform ptcTrans = eff.transform;
        Vector3 effScale = ptcTrans.localScale;
        effScale.x = Mathf.Abs(effScale.x) * (isLeft ? -1 : 1);
        ptcTrans.localScale = effScale;
    }
}
