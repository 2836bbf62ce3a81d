/*
 * Debug helper component that keeps one instance alive through Show. It reads hotkeys every frame
 * to change time scale, disconnect, take screenshots or open the GM panel. In OnGUI it draws
 * immediate-mode buttons for reloading Lua files and calling Lua functions. When its help flag is
 * set, it also builds an NGUI panel. Most of its switches are public statics, and Awake resets
 * them whenever an instance starts.
 */
using System;
using UnityEngine;

public class Helper_mono : MonoBehaviour
{
    public enum DebugFishPathLength
    {
        None,
        AllPathLength = 1,
        BossPathLength = 2
	}
	/// <summary>
	/// Holds the HelperPanel object made by Show. While that object exists, further Show calls add
	/// nothing; once it is destroyed, Unity's == null is true and Show creates a new one.
	/// </summary>
	private static GameObject s_obj;
    private bool m_helpPanelShow;
	private bool m_logging = false;
	/// <summary>
	/// Flipped by F1 and by HelpToggle, and gates everything that OnGUI draws.
	/// </summary>
	private static bool s_isShowHelper = false;
    private static bool s_aotoRun;
    /// <summary>
    /// Wraps s_aotoRun, which the A key also flips and Awake clears.
    /// </summary>
    public static bool autoRun
	{
        get
		{
            return s_aotoRun;
		}
        set
		{
            s_aotoRun = value;
		}
	}
    private int m_index;
    private string m_clientGMText = "mode,function,param1,param2 ....";
    private string m_reloadLuaFileName = string.Empty;
    private bool m_activeFish = true;
	public static bool bulletParticleToggle;
	public static bool colliderToggle;
    public static bool showKillLog;
	public static bool FlyCoinAuxLineToggle;
    public static DebugFishPathLength s_pathLenth = DebugFishPathLength.None;
    public static bool ClassicModeDataNoteToggle;
    public static bool DelaySendFishNet;
    public static float DelaySendFishNetTime = 1f;
    private GUIStyle m_stype;
    private GameObject m_parent;
    private string mClassicModeDataNoteToggle = "ClassicModeDataNoteToggle";
    private static Action<GameObject> gah;
    private float m_delayteime = 1f;
    public static void Show()
    {
        if (s_obj == null)
        {
            s_obj = new GameObject("HelperPanel");
            s_obj.AddComponent<Helper_mono>();
        }
    }
	/// <summary>
	/// Statics outlive any single component, so resetting them here gives each new helper the same
	/// starting switches whatever an earlier instance left behind.
	/// </summary>
	private void Awake()
	{
		s_isShowHelper = false;
		m_activeFish = true;
		bulletParticleToggle = false;
		colliderToggle = true;
		s_isShowHelper = false;
        s_aotoRun = false;
	}
	private void Start ()
	{
        this.m_stype = new GUIStyle();
        this.m_stype.fontSize = 30;
    }
    /// <summary>
    /// Reads the hotkeys, then keeps the NGUI panel in step with m_helpPanelShow. The panel is built
    /// only when the flag is set and none exists, and destroyed once the flag is cleared.
    /// </summary>
    private void Update()
    {
        onInput();
        if (this.m_helpPanelShow)
        {
            if (this.m_parent == null)
            {
                this.createHelpPanel();
            }
        }
        else if (this.m_parent != null)
        {
            // Destroy takes effect at the end of the frame. Afterwards m_parent compares equal to
            // null, so this branch stops running.
            UnityEngine.Object.Destroy(this.m_parent);
        }
    }

    /// <summary>
    /// While an NGUI input field has focus, no hotkey is read, so typed letters such as A or O
    /// don't trigger actions. The else-if chain handles at most one key per frame, and earlier keys
    /// in the chain win.
    /// </summary>
    private void onInput()
	{
        if (UIInput.selection != null)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F1))
	    {
            s_isShowHelper = !s_isShowHelper;
	    }
	    else if (Input.GetKeyDown(KeyCode.F12))
	    {
            // Any scale below 1e-5 counts as paused, and resuming always sets it to 1 rather than
            // the earlier scale. For example, 4 goes to 0 and then to 1.
            Time.timeScale = Time.timeScale < 0.00001f ? 1 : 0;
	    }
		else if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
        {
			// Doubling only happens while the scale is below 64. From 1 it tops out at 64, but
			// from 48 it reaches 96. A scale of 0 stays 0.
			if (Time.timeScale < 64)
			{
				Time.timeScale *= 2;	
			}
			else
			{
				GameLogger.LogError("Time.timeScale >= 64.");
			}
        }
		else if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
	    {
		    // Halving has no lower bound, and a scale of 0 is only restored by F12.
		    Time.timeScale *= 0.5f;
	    }
	    else if (Input.GetKeyDown(KeyCode.F2))
	    {
            captureScreenShot();
	    }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            s_aotoRun = !s_aotoRun;
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
        }
        else if (Input.GetKeyDown(KeyCode.F4))
        {
            ShowGMPanel();
        }
        else if (Input.GetKeyDown(KeyCode.F6))
        {
            Application.runInBackground = !Application.runInBackground;
        }
		else if (Input.GetKeyDown(KeyCode.O))
		{
            // Spawns 300 instances of one resource at unit scale. The returned objects are not
            // kept here.
            for (int i = 0; i < 300; i++)
            {
                GameObject go = ResourceManager.instance.Instantiate<GameObject>((int)eResourceID.BulletEffectFireTread6_Create_Point);
                Transform tran = go.transform;
                tran.localScale = Vector3.one;
            }
		}
        else if (Input.GetKeyDown(KeyCode.F9))
        {
            ClientNet.instance.Disconnect();
        }
        else if (Input.GetKeyDown(KeyCode.F8))
        {
            ClientNet.instance.Disconnect();
        }
        else if (Input.GetKeyDown(KeyCode.H))
        {
            // Plays the hit effect on the local player's king fish, but only when a local player
            // exists.
            BFPlayer player = BFLogicMgr.instance.playCtrler.localPlayer;
            if (player != null)
            {
                BFKingFish kingFish = player.kingFish;
                kingFish.matCtrler.PlayBeAttEff();
            }

        }
    }

    /// <summary>
    /// Reuses the panel registered under GamePanelDef.GM; otherwise it creates a panel under the
    /// game panel root and attaches GMPanel. Both F4 and the GmTest button come through here.
    /// </summary>
    private void ShowGMPanel()
    {
        GMPanel gmPanel = PanelMgr.instance.getPanel(GamePanelDef.GM) as GMPanel;
        if (gmPanel == null)
        {
            GameObject go = NGUIComponentFactory.createPanel(GlobalObjs.s_gamePanel, "GMPnael", Vector3.zero);
            gmPanel = go.AddComponent<GMPanel>();
        }
        gmPanel.Show();
    }

    /// <summary>
    /// m_parent owns the background, the bullet-particle button and the GM button. Destroying it,
    /// as Update does when the flag clears, removes all of them at once.
    /// </summary>
    private void createHelpPanel()
    {
        if (this.m_parent != null)
        {
            UnityEngine.Object.Destroy(this.m_parent);
        }
        this.m_parent = NGUIComponentFactory.createPanel(GlobalObjs.s_gamePanel, "helpPanel", new Vector3(-490.0f, 0.0f, 0.0f));
        GameObject bg = NGUIComponentFactory.createSprite(this.m_parent, "bg", "bg", new Vector3(300.0f, 600.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), -1);
        UISprite bgSprite = bg.GetComponent<UISprite>();
        bgSprite.type = UIBasicSprite.Type.Sliced;
        GameObject bulletParticleBtn = NGUIComponentFactory.createImageButton(this.m_parent, "bulletParticle", "btn_1_yellow", "btn_1_yellow", "btn_1_yellow", string.Empty, new Vector3(0.0f, 236.3f, 0.0f), -1);
        UIButtonEx bulletParticleBtnEx = bulletParticleBtn.AddComponent<UIButtonEx>();
        bulletParticleBtnEx.onBtnClick = (GameObject target) =>
        {
            bulletParticleToggle = !bulletParticleToggle;
        };
        UILabel bulletParticleBtnLabel = NGUIComponentFactory.createLabel(bulletParticleBtn, "text", GlobalFont.font, Vector3.zero, 40, (uint)eColorType.White_0, UIWidget.Pivot.Center, -1);
        bulletParticleBtnLabel.text = I18NS.GetStr((uint)eLANGUAGE_LOCAL.TIPS_BULLET_PARTICLE_TOGGLE);
		GmTest();
    }

	private void GmTest()
	{
		GameObject gmBtn = NGUIComponentFactory.createImageButton(this.m_parent, "GmTest", "btn_1_yellow", "btn_1_yellow", "btn_1_yellow", string.Empty, new Vector3(0.0f, 78f, 0.0f), -1);
		UIButtonEx gmBtnEx = gmBtn.AddComponent<UIButtonEx>();
		gmBtnEx.onBtnClick = (GameObject target) => 
		{
            ShowGMPanel();
		};
		UILabel gmBtnLabel = NGUIComponentFactory.createLabel(gmBtn, "text", GlobalFont.font, Vector3.zero, 40, (uint)eColorType.White_0, UIWidget.Pivot.Center, -1);
		gmBtnLabel.text = I18NS.GetStr((uint)eLANGUAGE_LOCAL.TIPS_GM_TEST);
	}

	/// <summary>
	/// A null label is ignored. Levels other than the three listed leave the label text unchanged.
	/// </summary>
	private void setResLevelLabel(int level, UILabel label)
    {
        if (label == null)
        {
            return;
        }
        switch (level)
        {
            case (int)FishResourceManager.eResourceLevel.Optimize:
                label.text = I18NS.GetStr((uint)eLANGUAGE_LOCAL.TIPS_RESLEVEL_PROGRESS);
                break;
            case (int)FishResourceManager.eResourceLevel.SemiOptimize:
                label.text = I18NS.GetStr((uint)eLANGUAGE_LOCAL.TIPS_RESLEVEL_SEMIPROGRESS);
                break;
            case (int)FishResourceManager.eResourceLevel.None:
                label.text = I18NS.GetStr((uint)eLANGUAGE_LOCAL.TIPS_RESLEVEL_NOT_PROGRESS);
                break;
        }
    }

	/// <summary>
	/// Same effect as pressing F1.
	/// </summary>
	public static void HelpToggle()
	{
        s_isShowHelper = !s_isShowHelper;
	}

	/// <summary>
	/// GUI.Button returns true only during the click event. Pressing help therefore flips
	/// m_helpPanelShow once, and Update builds or destroys the panel on its next run.
	/// </summary>
	protected void OnGUI()
	{
       	if (s_isShowHelper)
		{
            if (GUI.Button(new Rect(50, 400, 50, 50), "help"))
            {
                this.m_helpPanelShow = !this.m_helpPanelShow;
            }
            if (GUI.Button(new Rect(250, 400, 120, 50), "draw collider"))
            {
                ColliderManager.instance.DebugDoShow = !ColliderManager.instance.DebugDoShow;
            }
		}

        if (s_isShowHelper)
        {
            GUI.Label(new Rect(50, 200, 200, 200), "timeScale: " + Time.timeScale);

			GUI.Label(new Rect(50, 300, 200, 200), "ip: " + GameServerManager.currentIP + " port: " + GameServerManager.currentPort);

            m_reloadLuaFileName = GUI.TextField(new Rect(150, 450, 300, 50), m_reloadLuaFileName);
            if (GUI.Button(new Rect(100, 450, 50, 50), "Reload"))
            {
                // A named file is run alone. An empty field instead runs every usable entry in the
                // Lua file list.
                if (!string.IsNullOrEmpty(m_reloadLuaFileName))
                {
                    LuaFramework.LuaManager.GetInstance().DoFile(m_reloadLuaFileName);
                }
                else
                {
                    string fileData = LuaInterface.LuaFileUtils.Instance.ReadStringFromFile(LuaFramework.AppConst.LuaFileListName);
                    if (fileData != null)
                    {
                        // Splitting on each of CR and LF separately turns CRLF line ends into
                        // empty entries. The IsNullOrEmpty check skips those, and lines starting
                        // with "--" are skipped as well.
                        char[] delimiterChars = { '\r', '\n' };
                        string[] array = fileData.Split(delimiterChars);
                        string item = null;
                        for (int i = 0; i < array.Length; ++i)
                        {
                            item = array[i];
                            if (!string.IsNullOrEmpty(item) && !item.StartsWith("--"))
                            {
                                LuaFramework.LuaManager.GetInstance().DoFile(item);
                            }
                        }
                    }
                }
            }

            m_clientGMText = GUI.TextField(new Rect(100, 500, 300, 50), m_clientGMText);
            if (GUI.Button(new Rect(50, 500, 50, 50), "Call"))
            {
                // The first field is the module and the second the function; the rest are passed
                // as string parameters, each trimmed. For example, "mode,func,1,2" calls
                // CallMethod("mode","func","1","2"). A single field calls that function with an
                // empty module. More than eight fields do nothing.
                if (!string.IsNullOrEmpty(m_clientGMText))
                {
                    string[] array = m_clientGMText.Split(",".ToCharArray());
                    int itemNum = array.Length;
                    if (itemNum == 1)
                    {
                        LuaFramework.Util.CallMethod(string.Empty, array[0].Trim());
                    }
                    else if (itemNum == 2)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim());
                    }
                    else if (itemNum == 3)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim());
                    }
                    else if (itemNum == 4)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim(),array[3].Trim());
                    }
                    else if (itemNum == 5)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim(), array[3].Trim(), array[4].Trim());
                    }
                    else if (itemNum == 6)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim(), array[3].Trim(), array[4].Trim(), array[5].Trim());
                    }
                    else if (itemNum == 7)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim(), array[3].Trim(), array[4].Trim(), array[5].Trim(), array[6].Trim());
                    }
                    else if (itemNum == 8)
                    {
                        LuaFramework.Util.CallMethod(array[0].Trim(), array[1].Trim(), array[2].Trim(), array[3].Trim(), array[4].Trim(), array[5].Trim(), array[6].Trim(),array[7].Trim());
                    }
                }
            }
        }
	}

    void captureScreenShot()
    {
        // Replace acts on every "Assets" in the data path, not just the last folder.
        string dir = Application.dataPath.Replace("Assets", "Pictures");
        if (!System.IO.Directory.Exists(dir))
        {
            System.IO.Directory.CreateDirectory(dir);
        }
        // m_index starts at 0 for each instance, so a new helper writes 0.png again. The existing
        // file is deleted first.
        string path = dir + "/" + m_index + ".png";
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        // A supersize of 1 captures at the screen's own resolution.
        UnityEngine.Application.CaptureScreenshot(path, 1);
        m_index++;
    }
}
