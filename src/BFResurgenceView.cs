/*
 * Shows a revive countdown built once by Show, starting from the map's revive time. A one-second
 * timer event decrements it. For the local player the panel has a revive button, and reaching zero
 * sends the rebirth request automatically; for others the panel just closes. Destroy runs its
 * teardown only once.
 */
using UnityEngine;

/// <summary>
/// 复活时间
/// </summary>
public class BFResurgenceView
{
    private GameObject m_parentPanel;

    private GameObject m_resurgence;
    private UISprite m_counterNum;

    private int m_second;
    private bool m_destroyed = false;
    private bool m_isPlayerSelf = false;

    public bool destroyed => m_destroyed;

    /// <summary>
    /// Read only inside Show, so it must be set before Show builds the panel.
    /// </summary>
    public bool isPlayerSelf { get => m_isPlayerSelf; set => m_isPlayerSelf = value; }

    public BFResurgenceView(GameObject parent)
    {
        m_parentPanel = parent as GameObject;
    }

    public void Show()
    {
        if (null == m_resurgence)
        {
            m_resurgence = NGUIUtil.InstantiateUI(PrefabId.BfResurgenceTime, m_parentPanel, Vector3.zero, Vector3.zero, Vector3.one);

            PrefabSlot slot = m_resurgence.GetComponent<PrefabSlot>();
            GameObject obj = slot.GetObj("button") as GameObject;
            if (m_isPlayerSelf)
            {
                UnityUtils.SetBtnBhv(slot, "button", Resurgence);
            }
            else
            {
                obj.SetActive(false);
            }

            // Starting seconds come from the current map config.
            m_second = BFLogicMgr.instance.mapCtrler.mapCfg.reviveTime;
            m_counterNum = slot.GetObj<UISprite>("num");
            UpdateCounterView();
            BFTimer.instance.AddEvent(UpdateTime, 1f);

            Animation ani = m_resurgence.GetComponent<Animation>();
            // Makes the default clip loop for as long as the panel exists.
            ani[ani.clip.name].wrapMode = WrapMode.Loop;
        }
    }


    private void Resurgence(GameObject tagrget)
    {
        BFDataMgr.instance.RebornRequest();
        Destroy();
    }

    private void OnTimeEnd()
    {
        if (m_isPlayerSelf)
        {
            Resurgence(null);
        }
        else
        {
            Destroy();
        }
    }

    private void UpdateTime()
    {
        --m_second;
        UpdateCounterView();
        // The countdown ends exactly at zero; with a revive time of 5, that is after the fifth
        // tick.
        if (m_second == 0)
        {
            OnTimeEnd();
        }
    }
    private void UpdateCounterView() 
    {
        if (m_counterNum != null)
        {
            // The sprite name comes from a localized format string with the current second count.
            m_counterNum.spriteName = string.Format(I18NS.GetStr(20060), m_second);
        }
    }


    public void Destroy()
    {
        // Guards against a second teardown, for example a button press followed by the timer
        // ending; later calls do nothing.
        if (!m_destroyed)
        {
            m_destroyed = true;
            GameObject.Destroy(m_resurgence);
            BFTimer.instance.RemoveEvent(UpdateTime);
        }
    }
}
