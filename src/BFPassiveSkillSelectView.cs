/*
 * Presents a choice of passive skills from unlock messages, one batch at a time, and sends the
 * player's pick to the data manager. Each Item wraps a button, icon and name label. A press
 * released before the tip delay counts as a click and is routed to OnClick. Show takes sync
 * messages: Unlocked queues a batch and tries to display it, while EquipSuccess or EquipFail with
 * the current tag ends the selection. Display is held back while an attribute-up animation runs or
 * a batch is on screen, and the shrink tween's completion (Hide) opens the next queued batch.
 * Update must run every frame so press timing advances.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
/// <summary>
/// 被动技能选择
/// </summary>
public class BFPassiveSkillSelectView
{
    public delegate void OnClickCallback(GameObject target, int skillId);
    public class Item 
	{
		private UIButtonEx	m_btn;
		private UISprite	m_icon;
		private UILabel		m_nameLbl;
		private int			m_skillId;
		private bool		m_isPressed;
		private float		m_pressedTime;
		/// <summary>
		/// Serves both as the click-versus-hold threshold and as the delay passed to the press-tip
		/// function. A release after 0.3 s counts as a click; after 0.6 s the tip has shown and no
		/// click fires.
		/// </summary>
		private const float kTipsAppearDelay = 0.5f;
        
		public Item(PrefabSlot slot, OnClickCallback clickCallback)
		{
			m_btn		= slot.GetObj<UIButtonEx>("btn");
			m_icon		= slot.GetObj<UISprite>("icon");
			m_nameLbl	= slot.GetObj<UILabel>("name");
            // m_pressedTime only grows through OnUpdate while the button is held, so the release
            // branch compares real hold time against the delay.
            m_btn.onBtnPress = (target, isPressed, pos) =>
                {
                    m_isPressed = isPressed;
                    if (isPressed)
                    {
                        m_pressedTime = 0f;
                    }
                    else if (m_pressedTime < kTipsAppearDelay)
                    {
                        // m_skillId is read at release, so it reflects the most recent SetSkill
                        // call.
                        clickCallback?.Invoke(target, m_skillId);
                    }
                };		
		}
		public void SetSkill(int skillId) 
		{
			m_skillId = skillId;
			CSkill.SkillInfo skillInfo = CSkill.CSkillMgr.instance.FindSkillById(skillId);
			m_icon.spriteName = skillInfo.spriteName;
			m_nameLbl.text = skillInfo.name;
			string desc = skillInfo.GetDesc(1);
		    // Registers a hold tip on the button with the skill description, shown after the same
		    // delay that suppresses the click.
		    LuaCall.CallFunc("LuaCommonUi.AddPressTips",
		                      m_btn.gameObject,
		                      string.Empty,
		                      desc, kTipsAppearDelay);			
		}

		public void OnUpdate()
		{
			if (m_isPressed)
			{
				m_pressedTime += Time.deltaTime;
			}
		}

		public void SetActive(bool active)
		{
			m_btn.gameObject.SetActive(active);
		}
	}

	private UIWidget	m_container;
	private Item[]		m_items;
	/// <summary>
	/// True while an attribute-up animation is playing; unlock batches wait until it clears.
	/// </summary>
	private bool		m_atrUpShow;
	/// <summary>
	/// True from the moment a batch appears until Hide runs after the close tween.
	/// </summary>
	private bool		m_inShow;
	private List<BFSyncData.UnlcokSkill> m_msgCache;
	/// <summary>
	/// Allows one selection request per displayed batch.
	/// </summary>
	private bool		m_enaSelect;
	/// <summary>
	/// Tag of the displayed batch; equip results with another tag are ignored.
	/// </summary>
	private int			m_selectTag;
    private int         m_selectSkillId;
	/// <summary>
	/// Counts successful equips only; compared with the configured unlock limit.
	/// </summary>
	private int			m_selectCnt;

    private GameObject  m_selectTarget;

	public BFPassiveSkillSelectView(UIWidget container, PrefabSlot[] slots) 
	{
		m_container		= container;
		m_container.alpha	= 0f;

		int skillItemCnt		= slots.Length;
		m_items					= new Item[skillItemCnt];
		m_msgCache				= new List<BFSyncData.UnlcokSkill>();
		for (int ii = 0; ii < skillItemCnt; ++ii)
        {
            m_items[ii] = new Item(slots[ii], OnClick);
		}
		// Must be paired with Destroy, which unregisters the same handler.
		EventDispatcher.instance.Regist("ON_ATR_UP_ANI", OnAtrUpAni);
	}

	private void OnClick(GameObject target, int skillId)
	{
		// Cleared on the first accepted click, so further clicks do nothing until the next batch
		// is shown.
		if (!m_enaSelect)
		{
			return;
		}
		m_enaSelect = false;
        m_selectSkillId = skillId;
        m_selectTarget = target;
		// The result comes back later through Show as EquipSuccess or EquipFail carrying this tag.
		BFDataMgr.instance.SelectPassiveSkill(m_selectTag, skillId);
	}

	private object OnAtrUpAni(params object[] param)
	{
		// True means the animation is starting and showing waits; false lets any queued batch
		// appear.
		bool wait = (bool)param[0];
		m_atrUpShow = wait;
		if (!m_atrUpShow)
		{
			ShowUnlockSkill();
		}
		return null;
	}

	public void Destroy()
	{
		EventDispatcher.instance.UnRegist("ON_ATR_UP_ANI", OnAtrUpAni);	
	}

	public void Update()
	{
		for (int ii = 0, cnt = m_items.Length; ii < cnt; ++ii)
		{
			Item item = m_items[ii];
			item.OnUpdate();
		}
	}

	public void Show(BFSyncData.UnlcokSkill skill)
	{
		if (skill == null)
		{
			return;
		}
        PassiveSkillState status = (PassiveSkillState)skill.status;
        if (status == PassiveSkillState.Unlocked)
        {
            // A new Unlocked message is queued only when the queue is empty, so one arriving while
            // another waits is not added.
            if (m_msgCache.Count == 0)
            {
                m_msgCache.Add(skill);
            }
            ShowUnlockSkill();
        }
        else if (status == PassiveSkillState.EquipSuccess)
        {
            if (m_selectTag == skill.tag)
            {
                SelectEnd(true, skill);
            }
        }
        else if (status == PassiveSkillState.EquipFail)
        {
            if (m_selectTag == skill.tag)
            {
                SelectEnd(false, skill);
            }
        }
	}

	private void ShowUnlockSkill()
	{
		// Returning here leaves the message queued; Hide or the end of the animation retries.
		if (m_inShow || m_atrUpShow)
		{
			return;
		}
		if (m_msgCache.Count == 0)
		{
			return;
		}
		// Once the configured number of skills has been equipped, pending offers are discarded.
		if (m_selectCnt >= BFParamCfg.UnlockPassiveSkillCnt)
		{
			m_msgCache.Clear();
			return;
		}

		BFSyncData.UnlcokSkill skillMsg = m_msgCache[0];
		m_msgCache.RemoveAt(0);

		m_selectTag	= skillMsg.tag;
		int selectCnt	= skillMsg.skillIds.Length;
		int itemCnt		= m_items.Length;
		// Ids beyond the item count are skipped. With 4 ids and 3 items, the first three are
		// shown; with 2 ids and 3 items, the third item is hidden below.
		for (int ii = 0; ii < selectCnt; ++ii)
        {
            if (ii < itemCnt)
            {
                Item item = m_items[ii];
                item.SetSkill(skillMsg.skillIds[ii]);
                item.SetActive(true);
            }
		}

		if (selectCnt < itemCnt)
		{
			for (int ii = selectCnt; ii < itemCnt; ++ii)
			{
				m_items[ii].SetActive(false);
			}
		}

		m_inShow				= true;
		m_enaSelect				= true;
		m_container.alpha		= 1f;
		// The scale is reset because SelectEnd tweens it to zero.
		m_container.transform.localScale = Vector3.one;
		NGUIUtil.WidgetAppear(m_container.gameObject, 0f);

		EventDispatcher.instance.DispatchEvent("ON_PASSIVE_SKILL_SELECT", true);
	}

	private void SelectEnd(bool success, BFSyncData.UnlcokSkill skill)
	{
        // Payload order (showing flag, success, skill ids, clicked button) is what
        // BFPassiveSkillView.OnSkillSelect reads.
        EventDispatcher.instance.DispatchEvent("ON_PASSIVE_SKILL_SELECT",
                                               false,
                                               success,
                                               skill.skillIds, 
                                               m_selectTarget);
		// Hide runs when the 0.2 s shrink completes, which clears m_inShow and shows the next
		// queued batch.
		HOTween.To(m_container.transform, 
                   0.2f, 
					new TweenParms().
							Prop("localScale", Vector3.zero).
							OnComplete(Hide));
		if (success)
		{
			m_selectCnt++;
		}
	}

	private void Hide()
	{
		m_container.alpha	= 0f;
		m_inShow				= false;
		ShowUnlockSkill();
	}

}
