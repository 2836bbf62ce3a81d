/*
 * Shows a countdown for the safe area together with a status label, hidden until the first event
 * arrives. BF_SAFE_AREA_SYNC starts the active phase using the area's duration;
 * BF_NEXT_REFRESH_SAFE_AREA starts the idle phase using the given seconds. Both store an absolute
 * target in server time, and Update redraws the remaining time each frame as minutes and seconds.
 * OnDestroy must be called to unregister both handlers.
 */
using UnityEngine;

public class BFSafeAreaTimerView
{
    private bool m_isActive;
    private GameObject m_gameObject;
    private UILabel m_statusLabel;
    private UILabel m_timeLabel;
    private bool m_isSafeAreaIdle;// 状态标识
    private int m_targetTime;

    public BFSafeAreaTimerView(GameObject go)
    {
        PrefabSlot slot = go.GetComponent<PrefabSlot>();
        m_statusLabel = slot.GetObj("status_label") as UILabel;
        m_timeLabel = slot.GetObj("time_label") as UILabel;
        m_gameObject = go;
        m_gameObject.SetActive(false);
        m_isActive = false;
        m_isSafeAreaIdle = true;

        EventDispatcher.instance.Regist("BF_SAFE_AREA_SYNC", OnSafeAreaSync);
        EventDispatcher.instance.Regist("BF_NEXT_REFRESH_SAFE_AREA", OnSafeAreaNextRefresh);
    }

    public void OnDestroy()
    {
        EventDispatcher.instance.UnRegist("BF_SAFE_AREA_SYNC", OnSafeAreaSync);
        EventDispatcher.instance.UnRegist("BF_NEXT_REFRESH_SAFE_AREA", OnSafeAreaNextRefresh);
    }

    public void Update()
    {
        if (m_isActive)
        {
            // Remaining time is computed from server time each frame, and past-due values are
            // shown as zero.
            int time = m_targetTime - GetCurTime();
            if (time < 0)
            {
                time = 0;
            }

            // For example, 125 seconds remaining shows as 02:05.
            m_timeLabel.text = string.Format("{0:d2}:{1:d2}", time / 60, time % 60);
        }
    }

    private object OnSafeAreaSync(params object[] objs)
    {
        if (m_gameObject != null)
        {
            BFSafeArea safeArea = objs[0] as BFSafeArea;
            // The duration is truncated to whole seconds when added to the current server time.
            m_targetTime = GetCurTime() + (int)safeArea.duration;
            ActiveGameObject();
            SetSafeAreaState(false);
        }
        return null;
    }

    private object OnSafeAreaNextRefresh(params object[] objs)
    {
        if (m_gameObject != null)
        {
            int time = (int)objs[0];
            m_targetTime = GetCurTime() + time;
            ActiveGameObject();
            SetSafeAreaState(true);
        }
        return null;
    }

    /// <summary>
    /// Idle (waiting for the next refresh) and active phases each get their own localized status
    /// text.
    /// </summary>
    private void SetSafeAreaState(bool isSafeAreaIdle)
    {
        m_isSafeAreaIdle = isSafeAreaIdle;
        if (isSafeAreaIdle)
        {
            m_statusLabel.text = I18NS.GetStr(20048u);
        }
        else
        {
            m_statusLabel.text = I18NS.GetStr(20049u);
        }
    }

    private void ActiveGameObject()
    {
        m_isActive = true;
        m_gameObject.SetActive(true);
    }
    private int GetCurTime()
    {
        return GameServerManager.GetCurrentTime();
    }
}
