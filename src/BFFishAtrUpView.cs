/*
 * Plays a short reveal for attribute increases: each queued change shows its attribute name and,
 * for one second, a value rerolled at random within the level's configured range. UpdateAtr
 * enqueues, ShowAni takes the oldest entry, Update drives the rerolls and OnAniEnd hides the panel
 * and starts the next entry. Shows pause while a passive skill is being selected. ON_ATR_UP_ANI is
 * raised with true when a show starts and with false when it ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BFFishAtrUpView
{
    public class AniItem
    {
        public int level;
        public int atrType;
        public int percent;
        public int percentMin;
        public int percentMax;

        public AniItem(int level, int type, int percent)
        {
            this.level = level;
            this.atrType = type;
            this.percent = percent;
        }
    }

    /// <summary>
    /// Number of rerolls over one showing.
    /// </summary>
    private const int kRandomCnt = 15;

    private List<AniItem> m_items;
    private UIWidget m_container;
    private UILabel m_typeLabel;
    private UILabel m_valueLabel;

    private AniItem m_curItem;
    private bool m_inShow;
    private float m_timer;
    private int m_curRandamCnt;

    /// <summary>
    /// Cleared while a passive skill selection is open; ShowAni does nothing until it is set again.
    /// </summary>
    private bool m_enaShow = true;

    public BFFishAtrUpView(UIWidget container, UILabel typeLabel, UILabel valueLabel)
    {
        m_container = container;
        m_container.alpha = 0f;
        m_typeLabel = typeLabel;
        m_valueLabel = valueLabel;

        m_items = new List<AniItem>();
        EventDispatcher.instance.Regist("ON_PASSIVE_SKILL_SELECT", OnSkillSelectEnd);
    }

    public void Destroy()
    {
        EventDispatcher.instance.UnRegist("ON_PASSIVE_SKILL_SELECT", OnSkillSelectEnd);
    }

    public void UpdateAtr(int level, int type, int percent)
    {
        AniItem item = new AniItem(level, type, percent);
        m_items.Add(item);
        if (!m_inShow)
        {
            ShowAni();
        }
    }

    public void Update()
    {
        if (m_inShow)
        {
            m_timer += Time.deltaTime;
            // k follows 150 * (2t - t*t), which rises quickly and then flattens, so rerolls slow
            // toward the end; the int cast applies before the division. At t = 0.5, k = 112.5,
            // giving index 11 of 15; at t = 1 it reaches 15.
            float k = (m_timer * 2.0f - m_timer * m_timer) * 10 * kRandomCnt;
            int newIndex = (int)k / 10;
            if (m_curRandamCnt != newIndex)
            {
                m_curRandamCnt = newIndex;
                RondomValueView();

                GameLogger.LogYellow("cur idx == " + newIndex);
            }

            if (m_timer >= 1.0f)
            {
                OnAniEnd();
            }
        }
    }

    private void ShowAni()
    {
        if (!m_enaShow)
        {
            return;
        }
        if (m_items.Count == 0)
        {
            return;
        }

        m_curItem = m_items[0];
        // The entry is removed before the config lookup, so an entry with no level config is
        // dropped without being shown.
        m_items.RemoveAt(0);

        var avatarItem = BFCfgMgr.instance.avatarLevelCfg.GetCfg(m_curItem.level);
        if (avatarItem == null)
        {
            return;
        }

        // Attribute types outside these three cases leave the range at 0..0, so the value shown is
        // 0.
        switch ((SyncAtrType)m_curItem.atrType)
        {
            case SyncAtrType.Hp:
            {
                m_curItem.percentMin = avatarItem.hpMin;
                m_curItem.percentMax = avatarItem.hpMax;
                break;
            }

            case SyncAtrType.Damage:
            {
                m_curItem.percentMin = avatarItem.atkMin;
                m_curItem.percentMax = avatarItem.atkMax;
                break;
            }

            case SyncAtrType.MoveSpeed:
            {
                m_curItem.percentMin = avatarItem.spdMin;
                m_curItem.percentMax = avatarItem.spdMax;
                break;
            }
        }

        m_container.alpha = 1f;
        m_timer = 0;
        m_curRandamCnt = 0;
        m_inShow = true;

        m_typeLabel.text = I18NS.instance.GetSeparateResString(20057, m_curItem.atrType, ';', ':');
        RondomValueView();

        NGUIUtil.WidgetAppear(m_container.gameObject, 0f);

        EventDispatcher.instance.DispatchEvent("ON_ATR_UP_ANI", true);
    }

    private void RondomValueView()
    {
        // The upper bound gets + 1 because the integer Random.Range excludes its maximum.
        m_valueLabel.text = string.Format(I18NS.instance.GetString(20058), UnityEngine.Random.Range(m_curItem.percentMin, m_curItem.percentMax + 1));
    }

    private void OnAniEnd()
    {
        m_inShow = false;
        m_container.alpha = 0f;

        EventDispatcher.instance.DispatchEvent("ON_ATR_UP_ANI", false);
        ShowAni();
    }

    /// <summary>
    /// param[0] is true while a selection is open; when the selection closes and nothing is
    /// showing, the queue resumes.
    /// </summary>
    private object OnSkillSelectEnd(params object[] param)
    {
        bool select = (bool)param[0];
        m_enaShow = !select;
        if (m_enaShow && !m_inShow)
        {
            ShowAni();
        }

        return null;
    }
}
