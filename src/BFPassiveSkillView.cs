/*
 * Shows the passive skills gained through selection on the slots of a panel. It listens for
 * ON_PASSIVE_SKILL_SELECT; on a successful close it adds the first chosen skill id to the local
 * king's skill owner. A copy of the clicked button then flies from its on-screen spot to the next
 * free slot, and that slot is initialized when the flight ends. Slots fill in order; once every
 * slot is used, further skills are still added to the owner but not displayed. Construction reads
 * the local player's king fish, so it must exist by then.
 */
using System.Collections.Generic;
using UnityEngine;
using CSkill;
using Holoville.HOTween;
/// <summary>
/// 被动技能加载界面
/// </summary>
public class BFPassiveSkillView
{
    private GameObject m_parentPanel;
    private List<BFSkillViewItem> m_skillItems;
	/// <summary>
	/// -1 means no slot is used yet; it is incremented before indexing, so the first skill goes to
	/// slot 0.
	/// </summary>
	private int m_initIdx	= -1;

	private SkillOwner m_king;
	private List<SkillOwner> m_follows = new List<SkillOwner>();

    public BFPassiveSkillView(GameObject parent)
    {
        m_parentPanel = parent;
        m_skillItems = new List<BFSkillViewItem>();
		EventDispatcher.instance.Regist("ON_PASSIVE_SKILL_SELECT", OnSkillSelect);
		InitSkillOwner();
        InitUI();
    }

	private object OnSkillSelect(params object[] param)
	{
        // Only a close (showing false) with success and at least one id adds a skill; param[3] is
        // the clicked button.
        bool showing = (bool)param[0];
		if (!showing)
		{
            bool success = (bool)param[1];
			if (success)
			{
				int[] skillIds = (int[])param[2];
				if (skillIds != null && skillIds.Length > 0)
                {
                    GameObject obj = (GameObject)param[3];
                    AddSkill(skillIds[0], obj);
				}
			}
		}
        return null;
	}

    private void AddSkill(int skillId, GameObject obj)
    {
        // A null result means the owner rejected the skill, and nothing is animated.
        SkillData data = m_king.AddSkill(skillId, 1);
        if (data == null)
        {
            return;
        }
		// True once the last slot is filled. With 4 slots, Count - 2 is 2, so after the fourth
		// skill m_initIdx is 3 and this returns.
		if (m_initIdx > m_skillItems.Count - 2)
		{
			return;
		}
		m_initIdx++;
		BFSkillViewItem item = m_skillItems[m_initIdx];
		Transform tf		=  item.transform;
		Vector3 tgPos		=  tf.localPosition;
		Transform parentTf	=  m_parentPanel.transform;

		GameObject aniObj	= GameObject.Instantiate<GameObject>(obj);
		Transform aniTF		= aniObj.transform;
		aniTF.parent		= parentTf;
		// Converts the clicked button's world position into the panel's local space, so the copy
		// starts exactly where the button is.
		Vector3 localPos	= parentTf.InverseTransformPoint(obj.transform.position);
		aniTF.localPosition	= localPos;
		aniTF.localScale	= obj.transform.localScale;

		HOTween.To(aniTF,
					0.5f,
					new TweenParms().
							Prop("localPosition", tgPos).
							OnComplete(
					delegate()
					{
						// The slot shows the skill only after the copy arrives, then the copy is
						// removed.
						item.Init(data);
						GameObject.Destroy(aniObj);
					}));
    }

	private void InitSkillOwner()
	{		
		BFKingFish king		= BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
		m_king				= king.skillOwner;
        List<BFFollowGroup> groups		= king.groups;
		for (int ii = 0, cnt = groups.Count; ii < cnt; ++ii)
		{
			m_follows.Add((SkillOwner)(groups[ii].skillOwner));
		}
	}

    private void InitUI()
    {
        // Child order from this search decides the order in which slots are filled.
        PrefabSlot[] slots = m_parentPanel.GetComponentsInChildren<PrefabSlot>();
        for (int ii = 0, cnt = slots.Length; ii < cnt; ++ii)
        {
            PrefabSlot slot = slots[ii];
            BFSkillViewItemPassive item = slot.gameObject.AddComponent<BFSkillViewItemPassive>();
            m_skillItems.Add(item);
        }
    }
    
    public void SetActvie(bool active)
    {
        if (m_parentPanel != null)
        {
            m_parentPanel.SetActive(active);
        }
    }

    public void Destroy()
    {
		EventDispatcher.instance.UnRegist("ON_PASSIVE_SKILL_SELECT", OnSkillSelect);
    }

    public void Update()
    {
      
    }
}
