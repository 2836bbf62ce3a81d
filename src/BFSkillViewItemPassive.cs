/*
 * Passive skill display: binds only the icon, grey icon, name and particle, and each frame fills
 * the grey icon with cdProgress while the skill is Playing, or clears it otherwise.
 */
using UnityEngine;

// 被动技能显示UI
public class BFSkillViewItemPassive : BFSkillViewItem
{
    protected GameObject m_particle;        // 特效

    /// <summary>
    /// Replaces base InitUI without calling it, so no button, fill sprite or separators are bound;
    /// OnUpdate is overridden for the same reason.
    /// </summary>
    protected override void InitUI()
    {
        m_slot = gameObject.GetComponent<PrefabSlot>();
        m_icon = m_slot.GetObj<UISprite>("icon");
        m_icon.gameObject.SetActive(true);
        m_icon.spriteName = m_skillData.info.spriteName;
        m_iconGrey = m_slot.GetObj<UISprite>("icon_grey");
        m_iconGrey.spriteName = m_skillData.info.spriteName;
        m_nameLbl = m_slot.GetObj<UILabel>("name");
        m_nameLbl.text = m_skillData.info.name;
        m_particle = m_slot.GetObj("particle") as GameObject;
        
        m_particle.SetActive(true);
        string desc = m_skillData.GetDesc();
        // Unlike the base class, tips are added even when the description is empty.
        LuaCall.CallFunc("LuaCommonUi.AddPressTips", gameObject, string.Empty, desc, kTipsAppearDelay);
    }

    protected override void OnUpdate()
    {
        if (m_skillData == null)
            return;

        if (m_btnPressed)
        {
            m_btnPressedTime += Time.deltaTime;
        }

        if (m_skillData.state == CSkill.CSkillState.Playing)
        {
            m_iconGrey.fillAmount = m_skillData.cdProgress;
        }
        else
        {
            m_iconGrey.fillAmount = 0;
        }
    }
}
