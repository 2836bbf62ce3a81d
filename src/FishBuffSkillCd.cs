/*
 * While active, changes the cooldown of every skill of the player's own fish, and reverses the
 * same change on stop.
 */
using System.Collections.Generic;
using CSkill;
using UnityEngine;

public class FishBuffSkillCd : FishBuff
{
    protected List<SkillData> m_skills;
    protected float m_addCd;
    public FishBuffSkillCd(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
    }

    public override void OnStart()
    {
        BFFish fish = this.m_itf as BFFish;
        // For any other fish, the buff skips base.OnStart and changes no skill.
        if (fish == null || fish.isDestroyed || !fish.isPlayerSelf)
        {
            return;
        }
        base.OnStart();
        FishSkillOwner so = fish.skillOwner;
        this.m_skills = so.GetSkillDataLs();
        if (this.m_skills == null)
        {
            return;
        }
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
        // Stop uses a factor of -1 on the same stored list, undoing exactly what start added.
        int factor = active ? 1 : -1;
        for (int i = 0; i < this.m_skills.Count; i++)
        {
            SkillData skillData = this.m_skills[i];
            // A valueType of 2 adds atrValue as a flat amount; otherwise it is a percent, so 20
            // becomes 0.2.
            if (m_buffCfg.valueType == 2)
            {
                skillData.AddCD(m_buffCfg.atrValue * factor);
            }
            else
            {
                skillData.AddCdPercent(m_buffCfg.atrValue * 0.01f * factor);
            }
        }
    }
}
