/*
 * Shows the auto-fight on/cancel buttons and keeps them locked until 1800 seconds have passed
 * since the first login time stored in PlayerPrefs for the current openId. The constructor wires
 * the two buttons, then runs CheckIfLock. CheckIfLock either unlocks at once or registers
 * UpdateTime as a once-per-second timer event. UpdateTime counts down and writes mm:ss into the
 * lock label. Clicks only send a request to BFDataMgr; the buttons swap only when OnStateChange is
 * called, and OnDestroy removes the timer event.
 */
using UnityEngine;

public class BFAutoFightView
{
    bool m_isAutoFight = false;
    bool m_isLocked = true;

    GameObject m_btnOn;
    GameObject m_btnCancle;

    GameObject m_lockObj;
    UILabel m_lockTimer;
    int m_countTime;

    const int kLockSeconds = 1800;

    public BFAutoFightView(GameObject uiObj)
    {
        PrefabSlot prefabSlot = uiObj.GetComponent<PrefabSlot>();
        m_btnOn = prefabSlot.GetObj("btn_on") as GameObject;
        m_btnOn.GetComponent<UIButtonEx>().onBtnClick = OnAutoFightBtnOn;
        m_btnCancle = prefabSlot.GetObj("btn_cancle") as GameObject;
        m_btnCancle.GetComponent<UIButtonEx>().onBtnClick = OnAutoFightBtnCancle;

        m_lockObj = prefabSlot.GetObj("lock_obj") as GameObject;
        m_lockTimer = prefabSlot.GetObj<UILabel>("lock_timer");

        m_isAutoFight = false;
        CheckIfLock();

    }

    public void OnDestroy()
    {
        BFTimer.instance.RemoveEvent(UpdateTime);
    }

    public void OnStateChange(bool auto)
    {
        m_isAutoFight = auto;
        if (auto)
        {
            m_btnOn.SetActive(false);
            m_btnCancle.SetActive(true);
        }
        else
        {
            m_btnOn.SetActive(true);
            m_btnCancle.SetActive(false);
        }
    }

    private void OnAutoFightBtnOn(GameObject target)
    {
        if (m_isLocked)
            return;
        //发往服务器请求开启
        BFDataMgr.instance.AutoFightRequest(true);
    }

    private void OnAutoFightBtnCancle(GameObject target)
    {
        if (m_isLocked)
            return;
        //发往服务器请求关闭
        BFDataMgr.instance.AutoFightRequest(false);

    }

    private void CheckIfLock()
    {
        // The key includes the openId, so each account keeps its own first-seen time.
        string key = GDataType.FirstLoginTime.ToString() + "_" + MyInfoMgr.instance.openId;
        long now = LuaFramework.Util.GetTime();
        long deltaTime = 0;
        // On first sight the current time is stored and deltaTime stays 0, so the full lock period
        // applies.
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetString(key, now.ToString());
        }
        else
        {
            string strTime = PlayerPrefs.GetString(key);
            long PreTime = now;
            // TryParse writes 0 into PreTime when parsing fails, so the preset value of now does
            // not survive a bad string.
            long.TryParse(strTime, out PreTime);
            deltaTime = now - PreTime;
        }

        // deltaTime is compared against 1000 * 1800 = 1,800,000, so GetTime values are treated as
        // milliseconds here.
        if (deltaTime > 1000 * kLockSeconds)
        {
            m_isLocked = false;
            m_lockObj.SetActive(false);
        }
        else
        {
            m_isLocked = true;
            m_lockObj.SetActive(true);
            // Example: 600,000 ms elapsed gives 1800 - 600 = 1200 seconds left.
            m_countTime = kLockSeconds - (int)((float)deltaTime * 0.001f);
            BFTimer.instance.AddEvent(UpdateTime, 1.0f, 0.0f);
            // The immediate call fills the label without waiting a second; it also decrements
            // once, so 1200 displays as 19:59.
            UpdateTime();
        }
    }

    private void UpdateTime()
    {
        m_countTime--;
        // Only an exact zero unlocks, so the count must start positive and reach zero by single
        // steps; e.g. 75 shows "01:15".
        if (m_countTime == 0)
        {
            m_isLocked = false;
            m_lockObj.SetActive(false);
        }
        else
        {
            m_lockTimer.text = string.Format("{0:d2}:{1:d2}", m_countTime / 60, m_countTime % 60);
        }
    }

}
