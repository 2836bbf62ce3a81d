/*
 * Experience bar whose fill is the experience gained within the current level, measured from that
 * level's expMax to the next level's. On a level-up the bar first fills to the end, then restarts
 * from zero and eases toward the ratio for the new level.
 */
using UnityEngine;

public class BFFishExpView : BFSliderView
{
    protected UILabel m_levelLabel;

    protected int m_expTotal;
    protected int m_curExpMax;
    protected int m_nextExpMax;

    protected bool m_levelUp;

    public BFFishExpView(UISlider slider, UILabel levelLabel)
        : base(slider)
    {
        m_levelLabel = levelLabel;
        m_levelLabel.text = "1";

        m_progressNow = m_progressTo = 0;
        UpdateProgressView();
        // Thresholds for level 1 are loaded after the empty bar is drawn, matching the label's
        // starting level of 1.
        UpdateExpMax(1);
    }

    public void UpdateLevel(int level)
    {
        m_levelLabel.text = level.ToString();
        m_levelUp = true;
        UpdateExpMax(level);
    }

    public void UpdateExp(int exp)
    {
        m_expTotal = exp;
        UpdateProgress();
    }

    protected override void LerpProgressValue()
    {
        if (m_levelUp)
        {
            if (m_progressNow < 1)
            {
                // Fills at 2 per second, so a bar at 0 reaches the end in half a second.
                m_progressNow += Time.deltaTime * 2.0f;
            }
            if (m_progressNow >= 1)
            {
                m_progressNow = 0;
                m_levelUp = false;
                UpdateProgress();
            }
        }
        else
        {
            base.LerpProgressValue();
        }
    }

    private void UpdateProgress()
    {
        // Ratio within the level, e.g. expMax 100 and 250 with 175 experience give 75 / 150 = 0.5.
        LerpProgress((m_expTotal - m_curExpMax) * 1.0f / (m_nextExpMax - m_curExpMax));
    }

    private void UpdateExpMax(int curLevel)
    {
        var item = BFCfgMgr.instance.avatarLevelCfg.GetCfg(curLevel);
        // A missing config entry keeps the previous threshold.
        if (item != null)
        {
            m_curExpMax = item.expMax;
        }

        item = BFCfgMgr.instance.avatarLevelCfg.GetCfg(curLevel + 1);
        if (item != null)
        {
            m_nextExpMax = item.expMax;
        }
    }
}
