/*
 * Builds and runs the in-match HUD. CreateUI shows a waiting panel, instantiates the root UI and
 * creates the sub-views from named slots in its PrefabSlot. It hands the joystick and minimap view
 * to the BFLogicMgr controllers, and only then starts the game logic and plays music. Update and
 * OnGUI forward per-frame calls to the sub-views that exist, and the registered events switch
 * controls between self play, spectating and auto fight, or open the revive view. OnHide destroys
 * the root UI, ends the game and then tears the sub-views down; the Lua rank panel is called at
 * show, hide and event registration.
 */
using UnityEngine;

public class BFMainPanel : BasePanel
{
    /// <summary>
    /// Root of the instantiated HUD; it is also published as GlobalObjs.s_curMainPanel and is
    /// rechecked in delayed callbacks to see whether the HUD still exists.
    /// </summary>
    private GameObject m_parentPanel;
    private GameObject m_waitLoadingPanel;
    /// <summary>
    /// Slot lookup on the root UI; it is set before any sub-view helper runs, because those helpers
    /// read their objects from it by name.
    /// </summary>
    private PrefabSlot m_prefabSlot;
    private BFJoyStick m_joyStick;
    /// <summary>
    /// Created when the focused king dies rather than in CreateUI, so it stays null until the first
    /// such death.
    /// </summary>
    private BFResurgenceView m_resurgence;
    private BFSkillView m_skillView;
    private BFPassiveSkillView m_passiveSkillView;
    private BFSpectatorView m_spectatorView;
    private BFBuffView m_buffView;
    private BFAutoFightView m_autoFightView;
    private BFSafeAreaTimerView m_safeAreaTimerView;
    private BFKillTipsView m_killTipsView;
    private BFFollowFishView m_followFishView;
    private NetLatencyView m_netLatencyView;
    private NonSafeAreaView m_nonSafeAreaView;

    protected override int panelID
    {
        get { return 30001; }
    }

    protected override void CreateUI()
    {
        // loading
        m_waitLoadingPanel = CommonUi.CreateWaitLoadingPanel(GlobalObjs.s_gamePanel, I18NS.GetStr(20001u));

        // ui
        UnityUtils.SetLightBrightMask(1);
        // The slot component is read from this instance on the next lines, so the sub-view helpers
        // below must run after it.
        m_parentPanel = NGUIUtil.InstantiateUI(35001, gameObject);        
        GlobalObjs.s_curMainPanel = m_parentPanel;
        m_prefabSlot = m_parentPanel.GetComponent<PrefabSlot>();

        CreateJoyStick();
        CreateBackBtn();
        SkillView();
        PassiveSkillView();
        ChatView();
        CreateMiniMapPanel();
        FollowFishView();
        SpectatorView();
        BuffView();
        BorderView();
        AutoFightView();
        SafeAreaTimerView();
        KillTipsView();
        CreateNetLatencyView();
        NonSafeAreaView();
        CreateNetFlowPanel();
        CreateTime();

        // Depth is adjusted once, after all sub-views have been instantiated under the root, so it
        // covers them as well.
        UIDepthMgr.AdjustPanelDepth(m_parentPanel, DepthLevel.BaseUI);

        LuaFramework.LuaManager.instance.CallFunction("BFRoomRankPanel.OnShow", m_parentPanel);

        // Logic starts only after CreateJoyStick and CreateMiniMapPanel have given the play and
        // minimap controllers their views.
        BFLogicMgr.instance.InitStart();
        DispatchEvent("BF_SHOW_MAIN_PANEL", m_parentPanel);
                
        PlayBgMusic();
    }

    protected override void RefreshUI()
    {
    }

    void PlayBgMusic()
    {
        GameBgmMusic.instance.PlayGameBgm(BgmType.BF_GamePlay);
    }

    protected override void OnHide()
    {
        base.OnHide();

        LuaFramework.LuaManager.instance.CallFunction("BFRoomRankPanel.OnHide");

        // 销毁窗口
        GameObject.Destroy(m_parentPanel);
        // The game logic ends before the sub-views below release their resources; Unity destroys
        // the root at the end of the frame, so the view objects are still reachable here.
        BFLogicMgr.instance.EndGame();
        DispatchEvent("BF_HIDE_MAIN_PANEL");

        m_followFishView.OnDestroy();

        if (m_skillView != null)
        {
            m_skillView.Destroy();
        }

        if (m_passiveSkillView != null)
        {
            m_passiveSkillView.Destroy();
        }

        if (m_resurgence != null)
        {
            m_resurgence.Destroy();
        }

        if (m_buffView != null)
        {
            m_buffView.Destroy();
        }

        if (m_autoFightView != null)
        {
            m_autoFightView.OnDestroy();
        }

        if (m_safeAreaTimerView != null)
        {
            m_safeAreaTimerView.OnDestroy();
        }

        if (m_killTipsView != null)
        {
            m_killTipsView.OnDestroy();
        }

        if (m_nonSafeAreaView != null)
        {
            m_nonSafeAreaView.Destroy();
        }

        m_joyStick.Destroy();
        // Collider state kept by BFColliderMgr is cleared last, after the game has ended and the
        // views are released.
        BFColliderMgr.instance.Clear();
    }

    protected override void Update()
    {
        // Per-frame ticks go only to views that exist; the resurgence, kill tips, auto fight and
        // spectator views get none here.
        if (m_skillView != null)
        {
            m_skillView.Update();
        }

        if (m_passiveSkillView != null)
        {
            m_passiveSkillView.Update();
        }

        if (m_buffView != null)
        {
            m_buffView.Update();
        }

        if (m_safeAreaTimerView != null)
        {
            m_safeAreaTimerView.Update();
        }

        if ( m_followFishView != null )
        {
            m_followFishView.Update();
        }

        if (m_nonSafeAreaView != null)
        {
            m_nonSafeAreaView.Update();
        }

        m_joyStick.Update();
    }

    protected override void OnApplicationPause(bool pauseStatus)
    {
    }

    protected override void RegistEvent()
    {
        // Each handler registered here is removed in UnRegistEvent under the same name, so the two
        // lists must stay in step.
        Regist("BF_GAME_START", OnGameStart);
        Regist("BF_ATTACK", OnAttackResult);
        Regist("BF_ENTITY_EVENT", OnPlayerEvent);
        Regist("BF_FOCUSED_PLAYER_CHANGE", OnFocusedPlayerChange);
        Regist("ON_AUTO_FIGHT_STATE_CHANGE", OnAutoFightStateChange);

        LuaFramework.LuaManager.instance.CallFunction("BFRoomRankPanel.RegistEvent");
    }

    protected override void UnRegistEvent()
    {
        UnRegist("BF_GAME_START", OnGameStart);
        UnRegist("BF_ATTACK", OnAttackResult);
        UnRegist("BF_ENTITY_EVENT", OnPlayerEvent);
        UnRegist("BF_FOCUSED_PLAYER_CHANGE", OnFocusedPlayerChange);
        UnRegist("ON_AUTO_FIGHT_STATE_CHANGE", OnAutoFightStateChange);

        LuaFramework.LuaManager.instance.CallFunction("BFRoomRankPanel.UnRegistEvent");
    }

    /// <summary>
    /// 通知游戏开始
    /// </summary>
    /// <param name="args">Arguments.</param>
    object OnGameStart(params object[] args)
    {
        // The waiting panel created first in CreateUI stays up until the game start event arrives.
        GameObject.Destroy(m_waitLoadingPanel);

        return null;
    }

    object OnAttackResult(params object[] args)
    {
        return null;
    }

    /// <summary>
    /// event:
    /// args[0] = eventType;
    /// args[1] = param;
    /// </summary>
    object OnPlayerEvent(params object[] args)
    {
        // args[0] selects the case; for PlayerDie and Reborn, args[1] is expected to be a
        // BFKingFish, and other event types are ignored.
        BFEntityEventType eventType = (BFEntityEventType)args[0];
        if (eventType == BFEntityEventType.PlayerDie)
        {
            BFKingFish king = args[1] as BFKingFish;
            if (king != null && king.isPlayerFocused)
            {
                // The revive view opens after a 0.5 delay and only for the focused king.
                // m_parentPanel is rechecked because the HUD may have been hidden and destroyed in
                // the meantime, which Unity reports as null.
                DelayCallMgr.Call(delegate 
                {
                    if (m_parentPanel != null)
                    {
                        m_resurgence = new BFResurgenceView(m_parentPanel);
                        m_resurgence.isPlayerSelf = king.isPlayerSelf;
                        m_resurgence.Show();
                    }
                }, 0.5f);
            }
        }
        else if (eventType == BFEntityEventType.Reborn)
        {
            BFKingFish king = args[1] as BFKingFish;
            // A reborn focused king closes the revive view if one was opened.
            if (king != null && king.isPlayerFocused && m_resurgence != null)
            {
                m_resurgence.Destroy();
            }
        }

        return null;
    }

    /// <summary>
    /// event:
    /// args = null
    /// </summary>
    /// <param name="args">Arguments.</param>
    object OnFocusedPlayerChange(params object[] args)
    {
        // When the camera follows another player, the joystick and both skill bars are disabled
        // and the spectator view is shown; focusing self reverses all four.
        bool isSelf = BFLogicMgr.instance.playCtrler.isFocusSelf;
        if (m_joyStick != null)
        {
            m_joyStick.enable = isSelf;
        }

        if (m_skillView != null)
        {
            m_skillView.SetActvie(isSelf);
        }

        if (m_passiveSkillView != null)
        {
            m_passiveSkillView.SetActvie(isSelf);
        }

        if (m_spectatorView != null)
        {
            m_spectatorView.SetActive(!isSelf);
        }

        return null;
    }

    object OnAutoFightStateChange(params object[] args)
    {
        // args[0] is the new auto fight state. The local king is told first, then the joystick and
        // skill bar are disabled while it is true.
        bool isAutoFight = (bool)args[0];

        // character logic
        BFKingFish king = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
        king.OnAutoFightStateChange(isAutoFight);

        // auto fight view
        if ( m_autoFightView != null )
        {
            m_autoFightView.OnStateChange(isAutoFight);
        }

        // joy stick
        if (m_joyStick != null)
        {
            m_joyStick.enable = !isAutoFight;
        }

        // skill bar
        if ( m_skillView != null )
        {
            m_skillView.SetActvie(!isAutoFight);
        }

        return null;
    }

    void CreateJoyStick()
    {
        GameObject obj = m_prefabSlot.GetObj("joyStick") as GameObject;
        if (obj != null)
        {
            m_joyStick = new BFJoyStick(obj);
            // The joystick is passed to the play controller only when one exists at this point.
            if (BFLogicMgr.instance.playCtrler != null)
            {
                BFLogicMgr.instance.playCtrler.SetJoyStick(m_joyStick);
            }
        }
    }

    void CreateBackBtn()
    {
        UnityUtils.SetBtnBhv(m_prefabSlot, "back", delegate (GameObject target) 
        {
            BFPausePanel.ShowBFPausePanel(m_parentPanel);
        });
    }
    
    void SkillView()
    {
        m_skillView = new BFSkillView(m_prefabSlot.GetObj("skill") as GameObject);
    }

    /// <summary>
    /// 被动技能界面
    /// </summary>
    void PassiveSkillView()
    {               
        m_passiveSkillView = new BFPassiveSkillView(m_prefabSlot.GetObj("passiveSkill") as GameObject);        
    }

    /// <summary>
    /// 聊天界面
    /// </summary>
    void ChatView()
    {
    }

    void CreateNetFlowPanel()
    {
    }

    /// <summary>
    /// 小地图
    /// </summary>
    void CreateMiniMapPanel()
    {
        GameObject go = NGUIUtil.FindGameObject(m_parentPanel, "miniMap");
        if (go != null)
        {
            BFMiniMapView view = new BFMiniMapView();
            view.Init(go);
            // Minimap events from the logic reach this view through miniMapCtrler.view.
            BFLogicMgr.instance.miniMapCtrler.view = view;
        }
    }

    void FollowFishView()
    {
        m_followFishView = new BFFollowFishView(m_prefabSlot.GetObj("followFish") as GameObject);
    }

    void SpectatorView()
    {
        m_spectatorView = new BFSpectatorView(m_parentPanel);
    }

    void CreateTime()
    {
        UILabel label = NGUIUtil.FindUIObject<UILabel>(m_parentPanel, "timesLabel");
        if (label != null)
        {
            int time = BFDataMgr.instance.GetGameTime();
            // Time is shown as minutes and seconds with two digits each; for example, 125 gives
            // "02:05".
            label.text = string.Format("{0:d2}:{1:d2}", time / 60, time % 60);


            // Declared before construction so the callback can remove its own event.
            GEvent gevent = null;
            gevent = new GEvent(delegate (object obj) 
            {
                // A destroyed label compares equal to null in Unity, so the event removes itself
                // once the HUD is gone.
                if (label == null)
                {
                    GTimer.RemoveEvent(gevent);
                    return;
                }

                // Counts down by one per tick; when the value would go below zero, the event is
                // removed without redrawing, leaving "00:00" from the previous tick.
                time--;
                if (time < 0)
                {
                    time = 0;
                    GTimer.RemoveEvent(gevent);
                    return;
                }
                label.text = string.Format("{0:d2}:{1:d2}", time / 60, time % 60);
            }, true, 1);

            GTimer.AddEvent(gevent);
        }
    }

    /// <summary>
    /// buff
    /// </summary>
    void BuffView()
    {
        // buff
        m_buffView = new BFBuffView(m_prefabSlot.GetObj("buffItem") as GameObject);

    }
    
    void BorderView()
    {
        BFBorderView border = m_prefabSlot.GetObj<BFBorderView>("border");
        if (border != null)
        {
            // The border uses the same centre and size as the map area passed to NonSafeAreaView.
            border.pos = new Vector3(BFCommon.fishPosDepth, 0, 0);
            border.size = BFCommon.mapZone;
        }
    }

    void AutoFightView()
    {
        m_autoFightView = new BFAutoFightView(m_prefabSlot.GetObj("autoFigh") as GameObject);
    }

    void SafeAreaTimerView()
    {
        m_safeAreaTimerView = new BFSafeAreaTimerView(m_prefabSlot.GetObj("safeAreaTimer") as GameObject);
    }

    void KillTipsView()
    {
        m_killTipsView = new BFKillTipsView(m_prefabSlot.GetObj("killTips") as GameObject);
    }

    /// <summary>
    /// 创建网络延迟
    /// </summary>
    void CreateNetLatencyView()
    {
        m_netLatencyView = new NetLatencyView(m_prefabSlot.GetObj<UISlider>("netLatency"));
    }

    /// <summary>
    /// 安全区域以外的tips
    /// </summary>
    void NonSafeAreaView()
    {
        m_nonSafeAreaView = new NonSafeAreaView();
        m_nonSafeAreaView.SetMapArea(new Vector3(BFCommon.fishPosDepth, 0), BFCommon.mapZone);
    }

    void OnGUI()
    {
        if (m_spectatorView != null)
        {
            m_spectatorView.OnGUI();
        }
    }
}
