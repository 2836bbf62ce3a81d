/*
 * Base for animated progress displays. LerpProgress sets a target, and each Update moves
 * m_progressNow toward it at m_slerpSpd units per second until it lands exactly on the target.
 * SetProgress jumps there at once. Subclasses override UpdateProgressView to draw m_progressNow.
 */
using UnityEngine;

public class BFProgressView
{
    // 进度
    protected float m_progressTo;
    protected float m_progressNow;
    // 是否插值
    protected bool m_lerp;
    // 插值速度
    protected float m_slerpSpd;
    protected const float kLerpSpd = 2f;

    public BFProgressView()
    {
    }
    public virtual void Update()
    {
        LerpProgressView();
    }
    public virtual void LerpProgress(float progress)
    {
        // An unchanged target neither restarts the motion nor recomputes its speed.
        if (m_progressTo != progress)
        {
            m_progressTo = progress;
            m_lerp = true;
            SetLerpSpd();
        }
    }
    public virtual void SetProgress(float progress)
    {
        m_progressTo = m_progressNow = progress;
        UpdateProgressView();
    }
    
    protected virtual void LerpProgressView()
    {
        if (m_lerp)
        {
            LerpProgressValue();
            UpdateProgressView();
        }
    }
    protected virtual void LerpProgressValue()
    {
        // Each branch clamps to the target on overshoot and stops lerping, so the value never
        // passes the target.
        if (m_progressNow > m_progressTo)
        {
            m_progressNow -= Time.deltaTime * m_slerpSpd;
            if (m_progressNow <= m_progressTo)
            {
                m_progressNow = m_progressTo;
                m_lerp = false;
            }
        }
        else
        {
            m_progressNow += Time.deltaTime * m_slerpSpd;
            if (m_progressNow >= m_progressTo)
            {
                m_progressNow = m_progressTo;
                m_lerp = false;
            }
        }
    }
    protected virtual void UpdateProgressView()
    {
    }
    protected void SetLerpSpd()
    {
        float distance = Mathf.Abs(m_progressTo - m_progressNow);
        // Speed equals the distance per second, but is at least 2. A gap of 0.3 gives speed 2 and
        // takes 0.15 s; a gap of 5 gives speed 5 and takes 1 s.
        m_slerpSpd = Mathf.Max(distance, kLerpSpd);
    }
}
