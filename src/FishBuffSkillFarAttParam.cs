/*
 * Changes the bullet speed or bullet travel range of the player's own fish's ranged attacks.
 * OnStart collects the FarAtt action data of its FarAttExclusive skills, and the buff effect is
 * applied to that list. OnStop reverses the effect and clears the list, so a later start collects
 * the data afresh.
 */
using System.Collections.Generic;
using CSkill;
using UnityEngine;

public class FishBuffSkillFarAttParam : FishBuff
{
    protected List<SkillActFarAttNormal.ActFarAttData> m_datas;
    public FishBuffSkillFarAttParam(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
        this.m_datas = new List<SkillActFarAttNormal.ActFarAttData>();
    }

    public override void OnStart()
    {
        BFFish fish = this.m_itf as BFFish;
        if (fish == null || fish.isDestroyed || !fish.isPlayerSelf)
        {
            return;
        }
        FishSkillOwner so = fish.skillOwner;
        List<SkillData> skillLs = so.GetSkillDataLs(SkillType2.FarAttExclusive);
        if (skillLs == null)
        {
            return;
        }
        for (int i = 0, count = skillLs.Count; i < count; i++)
        {
            SkillData skillData = skillLs[i];
            SkillActFarAttNormal.ActFarAttData actData = skillData.GetAction(ActionType.FarAtt) as SkillActFarAttNormal.ActFarAttData;
            if (actData != null)
            {
                this.m_datas.Add(actData);
            }
        }
        // With no matching action data, base.OnStart is skipped and nothing changes.
        if (m_datas.Count == 0)
        {
            return;
        }
        base.OnStart();
        OnBuffEffect(true);
    }

    public override void OnStop()
    {
        base.OnStop();
        if (m_datas.Count == 0)
        {
            return;
        }
        OnBuffEffect(false);
        this.m_datas.Clear();
    }

    private void OnBuffEffect(bool active)
    {
        int factor = active ? 1 : -1;
        // BulletSpeed buffs use index 0; BulletMoveRange, the other type the factory sends here,
        // uses index 1.
        int valueIdx = (m_buffCfg.type == BuffType.BulletSpeed) ? 0 : 1;
        for (int i = 0, count = this.m_datas.Count; i < count; i++)
        {
            SkillActFarAttNormal.ActFarAttData skillData = this.m_datas[i];
            if (this.m_buffCfg.valueType == 2)
            {
                skillData.AddParam(valueIdx, this.m_buffCfg.atrValue * factor);
            }
            else
            {
                // Percent values are stored as fractions: an atrValue of 15 becomes 0.15, and the
                // same amount is removed on stop.
                skillData.AddParamPercent(valueIdx, this.m_buffCfg.atrValue * 0.01f * factor);
            }
        }
    }
}
