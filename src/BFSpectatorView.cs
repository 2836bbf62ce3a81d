/*
 * Builds the spectator controls in code: a hidden widget at the bottom centre holding previous and
 * next arrows. The arrows move the camera focus to another player and show a tip when that player
 * is dead. SetActive shows or hides the whole widget.
 */
using UnityEngine;

/// <summary>
/// 观众模式UI
/// </summary>
public class BFSpectatorView
{
    private GameObject m_gameObject;
    private bool m_isSpectator = false;

    public BFSpectatorView(GameObject parentPanel)
    {
        GameObject canvas = NGUIUtil.FindGameObject(parentPanel, "BottomCenter");
        m_gameObject = NGUIComponentFactory.createWidget(canvas, "SpectatorView", Vector3.zero, UIWidget.Pivot.Center);

        // Both arrows use the same sprite, placed 250 units left and right of centre and 100 units
        // up.
        GameObject go1 = NGUIComponentFactory.createSprite(m_gameObject, "prev", "co1_jt", new Vector3(-250, 100, 0));
        NGUIUtil.MakeButton(go1, OnPrevButtonClicked);
        GameObject go2 = NGUIComponentFactory.createSprite(m_gameObject, "next", "co1_jt", new Vector3(250, 100, 0));
        // Rotating by 180 degrees makes the same arrow sprite point the other way.
        go2.transform.localEulerAngles = new Vector3(0, 0, 180);
        NGUIUtil.MakeButton(go2, OnNextButtonClicked);

        m_gameObject.SetActive(false);
    }

    public void SetActive(bool active)
    {
        if (m_gameObject != null)
        {
            m_gameObject.SetActive(active);
        }
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// In spectator mode focuses the next other player; otherwise returns focus to the local
    /// player, showing a fly tip either way.
    /// </summary>
    private void OnToggleChange()
    {
        BFPlayerCtrler ctrler = BFLogicMgr.instance.playCtrler;
        if (m_isSpectator)
        {
            ctrler.FocusNextOtherPlayer();
            CommonUi.CreateFlyTips("观战模式 开");
        }
        else
        {
            ctrler.FocusPlayer(ctrler.localPlayer);
            CommonUi.CreateFlyTips("观战模式 关");
        }
    }

    private void OnPrevButtonClicked(GameObject target)
    {
        BFLogicMgr.instance.playCtrler.FocusPrevOtherPlayer();
        OnFocusPlayerChange();
    }
    
    private void OnNextButtonClicked(GameObject target)
    {
        BFLogicMgr.instance.playCtrler.FocusNextOtherPlayer();
        OnFocusPlayerChange();
    }

    private void OnFocusPlayerChange()
    {
        // Checked after the switch, so the tip refers to the newly focused player.
        if (BFLogicMgr.instance.playCtrler.focusedPlayer.isDead)
        {
            CommonUi.CreateFlyTips("玩家复活中");
        }
    }
}
