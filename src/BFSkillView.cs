/*
 * Builds a skill icon item for each skill of the local king. Each item is bound to the child
 * object skill_n (1-based) of the panel's slot, and the component type is chosen from the type of
 * the skill's first action. The base item is used when there are no actions or the type is not
 * listed.
 */
using System.Collections.Generic;
using UnityEngine;
using CSkill;
/// <summary>
/// 技能图标界面
/// </summary>
public class BFSkillView
{
    private GameObject m_skillPanel;
    private PrefabSlot m_prefabSlot;
    private List<BFSkillViewItem> m_skillItems;

    public BFSkillView(GameObject skillPanel)
    {
        m_skillPanel = skillPanel;
        m_prefabSlot = skillPanel.GetComponent<PrefabSlot>();
        InitUI();
    }

    private void InitUI()
    {
        List<SkillData> list = BFLogicMgr.instance.playCtrler.localPlayer.kingFish.skillOwner.GetSkillDataLs();
        m_skillItems = new List<BFSkillViewItem>();
        for (int ii = 0, cnt = list.Count; ii < cnt; ++ii)
        {
            SkillData data = list[ii];
			// The index follows list position, so a skill skipped for missing info leaves its slot
			// untouched.
			BFSkillViewItem item = CreateSkillViewItem(data, ii + 1);
            if (item != null)
            {
                m_skillItems.Add(item);
            }
        }
    }

    private BFSkillViewItem CreateSkillViewItem(SkillData skillData, int idx)
    {
        SkillInfo skillInfo = skillData.info;
        if (skillInfo == null)
        {
            return null;
        }
        GameObject obj = m_prefabSlot.GetObj(string.Format("skill_{0}", idx)) as GameObject;

        BFSkillViewItem viewItem = null;
        List<ActionInfo> list = skillInfo.acts;
        // Only the first action decides the item type; FarAtt and FarAttCycle share one component.
        if (list != null && list.Count > 0)
        {
            ActionInfo info = list[0];
            switch (info.type)
            {
                case ActionType.NorAtt:
                    viewItem = obj.AddComponent<BFSkillViewItemNorAtt>();
                    break;
                case ActionType.FarAtt:
                case ActionType.FarAttCycle:
                    viewItem = obj.AddComponent<BFSkillViewItemAtt>();
                    break;
                case ActionType.FarAttPoint:
					viewItem = obj.AddComponent<BFSkillViewItemFarAttPoint>();
					break;
                case ActionType.FarAttTrace:
                    viewItem = obj.AddComponent<BFSkillViewItemFarAttTrace>();
                    break;
            }
        }
        if (viewItem == null)
        {
            viewItem = obj.AddComponent<BFSkillViewItem>();
        }
        // Init runs on whichever item type was attached, including the base fallback.
        viewItem.Init(skillData);
        return viewItem;
    }

    public void Update()
    {

    }

    public void Destroy()
    {
    
    }
    
    public void SetActvie(bool active)
    {
        if (m_skillPanel != null)
        {
            m_skillPanel.SetActive(active);
        }
    }

    private void InitEvent()
    {
    }
}
