/*
 * Gene progress bar that eases toward value / valueMax. On reaching the maximum it first fills
 * completely and restarts the particle. It then either stays full while locked or restarts from
 * zero toward the ratio. UpdateLock and UpdateValueMax only store their values; they take effect
 * at the next fill or UpdateGene call.
 */
using UnityEngine;

public class BFFishGeneView : BFSliderView
{
    protected int m_value;
    protected int m_valueMax;
    protected bool m_reachMax;
    protected bool m_isLock;
    protected GameObject m_particle;

    public BFFishGeneView(UISlider slider, GameObject particle)
        : base(slider)
    {
        m_progressNow = m_progressTo = 0;
        m_particle = particle;
    }

    public void Init(int value, int valueMax)
    {
        m_value = value;
        m_valueMax = valueMax;
        // Draws the current progress without setting a new target from the stored value.
        UpdateProgressView();
    }

    public void UpdateGene(int gene)
    {
        m_value = gene;
        // Any value at or above the maximum, not only an exact match, runs the full-bar sequence.
        if (m_value >= m_valueMax)
        {
            m_reachMax = true;
            LerpProgress(1f);
        }
        else
        {
            LerpProgress(m_value * 1.0f / m_valueMax);
        }
    }

    public void UpdateLock(bool isLock)
    {
        m_isLock = isLock;
    }

    public void UpdateValueMax(int valueMax)
    {
        m_valueMax = valueMax;
    }

    protected override void LerpProgressValue()
    {
        if (m_reachMax)
        {
            if (m_progressNow < 1)
            {
                m_progressNow += Time.deltaTime * 2.0f;
            }
            if (m_progressNow >= 1)
            {
                m_reachMax = false;
                ShowParticle();

                if (m_isLock)
                {
                    // While locked, the bar stays at the end instead of restarting from zero.
                    m_lerp = false;
                } 
                else
                {
                    m_progressNow = 0;
                    LerpProgress(m_value * 1.0f / m_valueMax);
                }
            }
        }
        else
        {
            base.LerpProgressValue();
        }
    }

    protected void ShowParticle()
    {
        if (m_particle != null)
        {
            // Deactivating first makes the activation happen again even when the particle is
            // already active.
            m_particle.SetActive(false);
            m_particle.SetActive(true);
        }
    }
}
