/*
 * Far-point attack button: a touched fish within the action's attackRange of the king is attacked
 * as in the base class. A touch farther away only shows a fly tip, and a new tip is made only
 * while none is held.
 */
using UnityEngine;

// 远程指定点技能 Far Attack Point
public class BFSkillViewItemFarAttPoint : BFSkillViewItemAtt
{
    protected CSkill.SkillActFarAttPoint m_info;
    protected CSkill.SkillActFarAttPoint.ActFarAttPointData m_data;

    protected GameObject m_flyTips;

    //----------------------------------------------
    // public member
    //----------------------------------------------
    protected override void InitUI()
    {
        base.InitUI();
        // The action data comes from the skill, and the action definition comes from that data.
        m_data = m_skillData.GetAction(CSkill.ActionType.FarAttPoint) as CSkill.SkillActFarAttPoint.ActFarAttPointData;
        m_info = m_data.info as CSkill.SkillActFarAttPoint;
    }

    protected override object OnTouchFish(params object[] param)
    {
        if (!IfProcessTouch(param))
            return null;

        BFFish fish = param[0] as BFFish;
        Vector3 worldPos = (Vector3)param[1];

        // 远程攻击距离判断
        Vector3 dir = worldPos - m_king.moveNow.pos;
        float disAttack = m_data.attackRange;
        // Squared distances are compared. Example: range 8 and a touch 10 away gives 100 > 64, so
        // the tip appears.
        if (dir.sqrMagnitude > disAttack * disAttack)
        {
            // The reference tests null again once Unity destroys the tip, which allows another.
            if (m_flyTips == null)
            {
                m_flyTips = CommonUi.CreateFlyTips(I18NS.GetStr(20061));
            }
        }
        else
        {
            KingAutoAttack(worldPos, fish);
            ShowSelectView(worldPos, fish, false);
        }
        
        return null;
    }
    
}
