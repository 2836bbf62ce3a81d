/*
 * One entry in a list of active buffs. It is built from a buff config and shows the icon and
 * description. After Start it drains a progress sprite over the buff's duration on each Update.
 * Before Start a click sends a use request; Start disables the button.
 */
using System;
using UnityEngine;

public class BFBuffViewItem
{
    public int id;
    public bool effecting;

    private BFBuffCfg.Item m_cfg;
    private GameObject m_obj;
    private float m_timeLen;
    private float m_timer;
    private UISprite m_progress;
    private UIButtonEx m_btn;
    /// <summary>
    /// Blocks repeat requests. A delayed call resets it 2 seconds after a click, whether or not a
    /// reply came.
    /// </summary>
    private bool m_waitResponse;

    public BFBuffViewItem(int id, GameObject obj, BFBuffCfg.Item cfg)
    {
        this.id = id;
        m_obj = obj;
        m_cfg = cfg;

        PrefabSlot uiCache = m_obj.GetComponent<PrefabSlot>();
        m_progress = uiCache.GetObj<UISprite>("progress");
        UISprite icon = uiCache.GetObj<UISprite>("icon");
        icon.spriteName = m_cfg.icon;

        UILabel name = uiCache.GetObj<UILabel>("name");
        name.text = cfg.desc;
        m_btn = uiCache.GetObj<UIButtonEx>("btn");
        m_btn.onBtnClick = OnBtnClick;
    }

    public void Start()
    {
        if (m_cfg != null)
        {
            m_timeLen = m_cfg.duration;
        }
        
        // A zero or missing duration leaves effecting false, so Update never moves the progress
        // bar.
        if (m_timeLen > 0)
        {
            effecting = true;
        }
        m_btn.enabled = false;
    }

    public void Destroy()
    {
        effecting = false;
        UnityEngine.Object.Destroy(m_obj);
    }

    public void Update()
    {
        if (effecting)
        {
            m_timer += Time.deltaTime;
            // Fill falls linearly from 1. With a 10-second duration, 4 seconds in gives 1 - 4/10 =
            // 0.6.
            m_progress.fillAmount = 1 - m_timer / m_timeLen;
        }
    }

    public void SetPosition(Vector3 pos)
    {
        m_obj.transform.localPosition = pos;
    }

    private void OnBtnClick(GameObject tagrget)
    {
        if (!m_waitResponse)
        {
            m_waitResponse = true;
            BFDataMgr.instance.BuffUseReqest(id);
            DelayCallMgr.Call(()=>
            {
                m_waitResponse = false;
            }, 2.0f);
        }
    }
}
