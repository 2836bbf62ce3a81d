/*
 * Fades a pressable NGUI widget between two alpha levels. Pressing raises it to 0.8 over 0.2 s. A
 * countdown, started on release (3 s) or in Awake (5 s), fades it to 0.4 over 0.8 s. The
 * four-value state guards each transition, so a fade only starts from the opposite side. Update
 * both runs the countdown and advances the current tween by hand.
 */
using UnityEngine;
using static LitTween;

public class BFBtnAlphaTweener : MonoBehaviour
{

    public enum AlphaState
    {
        ToVisible = 0,
        Visible,
        ToTranslucent,
        Translucent,
    }

    private AlphaState m_state;
    private UIWidget m_widget;
    private Tween m_tw;
    private float m_timer;

    private const float kTimeToVisible = 0.2f;
    private const float kTimeToTranslucent = 0.8f;

    private const float kAlphaTranslucent = 0.4f;
    private const float kAlphaVisible = 0.8f;

    private void Awake()
    {
        m_widget = this.gameObject.GetComponent<UIWidget>();
        if (m_widget == null)
        {
            m_widget = this.gameObject.GetComponent<UISprite>();
        }

        m_state = AlphaState.Visible;
        // The component starts as Visible, so this first countdown can fade it; the first fade
        // comes 5 s after Awake.
        m_timer = 5.0f;
    }

    protected void OnPress(bool pressed)
    {
        if (pressed)
        {
            ToVisible();
        }
        else
        {
            m_timer = 3.0f;
        }
    }

    private void Update()
    {
        // Only a positive timer counts down, so a fade fires once per countdown and zero means
        // idle.
        if (m_timer > 0)
        {
            m_timer -= Time.deltaTime;
            if (m_timer <= 0)
            {
                ToTranslucent();
            }
        }

        if (m_tw != null)
        {
            m_tw.Update(Time.deltaTime);
        }
    }

    private void ToVisible()
    {
        if (m_state == AlphaState.ToTranslucent || m_state == AlphaState.Translucent)
        {
            // The tween starts from the widget's current alpha, so reversing a fade midway
            // continues without a jump; the new tween replaces any running one.
            m_tw = new TweenUIWidgetAlpha(m_widget, m_widget.alpha, kAlphaVisible, kTimeToVisible, Ease.Linner, () =>
            {
                m_state = AlphaState.Visible;
            });
            m_state = AlphaState.ToVisible;
        }
    }

    private void ToTranslucent()
    {
        if (m_state == AlphaState.Visible || m_state == AlphaState.ToVisible)
        {
            m_tw = new TweenUIWidgetAlpha(m_widget, m_widget.alpha, kAlphaTranslucent, kTimeToTranslucent, Ease.Linner, () =>
            {
                m_state = AlphaState.Translucent;
            });
            m_state = AlphaState.ToTranslucent;
        }
    }

}
