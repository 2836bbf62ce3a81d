/*
 * While active, adds to the fill count of the player's own fish's FarAttExclusive skills, and
 * takes the same amount back on stop.
 */
using System.Collections.Generic;
using CSkill;
using UnityEngine;

public class FishBuffSkillFillNum : FishBuff
{
    protected List<SkillData> m_skills;
    public FishBuffSkillFillNum(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
    }

    public override void OnStart()
    {
        BFFish fish = this.m_itf as BFFish;
        if (fish == null || fish.isDestroyed || !fish.isPlayerSelf)
        {
            return;
        }
        FishSkillOwner so = fish.skillOwner;
        this.m_skills = so.GetSkillDataLs(SkillType2.FarAttExclusive);
        // Without such skills, base.OnStart is skipped.
        if (this.m_skills == null)
        {
            return;
        }
        base.OnStart();
        OnBuffEffect(true);
    }

    public override void OnStop()
    {
        base.OnStop();
        if (this.m_skills == null)
        {
            return;
        }
        OnBuffEffect(false);
    }

    private void OnBuffEffect(bool active)
    {
        int factor = active ? 1 : -1;
        // The int cast cuts off any fraction of atrValue before the sign is applied, so start and
        // stop add and remove the same whole amount.
        int value = (int)m_buffCfg.atrValue * factor;
        for (int i = 0; i < this.m_skills.Count; i++)
        {
            SkillData skillData = this.m_skills[i];
            skillData.AddFillNum(value);
        }
    }
}
