/*
 * Colors the latency slider's foreground from the state sent with ON_NET_LATENCY_STATE_CHANGE.
 * Good and Normal show green, Poor shows yellow, and VeryPoor and Lag show red; any other state
 * leaves the color as it was. Destroy must be called to unregister the handler.
 */
using UnityEngine;

/// <summary>
/// 网络延迟UI
/// </summary>
public class NetLatencyView 
{
    private UISlider m_slider;

    public NetLatencyView(UISlider signalSprite)
    {
        m_slider = signalSprite;
        EventDispatcher.instance.Regist("ON_NET_LATENCY_STATE_CHANGE", OnNetStateChange);
    }
    
    public void Destroy()
    {
        EventDispatcher.instance.UnRegist("ON_NET_LATENCY_STATE_CHANGE", OnNetStateChange);
    }

    private object OnNetStateChange(params object[] param)
    {
        // The event's first parameter carries the new latency state.
        NetLatencyState netState = (NetLatencyState)param[0];
        switch (netState)
        {
            case NetLatencyState.Good:
                m_slider.foregroundWidget.color = Color.green;
                break;
            case NetLatencyState.Normal:
                m_slider.foregroundWidget.color = Color.green;
                break;
            case NetLatencyState.Poor:
                m_slider.foregroundWidget.color = Color.yellow;
                break;
            case NetLatencyState.VeryPoor:
            case NetLatencyState.Lag:
                m_slider.foregroundWidget.color = Color.red;
                break;
        }

        return null;
    }
}
