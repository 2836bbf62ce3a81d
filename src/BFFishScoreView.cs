/*
 * Score bar for a fish whose score can run past one full bar. Below one full round it wraps: a
 * lower new score pushes the target past 1, and the bar plays an effect at the wrap and then shows
 * the remainder. In KeepScore state the whole number of rounds appears as an xN label. Two stacked
 * sliders cycle through the color table: the back one is full in the previous round's color and
 * the front one fills in the next. Once created, the effect is kept at the fish's hips every
 * frame.
 */
using UnityEngine;

public class BFFishScoreView : BFSliderView
{
    protected static Color32[] m_colors = new Color32[] 
    {
        UnityUtils.ParseColorRGBA(0x57D347FF), UnityUtils.ParseColorRGBA(0x12A100FF), UnityUtils.ParseColorRGBA(0x2BFF52FF),
        UnityUtils.ParseColorRGBA(0xF8E84BFF), UnityUtils.ParseColorRGBA(0xD4AF00FF), UnityUtils.ParseColorRGBA(0xFFFE92FF),
    };

    protected enum SliderState
    {
        OutFish = 0,
        KeepScore = 1,
    }

    protected int m_valueMax;
    protected IBFFish m_itf;
    protected Transform m_fishHips;
    protected Transform m_eff;
    protected Vector3 m_effOffsetPos;
    /// <summary>
    /// Set from BF_FOLLOW_FISH_LIMIT when the follower count equals its limit; the handler is
    /// registered only for the local player.
    /// </summary>
    protected bool m_fishLimit;

    protected SliderState m_sliderState;
    /// <summary>
    /// Front slider drawn over the base slider; in KeepScore it shows the fraction of the current
    /// round.
    /// </summary>
    protected UISlider m_sliderFg;

    protected UILabel m_numLbl;
    protected int m_curNum;

    public BFFishScoreView(IBFFish itf, Vector3 offsetPos, UISlider slider, UISlider sliderFg, UILabel numLbl, int valueInit, int valueMax)
        : base(slider)
    {
        m_itf = itf;
        m_sliderFg = sliderFg;
        m_numLbl = numLbl;
        m_fishHips = itf.hips.transform;
        m_effOffsetPos = offsetPos;
        m_valueMax = valueMax;

        var s = slider;
        // Both sliders start at the same ratio, e.g. 30 of 100 gives 0.3.
        float v = valueInit * 1f / valueMax;
        m_sliderFg.value = v;
        s.value = v;

        m_sliderState = SliderState.OutFish;

        if (m_itf.isPlayerSelf)
        {
            EventDispatcher.instance.Regist("BF_FOLLOW_FISH_LIMIT", OnFishNumChange);
        }

        InitColor();
    }

    private void InitColor()
    {
        slider.foregroundWidget.color = m_colors[0];
        m_sliderFg.foregroundWidget.color = m_colors[1];
    }

    public override void Update()
    {
        base.Update();
        if (m_eff != null)
        {
            m_eff.position = m_fishHips.position + m_effOffsetPos;
            m_eff.eulerAngles = Vector3.zero;
        }
    }

    public void UpdateScore(int value)
    {
        if (m_fishLimit)
        {
            // While at the follower limit, every score update also sends FollowFishLimit to the
            // fish's AI.
            m_itf.SendAIEvent(BFEntityEventType.FollowFishLimit);
        }
        float progress = value * 1.0f / m_valueMax;
        if (m_progressTo != progress)
        {
            m_progressTo = progress;
            m_lerp = true;
            SetLerpSpd();

            if (progress < 1) //不够一轮
            {
                if (m_progressNow <= 1)
                {
                    m_sliderState = SliderState.OutFish;
                    
                    // Going backwards within one round is shown as wrapping forward: a current 0.8
                    // and a new ratio of 0.2 give a target of 1.2.
                    if (m_progressNow > progress)
                    {
                        m_progressTo += 1;
                    }
                }
            }
            else
            {
                m_sliderState = SliderState.KeepScore;
            }
        }
    }

    protected override void LerpProgressView()
    {
        if (m_lerp)
        {
            base.LerpProgressValue();
            if (m_sliderState == SliderState.OutFish)
            {
                LerpWhenOutFish(m_progressNow);
                // Once the ease has stopped above 1, one round is subtracted, so 1.2 becomes 0.2
                // and the next update starts from there.
                if (!m_lerp && m_progressNow >= 1)
                {
                    m_progressNow -= 1;
                }
            }
            else
            {
                LerpWhenSortScore(m_progressNow);
            }
        }
    }

    private void LerpWhenOutFish(float value)
    {
        // Crossing 1 triggers the effect, and the slider shows the remainder, e.g. 1.2 is drawn as
        // 0.2.
        if (value >= 1f)
        {
            PlayEff();
            if (value >= 1)
            {
                value -= 1;
            }
        }
        slider.value = value;

        UpdateNumHasSort(0);
    }

    private void LerpWhenSortScore(float value)
    {
        if (value <= 1f)
        {
            slider.value = value;
            m_sliderFg.value = 0;

            UpdateNumHasSort(0);
        }
        else
        {
            // With 6 colors and a value of 2.3: num is 2 and idx is 2. The back slider is full in
            // m_colors[1] and the front slider is at 0.3 in m_colors[2], with the label x2. Adding
            // length before the modulo wraps idx 0 to the last color.
            int num = (int)(value);
            UpdateNumHasSort(num);

            int length = m_colors.Length;
            int idx = num % length;
            Color thisFgColor = m_colors[(idx - 1 + length) % length];
            slider.foregroundWidget.color = thisFgColor;
            slider.value = 1;

            Color nextFgColor = m_colors[idx];
            m_sliderFg.foregroundWidget.color = nextFgColor;
            m_sliderFg.value = value - num;
        }
    }

    private void UpdateNumHasSort(int num)
    {
        // Only a change touches the label; zero or less hides it through alpha.
        if (m_curNum != num)
        {
            m_curNum = num;
            if (num > 0)
            {
                m_numLbl.alpha = 1;
                m_numLbl.text = string.Format("x{0}", num);
            }
            else
            {
                m_numLbl.alpha = 0;
            }
        }
    }

    private void PlayEff()
    {
        // The effect is created once and then reused; Update moves it along with the fish.
        if (m_eff == null)
        {
            var eff = ParticleManager.instance.PlayParticle(35025, Vector3.zero, Vector3.one, Vector3.zero, 5f);
            if (eff != null)
            {
                m_eff = eff.transform;
            }
        }
    }

    public void Destroy()
    {
        // Mirrors the constructor's condition, so the handler is removed only where it was added.
        if (m_itf.isPlayerSelf)
        {
            EventDispatcher.instance.UnRegist("BF_FOLLOW_FISH_LIMIT", OnFishNumChange);
        }
    }

    public Vector2 GetUIPos(bool left)
    {
        if (left)
        {
            // Half the scaled foreground width from the slider center gives the left or right edge
            // in world space.
            return slider.transform.position - new Vector3(slider.transform.lossyScale.x * slider.foregroundWidget.width * 0.5f, 0, 0);
        }
        else
        {
            return slider.transform.position + new Vector3(slider.transform.lossyScale.x * slider.foregroundWidget.width * 0.5f, 0, 0);
        }
    }

    private object OnFishNumChange(params object[] param)
    {
        int num = (int)param[0];
        int limit = (int)param[1];
        m_fishLimit = (num == limit);
        return null;
    }
}
