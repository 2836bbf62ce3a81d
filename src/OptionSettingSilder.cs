/*
 * Wraps an NGUI UISlider and forwards its value changes to onSilderValue. The first change
 * delivered after InitSilderValue carries isFirst true, so the handler can tell initialization
 * from user input.
 */
using UnityEngine;

/// <summary>
/// Option 设置刻度组件
/// </summary>
public class OptionSettingSilder : MonoBehaviour {

    private GameObject m_gameObject;
    [SerializeField]
    private UISlider m_btnUISlider;
    [SerializeField]
    private UILabel m_titleLabel;

    /// <summary>
    /// 滚动条初始化 isFirst = true
    /// </summary>
    public System.Action<float, bool> onSilderValue;

    private bool m_isFirst = false; //初始化调用标记

    void Awake()
    {
        m_gameObject = gameObject;

        // EventDelegate.Set replaces any existing onChange handlers rather than adding to them.
        EventDelegate.Set(m_btnUISlider.onChange, delegate
        {
            float value = UIProgressBar.current.value;
            OnValueChange(value);
        });
    }


    public void InitSilderValue(float value)
    {
        m_isFirst = true;
        m_btnUISlider.value = value;
        OnValueChange(value);
    }

    private void OnValueChange(float value)
    {
        if (onSilderValue != null)
        {
            onSilderValue(value, m_isFirst);
            // Cleared only after a handler actually runs. If onSilderValue is unset during
            // InitSilderValue, the flag stays true until the next delivered change.
            m_isFirst = false;
        }
    }


}
