/*
 * Shows the local player's single picked-up buff slot and lets the player spend it. The
 * constructor finds its widgets through PrefabSlot, starts with an empty slot and subscribes to
 * "BUFF_STATUS_CHANGE", so Destroy must be called to unsubscribe. Only events for the local
 * player's king tag change the slot: Pickup fills it and Start of the same buff empties it. A
 * click sends a use request for the buff that is held.
 */
using UnityEngine;

public class BFBuffView
{
    /// <summary>
    /// Id of the buff held in the slot. 0 means the slot is empty, and OnBtnClick then sends no
    /// request.
    /// </summary>
    private int m_curBuffId;
    private UISprite m_icon;
    private UILabel m_name;
    private UIButtonEx m_btn;
    private GameObject m_noneBg;
    
    public BFBuffView(GameObject prefab)
    {
        PrefabSlot uiCache = prefab.GetComponent<PrefabSlot>();
        m_icon = uiCache.GetObj<UISprite>("icon");
        m_icon.gameObject.SetActive(false);
        m_name = uiCache.GetObj<UILabel>("name");
        m_name.text = string.Empty;
        m_noneBg = uiCache.GetObj("none") as GameObject;
        m_btn = uiCache.GetObj<UIButtonEx>("btn");
        m_btn.onBtnClick = OnBtnClick;

        RegisEvent();
    }

    public void Destroy()
    {
        UnRegisEvent();
    }

    public void Update()
    {

    }

    private void RegisEvent()
    {
        EventDispatcher.instance.Regist("BUFF_STATUS_CHANGE", OnBuffStatusChange);
    }

    private void UnRegisEvent()
    {
        EventDispatcher.instance.UnRegist("BUFF_STATUS_CHANGE", OnBuffStatusChange);
    }

    private void OnBtnClick(GameObject target)
    {
        if (m_curBuffId > 0)
        {
            BFDataMgr.instance.BuffUseReqest(m_curBuffId);
        }
    }

    private object OnBuffStatusChange(params object[] param)
    {
        // The event payload order is fixed: [0] player tag, [1] buff id, [2] BFBuffStatus. Each
        // value is unboxed by a direct cast, so a different boxed type throws.
        int playerTagId = (int)param[0];
        if (playerTagId == BFLogicMgr.instance.playCtrler.localPlayer.kingTagId)
        {
            int buffId = (int)param[1];
            BFBuffStatus status = (BFBuffStatus)param[2];
            switch (status)
            {
                case BFBuffStatus.Pickup:
                    BuffPickup(buffId);
                    break;
                case BFBuffStatus.Start:
                    BuffStart(buffId);
                    break;
                case BFBuffStatus.End:
                    OnBuffEnd(buffId);
                    break;
            }
        }

        // The handler signature requires a return value, but nothing reads it.
        return null;
    }

    private void BuffPickup(int id)
    {
        // An id with no config entry leaves the slot as it was.
        BFBuffCfg.Item buffData = BFCfgMgr.instance.buffCfg.GetCfg(id);
        if (buffData != null)
        {
            m_curBuffId = id;
            m_icon.spriteName = buffData.icon;
            m_icon.gameObject.SetActive(true);
            m_noneBg.SetActive(false);
            m_name.text = buffData.desc;
        }
    }

    private void BuffStart(int id)
    {
        // The slot clears only when the started buff is the one shown, so a start event for
        // another buff keeps the current slot.
        if (m_curBuffId == id)
        {
            m_curBuffId = 0;
            m_icon.gameObject.SetActive(false);
            m_noneBg.SetActive(true);
            m_name.text = string.Empty;
        }
    }

    private void OnBuffEnd(int id)
    {
   
    }

}
