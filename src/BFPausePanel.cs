/*
 * Manages the in-battle pause panel as a single MonoBehaviour instance held in statics.
 * ShowBFPausePanel creates the host panel once, attaches this component and calls Show. Show
 * instantiates the prefab and wires its buttons on the first call, and reuses it afterwards. Hide
 * moves the panel off-screen instead of deactivating it, sets the time scale back to 1 and tears
 * down the camera distance view. Exiting leaves directly in Freedom scenes; otherwise it first
 * asks for confirmation with a text built from the ladder quit period and ban time.
 */
using UnityEngine;

public class BFPausePanel : MonoBehaviour
{
    public static GameObject s_pausePanelObj;
    public static BFPausePanel s_pausePanel;
    
    private GameObject m_parentPanel;
    private BFCamDistAdjustView m_camDistAdjustView;
    private PrefabSlot m_slot;

    public static void ShowBFPausePanel(GameObject parent)
    {
        // The panel is created only once; later calls reuse it and just show it again.
        if (null == s_pausePanelObj)
        {
            s_pausePanelObj = NGUIComponentFactory.createPanel(parent, "pause_Panel", Vector3.zero);
            s_pausePanel = s_pausePanelObj.AddComponent<BFPausePanel>();

            if (UIDepthMgr.s_useUiDepthMgr)
            {
                UIDepthMgr.AdjustPanelDepth(s_pausePanelObj, DepthLevel.TopUI);
            }
        }
        if (null != s_pausePanel)
        {
            s_pausePanel.Show();
        }
    }
    private void Hide()
    {
        // Hides by moving the panel far to the right; Show puts it back at zero.
        m_parentPanel.transform.localPosition = new Vector3(10000f, 0f, 0f);
        // Every close path comes through here, so normal time is restored however the panel is
        // closed.
        Time.timeScale = 1;
        m_camDistAdjustView.OnDestroy();
    }
    public void Show()
    {
        if (m_parentPanel != null)
        {
            m_parentPanel.transform.localPosition = Vector3.zero;
            NGUIUtil.PanelAppear(m_parentPanel, 0f);
        }
        else
        {
            // First show: instantiates the prefab under this object, and InitUI then binds its
            // buttons and widgets.
            m_parentPanel = NGUIUtil.InstantiateUI(PrefabId.BfPausePanel, gameObject);
            NGUIUtil.PanelAppear(m_parentPanel, 0f);
            InitUI();
        }
    }
    private void InitUI()
    {
        m_slot = m_parentPanel.GetComponent<PrefabSlot>();
        // The background mask, the close button and the continue button all just close the panel.
        UnityUtils.SetBtnBhv(m_slot, "zhezhao", Hide);
        UnityUtils.SetBtnBhv(m_slot, "close",   Hide);
        UnityUtils.SetBtnBhv(m_slot, "continue",Hide);
        UnityUtils.SetBtnBhv(m_slot, "exit",    ExitConfirm);

        // 绑定音乐设置窗口
        m_parentPanel.AddComponent<BFSoundSettingWidget>();

        CamDistAdjustView();
    }

    private void ExitConfirm()
    {
        BFSceneType sceneType = BFLogicMgr.instance.sceneType;

        if (BFSceneType.Freedom == sceneType)
        {
            ReqExitRoom();
        }
        else
        {
            System.Action<GameObject> okFunc = obj => 
            {
                ReqExitRoom();
            };
            System.Action<GameObject> cancelFunc = obj => 
            {
                Hide();
            };
			// Config values are in seconds and truncated to whole minutes for the text; for
			// example, 300 becomes 5.
			string text = string.Format(I18NS.GetStr(20063), (int)(BFParamCfg.HighLadderQuitPeriod/60.0f), (int)(BFParamCfg.HighLadderBanTime/60.0f));
            // Arguments are parent, text, confirm callback and its label, cancel callback and its
            // label; cancelling also closes the pause panel.
            LuaCall.CallFunc("NoticeTipsDlg.Create", m_parentPanel,
                                                     text, 
                                                     okFunc, 
                                                     I18NS.GetStr(4u),
                                                     cancelFunc, 
                                                     I18NS.GetStr(113u));
        }
    }

    private void ReqExitRoom()
    {
        // Clears particle cache, closes the panel, sends the exit request and then shows a waiting
        // panel until the exit completes.
        ParticleManager.instance.ClearCache();
        Hide();
        BFDataMgr.instance.ExitRoomRequest();

        // 创建等待界面
        CommonUi.CreateWaitLoadingPanel();
    }

    private void CamDistAdjustView()
    {
        UISlider slider = m_slot.GetObj<UISlider>("camDistSlider");
        UILabel lable = m_slot.GetObj<UILabel>("camDistLabel");
        m_camDistAdjustView = m_slot.gameObject.AddComponent<BFCamDistAdjustView>();
        m_camDistAdjustView.SetUi(slider, lable);
    }

    /// <summary>
    /// Binds the auto-move toggle to the king's autoMoveToggle: it shows the current value and
    /// writes changes back.
    /// </summary>
    private void AutoMoveToggle()
    {
        BFKingFish king = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
        OptionSettingToggle toggle = m_slot.GetObj<OptionSettingToggle>("autoMove");
        toggle.InitToggleData(king.autoMoveToggle);

        toggle.onToggleValue = (value, isFirst) =>
        {
            king.autoMoveToggle = value;
        };
    }
}
