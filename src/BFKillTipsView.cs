/*
 * Queues kill notices that arrive through the "ON_KILL_TIPS" event and shows them one at a time
 * under the given parent. OnKillPlayer appends to m_tips and calls CreateaTips, which takes the
 * head of the queue only when nothing is on screen. A delayed OneTipsEnd destroys the current
 * notice, clears the playing flag and calls CreateaTips again, so the queue drains in arrival
 * order. OnDestroy drops the event subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFKillTipsView
{
    GameObject m_uiParent;
    /// <summary>
    /// True from the moment a notice is shown until OneTipsEnd runs; while it is set, new tips only
    /// wait in m_tips.
    /// </summary>
    bool m_isTipsPlaying;
    GameObject m_curTipsUi;
    List<BFSyncData.KillTips> m_tips;

    public BFKillTipsView(GameObject parent)
    {
        m_uiParent = parent;
        m_tips = new List<BFSyncData.KillTips>();

        EventDispatcher.instance.Regist("ON_KILL_TIPS", OnKillPlayer);
    }

    public void OnDestroy()
    {
        EventDispatcher.instance.UnRegist("ON_KILL_TIPS", OnKillPlayer);
    }

    object OnKillPlayer(params object[] param)
    {
        // param[0] must be a List of KillTips; a null list adds nothing but still lets a waiting
        // tip start.
        List<BFSyncData.KillTips> tips = (List<BFSyncData.KillTips>)param[0];
        if (tips != null)
        {
            m_tips.AddRange(tips);
        }

        CreateaTips();
        return null;
    }

    void CreateaTips()
    {
        if (m_isTipsPlaying || m_tips.Count == 0)
        {
            return;
        }

        BFSyncData.KillTips tips = m_tips[0];
        // The entry is dequeued before the checks below, so a null tip, or one whose kill count
        // has no config item, is dropped.
        m_tips.RemoveAt(0);
        if (tips == null)
        {
            return;
        }

        var cfgItem = BFCfgMgr.instance.killTipsCfg.GetCfgItem(tips.killCnt);
        if (cfgItem == null)
        {
            return;
        }

        m_curTipsUi = NGUIUtil.InstantiateUI(35119, m_uiParent);
        if (m_curTipsUi == null)
        {
            return;
        }

        PrefabSlot slot = m_curTipsUi.GetComponent<PrefabSlot>();

        // tips
        UILabel tipsLbl = slot.GetObj<UILabel>("tipsLbl");
        tipsLbl.text = cfgItem.tips;

        // killer
        UILabel killerNick = slot.GetObj<UILabel>("killerNick");
        killerNick.text = tips.killerNick;

        // dead
        UILabel deadNick = slot.GetObj<UILabel>("deadNick");
        deadNick.text = tips.deadNick;

        // pic
        BFKingFishCfgItem kingFish = BFCfgMgr.instance.kingFishCfg.GetKingCfg(tips.killerFishId);
        if (kingFish != null)
        {
            UISprite killerPic = slot.GetObj<UISprite>("killerPic");
            killerPic.spriteName = kingFish.headPic;
        }

        kingFish = BFCfgMgr.instance.kingFishCfg.GetKingCfg(tips.deadFishId);
        if (kingFish != null)
        {
            UISprite deadPic = slot.GetObj<UISprite>("deadPic");
            deadPic.spriteName = kingFish.headPic;
        }

        // 动画播放完成删除自己
        Animation anim = slot.GetObj<Animation>("anim");
        float duration = anim.clip.length;
        // Removal is scheduled for the clip length plus 2; for example, a 1.5 clip ends the notice
        // at 3.5.
        DelayCallMgr.Call(OneTipsEnd, duration + 2);

        m_isTipsPlaying = true;
    }

    void OneTipsEnd()
    {
        if (m_uiParent == null)
        {
            return;
        }

        GameObject.Destroy(m_curTipsUi);
        m_isTipsPlaying = false;
        CreateaTips();
    }
}
