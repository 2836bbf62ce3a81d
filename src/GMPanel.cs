/*
 * Builds a GM command dialog each time the panel shows: a full-screen blocker, a standard dialog
 * with a close button, a text input prefilled with "help" and a send button. Send forwards the
 * input text as the "cmd" field of a "gm" request, and the server's "gm" response goes to
 * displayGM, registered on show and unregistered on hide.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// 万能接口
/// </summary>
public class GMPanel : BasePanel {

    private GameObject m_parentPanel;
    private GameObject m_resultPanel;
    private int lastPanelId = -1;

    protected override int panelID{
		get{
			return 4;
		}
	}

	protected override void OnFirstShow(){
		base.OnFirstShow();
	}

	protected override void OnBeforeShow(){
		base.OnBeforeShow();
	}

    protected override void OnShow()
    {
        // A panel left from an earlier show is destroyed so repeated shows do not stack copies.
        if (m_parentPanel != null)
        {
            Destroy(m_parentPanel);
        }
        // Paired with RemoveCallback in OnHide.
        ProtocolProcessor.AddCallback(SpRpcOp.Response, "gm", displayGM);
        m_parentPanel= NGUIComponentFactory.createPanel(gameObject, "parentPanel", new Vector3(0, -37.31f, 0));
        UIDepthMgr.AdjustPanelDepth(m_parentPanel, DepthLevel.TopUI);
        // Sized to twice the screen and given a collider, so clicks outside the dialog are caught
        // instead of reaching what lies behind it.
        GameObject zhezhao = NGUIComponentFactory.createSprite(m_parentPanel, "zhezhao", "huantongback", new Vector2(Screen.width * 2, Screen.height * 2), Vector3.zero, -1);
        zhezhao.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
        NGUITools.AddWidgetCollider(zhezhao);

        //标准层
        GameObject dlg = CommonUi.CreateStandardDlg(m_parentPanel, new Vector2(800, 600), new Vector3(0, 0, 0), "GM");

        //关闭按钮
        GameObject btn = NGUIComponentFactory.createImageButton(dlg, "close_btn", "close", null, null, null, new Vector3(370.9f, 263.9f, 0), -1);
        NGUIComponentFactory.createSprite(btn, "close_btn", "x", new Vector3(0, 6.3f, 0), -1);
        btn.AddComponent<UIButtonEx>().onBtnClick = onClosed;

        //提示
        NGUIComponentFactory.createLabel(m_parentPanel, "CMD", GlobalFont.font, new Vector2(200, 35), new Vector3(-50f, 0, 0), UIWidget.Pivot.Center, 35, -1).text = "cmd:";

        //输入命令
        UILabel textLabel = NGUIComponentFactory.createLabel(m_parentPanel, "ipInput", GlobalFont.font, new Vector2(400, 50), new Vector3(0, 0, 0), UIWidget.Pivot.Left, 50, -1);
        UIInput input = NGUIComponentFactory.createInput(textLabel, 256, 1);
        input.value = "help";

        // 发送
        btn = NGUIComponentFactory.createImageButton(m_parentPanel, "send", "buybutton", "buybutton", "buybutton", string.Empty, new Vector3(0, -215f, 0), -1);
        UISprite sp = btn.GetComponent<UISprite>();
        sp.type = UIBasicSprite.Type.Sliced;
        NGUIComponentFactory.createLabel(btn, "send", GlobalFont.font, new Vector2(200, 50), new Vector3(-4f, 0, 0), UIWidget.Pivot.Center, 50, -1).text = "send";
        btn.AddComponent<UIButtonEx>().onBtnClick = delegate(GameObject target)
        {
            SpObject sp1 = new SpObject(SpObject.ArgType.Table,
                "cmd", textLabel.text);
            ClientNet.instance.Send("gm", sp1);
            Util.DumpObject(sp1);
            // The "bc" command also raises BFParamCfg.CameraViewAddedValue on the client, after
            // the request is sent.
            if(textLabel.text == "bc")
            {//测试用代码，用于发送服务器数据到客户端，使客户端看到服务器的世界
                BFParamCfg.CameraViewAddedValue = 10000.0f;
                GameLogger.LogYellow("set client logic view large enough!!!");
            }
        };

    }

    public void displayGM(string proto, SpObject args)
    {
        // Only one result window exists at a time; a new response replaces the previous one.
        if (null != m_resultPanel)
        {
            Destroy(m_resultPanel);
            m_resultPanel = null;
        }
        // 服务器返回内容
        string result = args["msg"].AsString();
        // An exact "ok" shows a short floating tip; any other message opens a scrolling window at
        // top UI depth.
        if ("ok" == result)
        {
            CommonUi.CreateFlyTips("GM ok");
        }
        else
        {
            m_resultPanel = CommonUi.ShowMsgByScrollWindow(args["msg"].AsString(), null);
            UIDepthMgr.AdjustPanelDepth(m_resultPanel, DepthLevel.TopUI);
        }
    }

    void onClosed(GameObject target)
    {
        Hide(true);
    }

	/// <summary>
	/// Destroys both created panels and removes the response callback added in OnShow.
	/// </summary>
	protected override void OnHide(){
		lastPanelId = -1;
		base.OnHide();
        if (m_parentPanel != null)
        {
            Destroy(m_parentPanel);
        }
        if (m_resultPanel != null)
        {
            Destroy(m_resultPanel);
        }
        ProtocolProcessor.RemoveCallback(SpRpcOp.Response, "gm", displayGM);
	}
}
