/*
 * Wraps an NGUI UIToggle, moves its knob to match the value, and forwards changes to
 * onToggleValue. The first delivery after InitToggleData carries isFirst true.
 */
using UnityEngine;

/// <summary>
/// Option Toggle 控制组件
/// </summary>
public class OptionSettingToggle : MonoBehaviour {

    private GameObject m_gameObject;
    [SerializeField]
    private UIToggle m_btnToggle;
    [SerializeField]
    private Transform m_btnToggleTran;
    [SerializeField]
    private UILabel m_titleLabel;
    
    /// <summary>
    /// Toggle 值改变回调 isFirst = true
    /// </summary>
    public System.Action<bool, bool> onToggleValue;

    private bool m_isFirst = false; //初始化调用标记
    
    void Awake()
    {
        m_gameObject = gameObject;

        EventDelegate.Set(m_btnToggle.onChange, delegate
        {
            bool Toggle = UIToggle.current.value;
            OnValueChange(Toggle);            
        });
    }


    public void InitToggleData(bool value)
    {
        m_isFirst = true;
        m_btnToggle.value = value;
        OnValueChange(value);
    }

    private void OnValueChange(bool value)
    {
        // The knob's local x is -115 when on and -225 when off. It moves on every change, even
        // with no handler set.
        Vector3 pos = value == true ? new Vector3(-115, 0, 0) : new Vector3(-225, 0, 0);
        m_btnToggleTran.localPosition = pos;
        if (onToggleValue != null)
        {
            onToggleValue(value, m_isFirst);
            // As with the slider, the flag stays true until a handler is actually present to
            // receive it.
            m_isFirst = false;
        }
    }
}
