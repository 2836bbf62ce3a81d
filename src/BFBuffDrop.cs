/*
 * Handles a pickup drop that starts blinking once 70% of its configured life has passed, and
 * blinks faster with each cycle. Init runs once after construction: it scales the object and
 * either starts blinking now or schedules StartTwinkle through DelayCallMgr. Update then advances
 * a timer and calls Twinkle, which flips visibility.
 */
using UnityEngine;

public class BFBuffDrop : BFEdible
{
    protected BFBuffDropCfgItem m_cfg;

    protected bool m_startTwinkle = false;
    protected float m_timer = 0f;
    protected float m_timerSpeed = 0f;
    protected float m_twinklePeriod = 0f;

    public BFBuffDrop(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.BuffDrop;
    }

    public void Init(BFBuffDropCfgItem cfg)
    {
        this.m_cfg = cfg;

        m_trans.localScale *= cfg.prefabScale;

        if (m_cfg.existTime > 0)
        {
            //开始闪烁
            m_twinklePeriod = 0.5f;
            // Starting the timer at the period makes the first toggle happen on the first Update
            // after blinking starts.
            m_timer = m_twinklePeriod;
            m_timerSpeed = 1;
            // With existTime 10 and m_existTime 2, showTime is 7 and StartTwinkle runs 5 seconds
            // later; at m_existTime 7 or more it runs now.
            float showTime = m_cfg.existTime * 0.7f;
            if (showTime > m_existTime)
            {
                DelayCallMgr.Call(StartTwinkle, showTime - m_existTime);
            }
            else
            {
                StartTwinkle();
            }
        }
    }

    public override void InitStart()
    {
        base.InitStart();
    }

    public override void Update()
    {
        base.Update();

        if (m_startTwinkle)
        {
            m_timer += Time.deltaTime * m_timerSpeed;
            if (m_timer >= m_twinklePeriod)
            {
                m_timer = 0f;
                Twinkle();
            }
        }
    }

    protected void StartTwinkle()
    {
        // The delayed call can fire after the drop is destroyed; this check keeps a destroyed drop
        // from blinking.
        if (!isDestroyed)
        {
            m_startTwinkle = true;
        }
    }

    protected void Twinkle()
    {
        if (m_objActiveState)
        {
            SetGameObjectAcitve(false);
        }
        else
        {
            SetGameObjectAcitve(true);
        }

        // Speed rises only after a toggle that leaves the object active, so at speed 2 the next
        // toggle comes after 0.25 seconds.
        if (m_objActiveState)
        {
            ++m_timerSpeed;
        }
    }
}
