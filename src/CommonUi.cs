/*
 * Builds NGUI interface pieces at runtime under a given parent or under GlobalObjs.s_gamePanel:
 * empty panels and widgets, fly tips, wait-loading overlays, tab rows, dialogs, buttons, player
 * heads, picture frames and rarity marks. Panels and widgets are copies of hidden template
 * objects. Each template is created once, on first use, and kept in a static field. The other
 * pieces come either from prefabs loaded through ResourceManager by resource id or from
 * NGUIComponentFactory primitives assembled here. Only one wait-loading panel is tracked at a
 * time, so each create call first removes the previous one. Depth is handled either by offsets
 * from a first sprite's depth or by passing the root to UIDepthMgr.AdjustPanelDepth, and the Lua
 * overloads turn LuaFunction arguments into Action<GameObject> delegates before calling the C#
 * versions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Has no instance state. Every member is static, so the templates, the wait-loading panel and the
/// dialog list are shared by all callers.
/// </summary>
public  class CommonUi
{    
	/// <summary>
	/// Template for CreatePanel, built lazily by PanelClone under s_gamePanel. It has zero scale
	/// and a disabled UIPanel so it never shows. Unity's overloaded null check makes a destroyed
	/// template count as null, which rebuilds it on the next call.
	/// </summary>
	private static GameObject mPanelGameObject = null; 
    /// <summary>
    /// Template for CreateWidget, built lazily by WidgetClone. Its zero scale hides it, and
    /// CreateWidget resets the scale on every copy.
    /// </summary>
    private static GameObject mWidgetGameObject = null;
	/// <summary>
	/// Default sprite names for the normal and the selected second-level tab. Both hold the same
	/// name, so the two states look alike unless a caller passes other sprite names.
	/// </summary>
	const string kTabNorSprite = "friendschoosesmall";
	const string kTabSelectSprite = "friendschoosesmall";
    private static GameObject descPanel = null;

    /// <summary>
    /// Returns a new copy of the panel template, creating the template on the first call. The copy
    /// inherits zero scale and a disabled UIPanel, so the caller (CreatePanel) must restore both
    /// before the panel is visible.
    /// </summary>
    private static GameObject PanelClone()
    { 
        if(mPanelGameObject == null)
        {
            // Parenting the template under s_gamePanel puts it in the UI hierarchy. The template
            // is never shown itself; it only serves as the source for Instantiate.
            UIPanel mPanel = NGUITools.AddChild<UIPanel>(GlobalObjs.s_gamePanel);
            mPanelGameObject = mPanel.gameObject; 
            mPanelGameObject.name = "PanelForClone";
			mPanelGameObject.transform.localScale = Vector3.zero;
            mPanel.enabled = false;
        }

        // Instantiate without a parent puts the copy at the scene root. CreatePanel moves it under
        // the real parent afterwards.
        return GameObject.Instantiate(mPanelGameObject) as GameObject;
    }
	
	/// <summary>
	/// Same lazy-template pattern as PanelClone, but the UIWidget stays enabled. Only the zero
	/// scale hides the template and its copies until CreateWidget sets the scale to one.
	/// </summary>
	private static GameObject WidgetClone()
	{
		if(null == mWidgetGameObject)
		{
			UIWidget widget = NGUITools.AddWidget<UIWidget>(GlobalObjs.s_gamePanel);
			mWidgetGameObject = widget.gameObject;
			mWidgetGameObject.name = "WidgetForClone";
			mWidgetGameObject.transform.localScale = Vector3.zero;
		}
		
		return GameObject.Instantiate(mWidgetGameObject) as GameObject;		
	}

	//创建一个新窗口。followParentDepth-是否严格根据父窗口的深度设置，为false是均按照当前可用大深度进行设置
	public static GameObject CreatePanel(GameObject parent, string windowName, bool followParentDepth = true)
	{
		// Returning before PanelClone means a null parent never builds the template or leaves a
		// stray copy behind.
		if (parent == null)
			return null;

        int depth = 0;

        if (followParentDepth)
        {
            // Puts the new panel one step above the nearest UIPanel found on the parent or its
            // ancestors. For example, a parent panel at depth 5 gives the new panel depth 6.
            depth = NGUITools.FindInParents<UIPanel>(parent).depth + 1;
        }
        else
        {
            // Uses NGUI's next depth above all existing panels, so the new panel draws over
            // everything no matter where it sits in the hierarchy.
            depth = UIPanel.nextUnusedDepth;
        }

		// The clone is made only after the depth is worked out, so the clone's own panel is not
		// counted when the depth is chosen.
		GameObject go = PanelClone();
		go.name = windowName;
		Transform myTransform = go.transform;
		// Setting Transform.parent keeps the world transform. That is why the local scale and
		// position are reset right after reparenting.
		myTransform.parent = parent.transform;
		// The copy carries the template's zero scale, so without this reset the panel would stay
		// invisible.
		myTransform.localScale = Vector3.one;
		
		var panel = go.GetComponent<UIPanel>();
		// The template's UIPanel was disabled, so each copy must turn it back on before it will
		// draw anything.
		panel.enabled = true;
		panel.depth = depth;
        go.name = windowName;
		myTransform.localPosition = Vector3.zero;
		// Copies the parent's layer onto the new root object so the same UI camera renders it.
		go.layer = parent.layer;

		return go;
	}
	
	//创建一个widget窗口
	public static GameObject CreateWidget(GameObject parent, string objectName, Vector3 position)
	{
		// Asks NGUI for one past the highest widget depth under the parent. This runs before the
		// clone is attached, so the new widget does not count itself.
		int depth = NGUITools.CalculateNextDepth(parent);

		GameObject go = WidgetClone();
		UIWidget newWidget = go.GetComponent<UIWidget>();
		Transform myTransform = go.transform;
		myTransform.parent = parent.transform;
		myTransform.localScale = Vector3.one;
		newWidget.depth = depth;
		go.layer = parent.layer;
		// Setting a component's name renames its GameObject, so this overwrites the
		// "WidgetForClone" name copied from the template.
		newWidget.name = objectName;
		newWidget.pivot = UIWidget.Pivot.Center;
		myTransform.localPosition = position;
		// Sets a 1x1 size, so the widget acts as a positioned container rather than a drawn area.
		newWidget.width = 1;
		newWidget.height = 1;

		return go;
	}

    /// <summary>
    /// 创建飘字提示
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>
    public static GameObject CreateFlyTips(string txt)
    {
        // Instantiates the fly-tip prefab by resource id. SetParent with worldPositionStays false
        // keeps the prefab's local position, rotation and scale under s_gamePanel.
        GameObject go = ResourceManager.instance.Instantiate<GameObject>((int)ResourceManager.GameResID.PnlFlyTips);
        go.transform.SetParent(GlobalObjs.s_gamePanel.transform, false);
        PrefabSlot slot = go.GetComponent<PrefabSlot>();
        // PrefabSlot looks up the label registered under this key. The as-cast gives null if the
        // slot object is not a UILabel.
        UILabel text = slot.GetObj("txtLbl") as UILabel;
        text.text = txt;
        // Schedules removal after 3 seconds. The null check covers the case where the tip was
        // already destroyed, for example together with its parent, before the delay ran.
        DelayCallMgr.Call(() =>
        {
            if (null != go)
            {
                GameObject.Destroy(go);
                go = null;
            }
        }, 3.0f);

        // Lifts the tip to the top UI depth level after it is built, so it draws above ordinary
        // windows.
        UIDepthMgr.AdjustPanelDepth(go, DepthLevel.TopUI);
        return go;
    }

    //创建跳动的loading生成器 静止的正在加载显示
    //显示一个旋转的加载图标
    private static GameObject s_waitLoadingPanel = null;

    /// <summary>
    /// 创建轮滚等待窗口
    /// </summary>
    /// <returns></returns>
    public static GameObject CreateWaitLoadingPanel()
    {
        // Uses the prefab-based overload under s_gamePanel. An empty string leaves the prefab's
        // own label text untouched.
        return CreateWaitLoadingPanel(GlobalObjs.s_gamePanel, string.Empty);
    }

    /// <summary>
    /// 创建轮滚等待窗口
    /// </summary>
    /// <param name="i18Id"></param>
    /// <returns></returns>
    public static GameObject CreateWaitLoadingPanel(uint i18Id)
    {
        // Resolves the localized string for the id and passes it to the prefab-based overload
        // under s_gamePanel.
        return CreateWaitLoadingPanel(GlobalObjs.s_gamePanel, I18NS.GetStr(i18Id));
    }

    /// <summary>
    /// 创建轮滚等待窗口
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="parent"></param>
    /// <param name="showBg"></param>
    /// <param name="Zhezhao"></param>
    /// <param name="text"></param>
    /// <param name="DoNotDes"></param>
    /// <param name="timeCheck"></param>
    /// <param name="delayShow"></param>
    /// <param name="isCreateLoadIcon"></param>
    /// <returns></returns>
    public static GameObject CreateWaitLoadingPanel(Vector3 pos, GameObject parent = null, bool showBg = true, bool Zhezhao = true, string text = null, bool DoNotDes = false, bool timeCheck = true, bool delayShow=true , bool isCreateLoadIcon = true)
    {
        // Forwards to the full overload with a fixed label size of (0, 0, -1000) and passes all
        // other arguments through.
        return CreateWaitLoadingPanel(pos,new Vector3(0,0,-1000), parent, showBg, Zhezhao, text, DoNotDes, timeCheck, delayShow,isCreateLoadIcon);
    }

    /// <summary>
    /// 创建轮滚等待窗口
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="parent"></param>
    /// <param name="showBg"></param>
    /// <param name="Zhezhao"></param>
    /// <param name="text"></param>
    /// <param name="DoNotDes"></param>
    /// <param name="timeCheck"></param>
    /// <param name="delayShow"></param>
    /// <param name="isCreateLoadIcon"></param>
    /// <returns></returns>
    public static GameObject CreateWaitLoadingPanel(Vector3 pos, Vector3 lbSize ,GameObject parent = null, bool showBg = true, bool Zhezhao = true, string text = null, bool DoNotDes = false, bool timeCheck = true, bool delayShow = true, bool isCreateLoadIcon = true)
    {
        // Only one wait-loading panel is tracked. Object.Destroy is deferred to the end of the
        // frame, so the old and new panels exist together until then.
        if(s_waitLoadingPanel != null)
        {
            UnityEngine.Object.Destroy(s_waitLoadingPanel);
            s_waitLoadingPanel = null;
        }

        if (parent == null)
        {
            parent = GlobalObjs.s_gamePanel;
        }

        // Builds the panel from factory primitives instead of the prefab used by the (parent, txt)
        // overload.
        s_waitLoadingPanel = NGUIComponentFactory.createPanel(parent, "loadingWaitPanel", pos);

        if (Zhezhao)
        {
            // A 10000x10000 sprite covers the screen. Its collider, added below, catches touches
            // so the UI underneath cannot be used while loading.
            GameObject bg = NGUIComponentFactory.createSprite(s_waitLoadingPanel, "zhezhao", "zhezhao", new Vector2(10000, 10000), Vector3.zero, -1);
            bg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            // 180/255 gives an opacity of about 0.71.
            bg.GetComponent<UISprite>().alpha = 180.0f /255.0f;
            if(!showBg)
            {
                // Without a visible background the alpha drops to 0.01 instead of 0, so the sprite
                // looks transparent but the widget still exists behind the collider.
                bg.GetComponent<UISprite>().alpha = 0.01f;
            }
            bg.AddWidgetCollider();
        }

        if (isCreateLoadIcon)
        {
            // The spinning icon and its text are created by the CreateLoadingWidgetAction
            // component added here, not by this method.
            CreateLoadingWidgetAction  action = s_waitLoadingPanel.AddComponent<CreateLoadingWidgetAction>();
            action.text = text;
            // The delay is 0 whenever showBg is true or delayShow is false. For example,
            // showBg=false with delayShow=true gives 0.4 seconds, so short waits show no icon over
            // the transparent blocker.
            action.delay = showBg || !delayShow ? 0 : 0.4f;
            action.position = new Vector3(0f, -18f, 0);
            action.lbSize = lbSize;
        }
        // The depth is raised after all children exist, so the whole panel ends up at the top UI
        // level.
        UIDepthMgr.AdjustPanelDepth(s_waitLoadingPanel, DepthLevel.TopUI);
        
        return s_waitLoadingPanel;
    }

    
    /// <summary>
    /// Creates the wait loading panel.
    /// </summary>
    /// <returns>The wait loading panel.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="txt">Text Lua.</param>
    public static GameObject CreateWaitLoadingPanel(GameObject parent,string txt)
    {
        // Removes any wait-loading panel from either overload first, so at most one is tracked in
        // s_waitLoadingPanel.
        DestroyWaitLoadingPanel();
        GameObject go = ResourceManager.instance.Instantiate<GameObject>((int)ResourceManager.GameResID.PnlWaitLoading);
        // worldPositionStays false keeps the prefab's local layout under the given parent.
        go.transform.SetParent(parent.transform, false);
        PrefabSlot slot = go.GetComponent<PrefabSlot>();

        // The label is written only for non-empty text, so an empty or null string keeps whatever
        // text the prefab holds.
        if (!string.IsNullOrEmpty(txt))
        {
            UILabel text = slot.GetObj("txtlbl") as UILabel;
            text.text = txt;
        }
        // Stored so that DestroyWaitLoadingPanel and the next create call can find and remove this
        // panel.
        s_waitLoadingPanel = go;

        UIDepthMgr.AdjustPanelDepth(go, DepthLevel.TopUI);
        return go;
    }

    /// <summary>
    /// Removes the tracked wait-loading panel and clears the field. Calling it when none is tracked
    /// does nothing, so repeated calls are harmless.
    /// </summary>
    public static void DestroyWaitLoadingPanel()
    {
        if (null != s_waitLoadingPanel)
        {
            UnityEngine.Object.Destroy(s_waitLoadingPanel);
            s_waitLoadingPanel = null;
        }
    }

	//frame节点
	//子节点  标签按钮 costpnl
	//创建底部 按钮 界面
	public static UIToggle[] CreateStandardLuaTab(GameObject parent, Vector3 pos, float width, int group, string[] tabText, int activeIndex , params System.Object[] obj_arr)
	{
        // Stays null when obj_arr is null, so CreateStandardTab then gives every tab a null
        // callback. A call with no extra arguments instead gives an empty array, which has the
        // same effect.
        Action<GameObject>[] action_arr = null;
        if (obj_arr != null)
        {
            action_arr = new Action<GameObject>[obj_arr.Length];
            for (int i = 0, icnt = obj_arr.Length; i < icnt; i++)
            {
                // The as-cast turns any entry that is not a LuaFunction into null before it
                // reaches DelegateFactory.
                LuaInterface.LuaFunction action = obj_arr[i] as LuaInterface.LuaFunction;
                action_arr[i] = DelegateFactory.CreateDelegate(typeof(Action<GameObject>), action) as Action<GameObject>;
            }
        }
        // activeIndex moves from before the callbacks to the last position to match the C#
        // overload's parameter order.
        return CreateStandardTab(parent, pos, width, group, tabText, action_arr, activeIndex);
	}

    /// <summary>
    /// 创建标签
    /// tab[0] 节点为 frame节点
    /// tab[index+1]节点为 costpnl节点  节点中名称 TxtDepositSlc txtlblslc txtTabSlc 为固有标签
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="width"></param>
    /// <param name="group"></param>
    /// <param name="tabText"></param>
    /// <param name="clickCb"></param>
    /// <param name="activeIndex"></param>
    /// <returns></returns>
	public static UIToggle[] CreateStandardTab(GameObject parent, Vector3 pos, float width, int group, string[] tabText, Action<GameObject>[] clickCb, int activeIndex = 0)
	{
		// A null text array returns null before any widget is made.
		if(null == tabText) return null;
		
		// All tabs hang from this one centered widget, so moving pos moves the whole row.
		GameObject tabParent = NGUIComponentFactory.createWidget(parent, "tabParent", pos, UIWidget.Pivot.Center, -1);
		
		int tabCnt = tabText.Length;
		// positionOffset is the first tab's center relative to the row center. For example, width
		// 600 with 3 tabs gives tabWidth 200 and positionOffset 100 - 300 = -200, so the tabs sit
		// at -200, 0 and 200. With zero tabs the float division gives infinity, but the loop never
		// runs and an empty array is returned.
		float positionOffset = width*0.5f/tabCnt - width*0.5f;
		float tabWidth = width/tabCnt;
		UIToggle[] toggleArr = new UIToggle[tabCnt];
		UIWidget.Pivot pivot =  UIWidget.Pivot.Left;
		// -1 tells the first tab to keep its sprite's own depth and write it back through ref.
		// Later tabs reuse that value, so every tab shares the same depth layering.
		int depth = -1;
		for(int i = 0; i < tabCnt; i++)
		{
			// The first tab gets Left, the last gets Right and the others get Center. A single tab
			// takes the first branch and is Left. Two tabs become Left and Right.
			if(i == 0)
			{
				pivot = UIWidget.Pivot.Left;
			}
			else if(tabCnt-1 == i)
			{
				pivot = UIWidget.Pivot.Right;
			}
			else
			{
				pivot = UIWidget.Pivot.Center;
			}

			// A callback is used only if clickCb is non-null and long enough for index i. Missing
			// entries give a tab with no button.
			toggleArr[i] = CreateStandardTab(tabParent, new Vector3(positionOffset 
				+ tabWidth*i, 0, 0), tabWidth, group, tabText[i], pivot
				, (null != clickCb && clickCb.Length > i) ? clickCb[i] : null, ref depth);
			// Only the tab at activeIndex starts on. An out-of-range index leaves every tab off.
			toggleArr[i].value = (i == activeIndex);
		}

		return toggleArr;
	}
	
	//创建标签
	public static UIToggle CreateStandardTab(GameObject tabParent, Vector3 tabPos, float tabWidth
	, int group, string tabText, UIWidget.Pivot pivot, Action<GameObject> clickCb, ref int depth)
	{
		// End tabs use the title_2 bar and middle tabs use title_3. The right end reuses title_2
		// mirrored.
		string barSprName = "title_2";
		if(pivot == UIWidget.Pivot.Center)
		{
			barSprName = "title_3";
		}
		//激活状态
		GameObject tabActv = NGUIComponentFactory.createSprite(tabParent, string.Format("{0}_actv", tabText)
		, barSprName, new Vector3(tabWidth, 73, 0), tabPos, -1);
		// Sliced keeps the bar's borders sharp when it is stretched to tabWidth x 73.
		tabActv.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
		// With -1 the sprite keeps the depth the factory gave it, and that depth is written back
		// through ref for the following tabs. Every later part of the tab is placed at depth+1 to
		// depth+6 above it.
		if(-1 != depth)
		{
			tabActv.GetComponent<UISprite>().depth = depth;
		}
		else
		{
			depth = tabActv.GetComponent<UISprite>().depth;
		}
		
		// A negative x scale mirrors the left-end art for the right-end tab.
		if(pivot == UIWidget.Pivot.Right)
		{
			tabActv.transform.localScale = new Vector3(-1, 1, 1);
		}
		
		// barLight and arrow are children of tabActv, so their own -1 x scale on the right tab
		// combines with the parent's -1. The two flips cancel and they appear unflipped.
		GameObject barLight = NGUIComponentFactory.createSprite(tabActv, "bar_light", "title_light", 
		    new Vector3(99, 20, 0), new Vector3(0, 34, 0), -1);
		barLight.GetComponent<UISprite>().depth = depth+1;
		if(pivot == UIWidget.Pivot.Right)
		{
			barLight.transform.localScale = new Vector3(-1, 1, 1);
		}
		
		GameObject arrow = NGUIComponentFactory.createSprite(tabActv, "arrow", "title_jt", 
		    new Vector3(190, 70, 0), new Vector3(0, -7, 0), -1);
		arrow.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
		arrow.GetComponent<UISprite>().depth = depth+2;
		if(pivot == UIWidget.Pivot.Right)
		{
			arrow.transform.localScale = new Vector3(-1, 1, 1);
		}
		
		// The label is a child of tabParent rather than tabActv, so it is never mirrored. It takes
		// the bar's position, and its node later carries the toggle, button and collider.
		UILabel txtDeposit = NGUIComponentFactory.createLabel(tabParent, tabText, GlobalFont.font, new Vector2(150, 36), tabPos, UIWidget.Pivot.Center,uint.MaxValue ,UILabel.Effect.Outline, 0xFF065894, true, 32);
		GameObject txtNode = txtDeposit.gameObject;
		txtDeposit.depth = depth + 3;
		txtDeposit.text = tabText;
		// ResizeFreely lets the label grow to fit its text instead of clipping to 150x36.
		txtDeposit.overflowMethod = UILabel.Overflow.ResizeFreely;
		txtDeposit.effectDistance = new Vector2(1.5f, 1.5f);
		txtDeposit.spacingX = 1;
		txtDeposit.applyGradient = true;
		// The gradient runs from a pale top colour to a stronger bottom colour. Both are given as
		// channel/255 values.
		txtDeposit.gradientTop = new Color(206.0f/255.0f, 245.0f/255.0f, 1.0f, 1.0f);
		txtDeposit.gradientBottom =  new Color(112.0f / 255.0f, 219.0f / 255.0f, 1.0f, 1.0f);
		
		GameObject tabLight = NGUIComponentFactory.createSprite(txtNode, "tabLight", "title_light", 
		    new Vector3(100, 7, 0), new Vector3(0, -30.79326f, 0), -1);
		tabLight.GetComponent<UISprite>().depth = depth+4;
		
		// A button is added only when a callback exists, so tabs without a callback switch through
		// the toggle alone.
		if(null != clickCb)
		{
			UIButtonEx btn = txtNode.AddComponent<UIButtonEx>();
			btn.audioType = BtnAudioType.Btn_Audio_Tab;
			btn.onBtnClick = clickCb;
		}		
		
		// Left and Center tabs get an edge highlight at x = tabWidth/2 - 9, mirrored. Center and
		// Right tabs get one at the opposite edge. A Center tab gets both. For example, tabWidth
		// 200 places them at ±91.
		if(pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Left)
		{
			GameObject roundLight = NGUIComponentFactory.createSprite(txtNode, "roundLight", "bar_white", 
			    new Vector3(18, 64, 0), new Vector3(tabWidth*0.5f - 9f, -3.000488f, 0), -1);
			roundLight.transform.localScale = new Vector3(-1, 1, 1);
			roundLight.GetComponent<UISprite>().depth = depth+5;
		}
		
		if(pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
		{
			GameObject roundLight = NGUIComponentFactory.createSprite(txtNode, "roundLight", "bar_white", 
			    new Vector3(18, 64, 0), new Vector3(-(tabWidth*0.5f - 9f), -3.000488f, 0), -1);
			roundLight.GetComponent<UISprite>().depth = depth+5;
		}
		
		// Every tab except the first draws a divider at its left edge (-tabWidth/2), so one line
		// separates each pair of neighbouring tabs.
		if(pivot != UIWidget.Pivot.Left)
		{
			GameObject Line = NGUIComponentFactory.createSprite(txtNode, "line", "title_s", 
			    new Vector2(8, 60), new Vector3(-(tabWidth*0.5f), 0, 0), -1);
			Line.GetComponent<UISprite>().depth = depth+6;
		}
				
		var tabActiveSpr = tabActv.GetComponent<UISprite>();
		// The toggle sits on the label node and shows the bar as its active sprite. Tabs created
		// with the same group number switch each other off.
		var toggle = txtNode.AddComponent<UIToggle>();
		toggle.group = group;
		toggle.activeSprite = tabActiveSpr;
		// The label node shares the bar's position, so a collider sized to the bar's local size
		// makes the whole bar clickable.
		txtNode.AddComponent<BoxCollider>().size = tabActiveSpr.localSize;
		return toggle;
	}

    //---------------------------------------二级标签------------------------------

    /// <summary>
    /// 创建标签
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="pos">标签本节点坐标</param>
    /// <param name="width">标签总宽度</param>
    /// <param name="height">好友标签的高度</param>
    /// <param name="group">组号</param>
    /// <param name="tabText">文字</param>
    /// <param name="clickCb">标签函数</param>
    /// <param name="activeIndex">激活标签的索引</param>
    /// <param name="interval">两个标签的横向间隔</param>
    /// <param name="leftAndRightPadding">左右间距</param>
    /// <param name="isOneDelegate">是否只有一个函数</param>
    /// <returns></returns>
    public static UIToggle[] CreateStandardSecondTab(GameObject parent, Vector3 pos, float width, float height, int group, string[] tabText, Action<GameObject>[] clickCb, int activeIndex = 0, float interval = 0f, float leftAndRightPadding = 0f,bool isOneDelegate = false,string normalTabStr = kTabNorSprite,string activeTabStr = kTabSelectSprite,bool isActivr = true, int fontSize = 25)
    {
        // A null text array returns null before any widget is made.
        if (null == tabText) return null;

        float labelWidth = 0;//每个标签本身的宽度
        float positionOffset = 0;//每个标签中心距离容器本身中心的偏离量（注意：偏离量由左往右遍历的时候都是为负）

        int depth = -1;

        UIToggle[] toggleArr = new UIToggle[tabText.Length];

        // CalculateTagParameter fills labelWidth and positionOffset by ref from the total width,
        // padding, spacing and count. Tab i is then centered at positionOffset + (labelWidth +
        // interval) * i.
        NGUIUtil.CalculateTagParameter(width, leftAndRightPadding, interval, tabText.Length, ref labelWidth, ref positionOffset);

        GameObject tabParent = NGUIComponentFactory.createWidget(parent, "tabParent", pos);
        for (int i = 0,icnt = tabText.Length; i < icnt; i++)
        {
            // With isOneDelegate every tab gets clickCb[0], so clickCb must then hold at least one
            // entry. Otherwise index i is used when present, or null when it is not.
            GameObject toggleObj = CreateStandardSecondTab(tabParent, new Vector3(positionOffset + (labelWidth + interval) * i, 0, 0), new Vector3(labelWidth, height, 0), tabText[i], isOneDelegate ? clickCb[0] : (null != clickCb && clickCb.Length > i ? clickCb[i] : null), group, depth,normalTabStr,activeTabStr,isActivr, fontSize);
            // Takes the first tab's sprite depth so all later tabs share the same depth base.
            if (-1 == depth)
                depth = toggleObj.GetComponent<UISprite>().depth;
            toggleArr[i] = toggleObj.GetComponent<UIToggle>();
            // startsActive is read when the toggle starts, so only the activeIndex tab begins
            // checked. The value is not set immediately.
            if (activeIndex == i) toggleArr[i].startsActive = true;
        }
        return toggleArr;
    }

    /// <summary>
    /// 创建标签
    /// </summary>
    /// <param name="tabParent"></param>
    /// <param name="tagPos"></param>
    /// <param name="tagSize"></param>
    /// <param name="tagTxt"></param>
    /// <param name="onClick"></param>
    /// <param name="group"></param>
    /// <param name="depth"></param>
    /// <param name="normalTabStr"></param>
    /// <param name="activeTabStr"></param>
    /// <returns></returns>
    public static UnityEngine.GameObject CreateStandardSecondTab(UnityEngine.GameObject tabParent, UnityEngine.Vector3 tagPos, UnityEngine.Vector3 tagSize, string tagTxt, System.Action<UnityEngine.GameObject> onClick, int group, int depth = -1, string normalTabStr = kTabNorSprite, string activeTabStr = kTabSelectSprite, bool isActivr = true, int fontSize = 25)
    {
        //闲置状态的tag
        GameObject toggleObj = NGUIComponentFactory.createSprite(tabParent, string.Format("{0}_TabNor", tagTxt), normalTabStr, tagSize, tagPos, -1);
        // The normal-state sprite is the tab root. It gets a collider and a button directly, so
        // the whole tab area responds to clicks.
        UISprite tagSpr = toggleObj.GetComponent<UISprite>();
        tagSpr.type = UIBasicSprite.Type.Sliced;
        toggleObj.AddWidgetCollider();
        UIButtonEx btn = toggleObj.AddComponent<UIButtonEx>();
        btn.onBtnClick = onClick;


        // With -1 the sprite keeps its factory depth, and the child parts use offsets from it. The
        // updated depth stays local; the caller reads it back from the returned object's UISprite.
        if (-1 != depth)
        {
            tagSpr.depth = depth;
        }
        else
        {
            depth = tagSpr.depth;
        }

        // The normal label sits just above the normal sprite at depth+1.
        UILabel nomalLabel = NGUIComponentFactory.createLabel(toggleObj, "Label", GlobalFont.fontB, new Vector2(160, 36), new Vector3(0, -0.0001220703f, 0), UIWidget.Pivot.Center, uint.MaxValue, UILabel.Effect.Outline8, 0xFF9C5D18, true, fontSize);
        nomalLabel.text = tagTxt;
        // ResizeFreely lets the label grow beyond 160x36 to fit its text.
        nomalLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        nomalLabel.effectDistance = new Vector2(0, 2f);
        nomalLabel.depth = depth + 1;


        //激活状态的tag
        GameObject activeObj = NGUIComponentFactory.createSprite(toggleObj, "activeTab", activeTabStr, tagSize, new Vector3(0, 0, 0), -1);
        // The active sprite is a child of the root with the same size and center. At depth+2 it
        // covers the normal label whenever the toggle shows it.
        UISprite activeTagSpr = activeObj.GetComponent<UISprite>();
        activeTagSpr.type = UIBasicSprite.Type.Sliced;

        activeTagSpr.depth = depth + 2;

        // The arrow hangs below the active sprite at y -26.8, so it appears only together with the
        // active state.
        GameObject directObj = NGUIComponentFactory.createSprite(activeObj, "Sprite", "arrowdown1", new Vector3(32f, 24f, 0), new Vector3(0f, -26.8f, 0f), -1);
        directObj.GetComponent<UISprite>().depth = depth + 3;

        // isActivr false hides only the arrow. The active sprite and its label still appear when
        // the tab is selected.
        if (!isActivr)
        {
            directObj.gameObject.SetActive(false);
        }

        // The active label is a child of the active sprite, so it shows and hides with the
        // selected state. At depth+4 it draws above everything else in the tab.
        UILabel activeLabel = NGUIComponentFactory.createLabel(activeObj, "Label", GlobalFont.fontB, new Vector2(160, 36), new Vector3(-3.051758e-05f, 0.0001220703f, 0), UIWidget.Pivot.Center, 0xFF843F14, UILabel.Effect.None, 0xFF9C5D18, true, fontSize);
        activeLabel.text = tagTxt;
        activeLabel.effectDistance = new Vector2(0, 2f);
        activeLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        activeLabel.depth = depth + 4;

        // The UIToggle switches activeTagSpr on and off. Tabs created with the same group number
        // switch each other off.
        UIToggle toggle = toggleObj.AddComponent<UIToggle>();
        toggle.group = group;
        toggle.activeSprite = activeTagSpr;

        // Returns the root GameObject rather than the toggle. The list overload reads the UIToggle
        // and UISprite from it.
        return toggleObj;
    }

    /// <summary>
    /// 使用lua函数回调 创建标签
    /// </summary>
    /// <returns></returns>
    public static UIToggle[] CreateStandardLuaSecondTab(UnityEngine.GameObject parent, UnityEngine.Vector3 pos, float width, float height, int group,
        int fontSize, string[] tabText, LuaInterface.LuaFunction[] lua_func_arr)
    {
        // Builds one delegate per Lua function, so tab i gets lua_func_arr[i]. Arrays shorter than
        // tabText leave the extra tabs without callbacks.
        Action<GameObject>[] action_arr = new Action<GameObject>[lua_func_arr.Length];
        for (int i = 0, icnt = lua_func_arr.Length; i < icnt; i++)
        {
            LuaInterface.LuaFunction action = lua_func_arr[i];
            action_arr[i] = DelegateFactory.CreateDelegate(typeof(Action<GameObject>), action) as Action<GameObject>;
        }

        // The Lua form fixes the active index at 0, uses no spacing or padding, uses the default
        // sprites and shows the arrow.
        return CreateStandardSecondTab(parent, pos, width, height, group, tabText, action_arr, 0, 0f, 0f, false, kTabNorSprite, kTabSelectSprite, true, fontSize);
    }

    #region 显示公告窗口,唠叨

    public static UnityEngine.GameObject ShowMsgByScrollWindow(string msg, guiMouseClick callback = null)
    {
        // The notice window gets its own panel under s_gamePanel. The OK button destroys this
        // panel to close the window.
        GameObject scrollPanel = NGUIComponentFactory.createPanel(GlobalObjs.s_gamePanel, "scrollPanel", UnityEngine.Vector3.zero, false);

        // Builds a 800x600 standard dialog inside the panel, with its title taken from localized
        // string 1323.
        GameObject dlg = CreateStandardDlg(scrollPanel, new UnityEngine.Vector2(800, 600), new UnityEngine.Vector3(0, -38, 0), I18NS.GetStr(1323u));

        //创建按钮
        GameObject btn = NGUIComponentFactory.createImageButton(dlg, "OkBtn", "btn_1_yellow", "btn_1_yellow", "btn_1_yellow", "", new Vector2(194, 84), new UnityEngine.Vector3(0, -241, 0));
        btn.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
        //添加btn里的label
        UILabel btnLbl = NGUIComponentFactory.createLabel(btn, "OkBtnLabel", GlobalFont.font, new UnityEngine.Vector2(150, 34), new UnityEngine.Vector3(-4, 3, 0), UIWidget.Pivot.Center, 0xFFFFFEEA,
            UILabel.Effect.Outline, 0xFF6E3207, true, 34);
        // The button label uses localized string 410.
        btnLbl.text = I18NS.GetStr(410u);
        btnLbl.applyGradient = true;
        btnLbl.gradientBottom = new Color(1.0f, 0.9389452f, 0.6838235f, 1);
        // Destroy is deferred to the end of the frame, so the callback still receives a live
        // scrollPanel reference during this click.
        btn.AddComponent<UIButtonEx>().onBtnClick = (target) =>
        {
            if (scrollPanel != null)
            {
                GameObject.Destroy(scrollPanel);
            }

            if (callback != null)
                callback(scrollPanel);
        };

        // The message lives in a separate child panel so that clipping and dragging affect only
        // the text area.
        GameObject content = NGUIComponentFactory.createPanel(scrollPanel, "contentPanel", new Vector3(0, -21, 0), false);
        UILabel label = NGUIComponentFactory.createLabel(content, "TipsLabel", GlobalFont.font, new Vector2(600, 40), new Vector3(0, 0, 0), 40);
        // ResizeHeight makes label.height follow the wrapped text. That height then sets the drag
        // range below.
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.text = msg;
        // Clips the content to a 600x420 region that scrolls only vertically.
        UIScrollView scroll = NGUIClipAndDragManager.CreateClipAndDrag(content, new UnityEngine.Vector4(0, 0, 600, 420), UIScrollView.Movement.Vertical);
        // The drag range is 600 wide and as tall as the label, so longer messages can scroll
        // further.
        NGUIClipAndDragManager.SetDragRange(content, scroll, new Vector3(0, 0, 0), new Vector3(600, label.height, 0));

        return scrollPanel;
    }
    #endregion

    //创建标准弹出窗口
    public static UnityEngine.GameObject CreateStandardDlg(UnityEngine.GameObject parent, UnityEngine.Vector2 size,
        UnityEngine.Vector3 pos, string titleText)
    {
        // The short overload turns off the white background, the screen shade, panel mode and the
        // separate title panel, and passes no shade callback.
        return CreateStandardDlg(parent, size, pos, titleText, false, false, false, false,null);
    }

    //创建标准弹出窗口
    public static UnityEngine.GameObject CreateStandardDlg(UnityEngine.GameObject parent, UnityEngine.Vector2 size,
        UnityEngine.Vector3 pos, string titleText,bool ifCanCreateWhiteBg, bool withZhezhao = false, bool isPanel = false, bool titlePanel = false, System.Action<UnityEngine.GameObject> shadowClick = null)
    {
        // With isPanel the root is a new UIPanel at pos. Otherwise it is a widget moved 50 units
        // back in z. The visuals built below are the same in both branches.
        if (isPanel)
        {
            GameObject panel = NGUIComponentFactory.createPanel(parent, "standerDlgparent", pos);
            UIDepthMgr.AdjustPanelDepth(panel, DepthLevel.WindowUI);
            if (withZhezhao)
            {
                // The full-screen shade gets a collider to block touches behind the dialog. If
                // shadowClick is given, it also becomes a button, so a tap outside can close or
                // react.
                GameObject bg = NGUIComponentFactory.createSprite(panel, "zhezhao", "zhezhao", new Vector2(10000, 10000), Vector3.zero);
                bg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
                bg.AddWidgetCollider();
				if (null != shadowClick)
				{
					bg.AddComponent<UIButtonEx>().onBtnClick = shadowClick;
				}
            }
            GameObject dlg = NGUIComponentFactory.createSprite(panel, "Bg", "di_2", size, Vector3.zero);
            dlg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            // The dialog body has its own collider, so touches on the body hit it rather than
            // reaching the shade's shadowClick beneath.
            dlg.AddWidgetCollider();
            if(ifCanCreateWhiteBg)
            {
                // The inner white background is 30 narrower and 97 shorter than the dialog and
                // moved 29 down. For example, 800x600 gives 770x503.
                GameObject bgdi = NGUIComponentFactory.createSprite(panel, "Bg", "di_1", new Vector2(size.x-30,size.y-97), new Vector3(0, -29, 0));
                bgdi.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            }


            // The title bar sits at the top edge, y = size.y/2 - 33, and is 2 units wider than the
            // dialog. A height of 600 puts it at y 267.
            GameObject titlebg = NGUIComponentFactory.createSprite(dlg, "titleBarBg", "title_1", new Vector2((size.x) + 2, 74),
                new Vector3(0, size.y / 2 - 33, 0));
            titlebg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            NGUIComponentFactory.createSprite(titlebg, "title_light", "title_light",
                new Vector2(100, 7), new Vector3(0, -30.7f, 0));

            // Corner ornaments sit at x = ±(size.x - 82)/2 and y = -(size.y - 54)/2. For 800x600
            // that is ±359 and -273. The left one is mirrored.
            GameObject t2 = NGUIComponentFactory.createSprite(dlg, "dlgLeft", "di_lh", new Vector2(76, 40),
                new Vector3(-(size.x - 82) / 2, -(size.y - 54) / 2, 0));
            t2.transform.localScale = new Vector3(-1, 1, 1);
            GameObject t3 = NGUIComponentFactory.createSprite(dlg, "dlgLeft", "di_lh", new Vector2(76, 40),
                new Vector3((size.x - 82) / 2, -(size.y - 54) / 2, 0));
            // The title label is centered on the title bar's y and uses ResizeFreely, so long
            // titles widen rather than clip.
            UILabel label = NGUIComponentFactory.createLabel(dlg, "lbl", GlobalFont.font, new Vector2(278, 34), new Vector3(0, size.y / 2 - 33, 0), UIWidget.Pivot.Center, uint.MaxValue,
                UILabel.Effect.Outline, 0xFF065894, true, 36);
            label.text = titleText;
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.effectDistance = new Vector2(1.5f, 1.5f);
            label.spacingX = 1;
            label.applyGradient = true;
            label.gradientTop = new Color(206.0f / 255.0f, 245.0f / 255.0f, 1.0f, 1.0f);
            label.gradientBottom = new Color(112.0f / 255.0f, 219.0f / 255.0f, 1.0f, 1.0f);


            return panel;
        }
        else
        {
            // The -50 z offset moves the widget root toward the camera relative to pos.
            GameObject dlgParent = NGUIComponentFactory.createWidget(parent, "standerDlgparent", pos + new Vector3(0, 0, -50));
            UIDepthMgr.AdjustPanelDepth(dlgParent, DepthLevel.WindowUI);
            if (withZhezhao)
            {
                GameObject bg = NGUIComponentFactory.createSprite(dlgParent, "zhezhao", "zhezhao", new Vector2(10000, 10000), Vector3.zero);
                bg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
                bg.AddWidgetCollider();
                if (null != shadowClick)
                {
                    bg.AddComponent<UIButtonEx>().onBtnClick = shadowClick;
                }
            }
            GameObject dlg = NGUIComponentFactory.createSprite(dlgParent, "Bg", "di_2", size, Vector3.zero);
            dlg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            dlg.AddWidgetCollider();
            if (ifCanCreateWhiteBg)
            {
                GameObject bgdi = NGUIComponentFactory.createSprite(dlgParent, "Bg", "di_1", new Vector2(size.x - 30, size.y - 97), new Vector3(0, -29, 0));
                bgdi.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            }
            GameObject titlebg = NGUIComponentFactory.createSprite(dlg, "titleBarBg", "title_1", new Vector2((size.x) + 2, 74),
                new Vector3(0, size.y / 2 - 33, 0));
            titlebg.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            NGUIComponentFactory.createSprite(titlebg, "title_light", "title_light",
                new Vector2(100, 7), new Vector3(0, -30.7f, 0));

            GameObject t2 = NGUIComponentFactory.createSprite(dlg, "dlgLeft", "di_lh", new Vector2(76, 40),
                new Vector3(-(size.x - 82) / 2, -(size.y - 54) / 2, 0));
            t2.transform.localScale = new Vector3(-1, 1, 1);
            GameObject t3 = NGUIComponentFactory.createSprite(dlg, "dlgLeft", "di_lh", new Vector2(76, 40),
                new Vector3((size.x - 82) / 2, -(size.y - 54) / 2, 0));

            
            UILabel label = NGUIComponentFactory.createLabel(dlg, "lbl", GlobalFont.font, new Vector2(278, 34), new Vector3(0, size.y / 2 - 33, 0), UIWidget.Pivot.Center, uint.MaxValue,
                    UILabel.Effect.Outline, 0xFF065894, true, 36);
            label.text = titleText;
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.effectDistance = new Vector2(1.5f, 1.5f);
            label.spacingX = 1;
            label.applyGradient = true;
            label.gradientTop = new Color(206.0f / 255.0f, 245.0f / 255.0f, 1.0f, 1.0f);
            label.gradientBottom = new Color(112.0f / 255.0f, 219.0f / 255.0f, 1.0f, 1.0f);


            return dlgParent;
        }
    }
	
	/// <summary>
	/// Creates a 1x1 widget at the parent's origin and gives the URL to a PlayerHeadCreater
	/// component. The returned object is the container, and the image is built by that component.
	/// </summary>
	public static GameObject CreatePlayerHead(GameObject parent, string url)
	{
		GameObject obj = CreateWidget(parent, "playerHead", Vector3.zero);
		var creater= obj.AddComponent<PlayerHeadCreater>();
		creater.StartLoadHeadIconAndCreate(url);
		return obj;
	}

    /// <summary>
    /// Frame and picture sizes are always equal for each size: 108 for Big, 95 for Middle and 60
    /// for Small. Any other value falls back to 108.
    /// </summary>
    public static void getPicFrameSize(PicFrameSize sizeType,out int frameSize,out int picSize){
        switch(sizeType)
        {
            case PicFrameSize.Big:
                frameSize = 108;
                picSize = 108;
                break;
            case PicFrameSize.Middle:
                frameSize = 95;
                picSize = 95;
                break;
            case PicFrameSize.Small:
                frameSize = 60;
                picSize = 60;
                break;
            default:
                frameSize = 108;
                picSize = 108;
                break;
        }
    }
	//创建玩家头像
	public static GameObject CreatePlayerImage(UnityEngine.GameObject parent, string url, 
        Vector3 localPos, PicFrameSize size,bool withFrame = true,int nobleLevel = 0,int loginCenter = 0)
	{
        // Only picSize is used here. It becomes a uniform size vector for PlayerHeadCreater, for
        // example (60, 60, 60) for Small.
        int frameSize=0,picSize=0;
        getPicFrameSize(size,out frameSize,out picSize);
		GameObject obj = NGUIComponentFactory.createWidget(parent,"playerHead",localPos);
        var creater = obj.AddComponent<PlayerHeadCreater>();
		creater.StartLoadHeadIconAndCreate(url,Vector3.one*picSize);
		return obj;
	}
	
	//创建玩家头像按钮
	public static GameObject CreatePlayerImageBtn(UnityEngine.GameObject parent, string url, 
        Vector3 localPos, PicFrameSize size, bool withFrame = true, int nobleLevel = 0, int gameCenter=0)
	{
        // Adds a collider sized to the picture on top of CreatePlayerImage, so the head can
        // receive clicks. For example, Middle gives a 95-unit cube.
        int frameSize = 0, picSize = 0;
		getPicFrameSize(size,out frameSize,out picSize);
		GameObject playerHead = CreatePlayerImage(parent,url,localPos,size,withFrame,nobleLevel,gameCenter);
		playerHead.AddComponent<BoxCollider>().size = Vector3.one*picSize;
        return playerHead;
    }

    /// <summary>
    /// 为lua准备的
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="url"></param>
    /// <param name="localPos"></param>
    /// <param name="size"></param>
    /// <param name="vipType"></param>
    /// <param name="withFrame"></param>
    /// <param name="nobleLevel"></param>
    /// <param name="gameCenter"></param>
    /// <returns></returns>
    public static UnityEngine.GameObject CreatePlayerImageBtnEx(UnityEngine.GameObject parent, string url,
        Vector3 localPos, int size, int vipType, bool withFrame = true, int nobleLevel = 0, int gameCenter = 0)
    {
        // The int is cast straight to PicFrameSize. A value outside the enum falls to the 108
        // default in getPicFrameSize.
        return CreatePlayerImageBtn(parent, url, localPos, (PicFrameSize)size, withFrame, nobleLevel, gameCenter);
        
    }

   

    #region 标准静态对话框
    /// <summary>
    /// Holds the standard dialogs that are currently shown. A dialog is added when it is attached
    /// and removed through the close callback passed to InitDlg.
    /// </summary>
    private static List<GameObject> m_newStandardDlgList = new List<GameObject>();
    public static GameObject CreateNewStandardDlg(StandardDlgType dlgType, GameObject parent,
        Vector3 pos,string titleText,string contentText,bool horseLamp, bool withCloseBtn,
        int btnCnt, string blueBtnText, guiMouseClick blueBtnCb,
        string yellowBtnText, guiMouseClick yellowBtnCb, guiMouseClick closeBtnCb, guiMouseClick shadowCb,
        bool selfDestroy,NGUIText.Alignment aligment = NGUIText.Alignment.Automatic)
    {
        // dlg is captured by the action closure below, so the closure sees the instance assigned
        // after the prefab is instantiated.
        GameObject dlg = null;
        bool showLoading = false;
        // Attaches, positions, registers and initializes the dialog. It runs only after the prefab
        // instance exists.
        Action action = () =>
        {
            if (showLoading)
            {
                DestroyWaitLoadingPanel();
            }
            
            // With no parent the new dialog is destroyed and never registered.
            if (null == parent)
            {
                GameObject.Destroy(dlg);
                return;
            }
            
            m_newStandardDlgList.Add(dlg);
            dlg.transform.parent = parent.transform;
            dlg.transform.localScale = Vector3.one;
            // Places the dialog 80 units closer in z than the requested position.
            dlg.transform.localPosition = pos + new Vector3(0, 0, -80);

            // Either the depth manager puts the dialog at the window level, or the dialog takes
            // NGUI's next free panel depth above all others.
            if(UIDepthMgr.s_useUiDepthMgr)
            {
                UIDepthMgr.AdjustPanelDepth(dlg, DepthLevel.WindowUI);
            }
            else
            {
                dlg.GetComponent<UIPanel>().depth = UIPanel.nextUnusedDepth;
            }

            StandarDlgMaker dlgMaker = dlg.GetComponent<StandarDlgMaker>();
            // The extra callback removes the dialog from the tracked list when the dialog reports
            // it is done. The Contains check keeps a repeated call harmless.
            dlgMaker.InitDlg(titleText, contentText, withCloseBtn, btnCnt, blueBtnText, blueBtnCb,
                yellowBtnText, yellowBtnCb, closeBtnCb, shadowCb, () =>
                    {
                        if (m_newStandardDlgList.Contains(dlg))
                            m_newStandardDlgList.Remove(dlg);
                    }, selfDestroy, aligment);

            // horseLamp forces layer 19 onto every descendant. Otherwise the whole dialog takes
            // its new parent's layer so the parent's camera draws it.
            if (horseLamp)
            {
                UnityUtils.changeAllDescendant(dlg.transform, 19); //UI层
            }
            else
            {
                UnityUtils.changeAllDescendant(dlg.transform, dlg.transform.parent.gameObject.layer);
            }

        };

        int gameResId;
        // Picks the prefab id from the dialog type. Any unlisted type falls back to the default
        // dialog prefab.
        switch (dlgType)
        {
            case StandardDlgType.Default:
                gameResId = (int) ResourceManager.GameResID.DlgDefault;
                break;
            case StandardDlgType.BigBtn:
                gameResId = (int)ResourceManager.GameResID.DlgBigButton;
                break;
            case StandardDlgType.TwiceConfig:
                gameResId = (int)ResourceManager.GameResID.DlgTwiceConfig;
                break;
            default:
                gameResId = (int)ResourceManager.GameResID.DlgDefault;
                break;
        }
        // If the instance exists, it is set up at once. If it is null, a wait-loading panel with
        // localized text 2109 is shown, showLoading is set so the action clears that panel, and
        // the method returns null.
        dlg = ResourceManager.instance.Instantiate<GameObject>((int)gameResId);
        if(null != dlg)
        {
            action();
        }
        else
        {
            showLoading = true;
            CreateWaitLoadingPanel(Vector3.zero, parent, true, true, I18NS.GetStr(2109u),
                false, false, true);
        }
        return dlg;
    }

    public static GameObject CreateNewStandardDlg(GameObject parent,
        Vector3 pos, string titleText, string contentText, bool horseLamp, bool withCloseBtn,
        string yellowBtnText, guiMouseClick yellowBtnCb)
    {
        // One yellow button only: btnCnt 1, empty blue text and no blue, close or shade callback.
        return CreateNewStandardDlg(parent, pos, titleText, contentText, horseLamp, withCloseBtn, 1, string.Empty, (guiMouseClick)null, yellowBtnText, yellowBtnCb, null, null);
    }
    public static GameObject CreateNewStandardDlg(GameObject parent,
    Vector3 pos, string titleText, string contentText, bool horseLamp, bool withCloseBtn,
    int btnCnt, string blueBtnText, guiMouseClick blueBtnCb,
    string yellowBtnText, guiMouseClick yellowBtnCb, guiMouseClick closeBtnCb, guiMouseClick shadowCb)
    {
        // Uses the Default prefab with selfDestroy true and passes null for the shade callback.
        return CreateNewStandardDlg(StandardDlgType.Default, parent, pos, titleText, contentText,
            horseLamp, withCloseBtn, btnCnt, blueBtnText, blueBtnCb, yellowBtnText, yellowBtnCb,
            closeBtnCb, null, true);
    }
    /////旧版的lua标准对话框直接调用NGUIFactory.CreateNewStandardDlg接口，故在NGUIFactory这里提供CreateNewStandardDlgLua接口分离处理
    //创建New标准弹出窗口[lua静态对话框]
    public static GameObject CreateNewStandardDlgLua(string contentText, string leftBtnText, guiMouseClick leftBtnClickCb, string rightBtnText, guiMouseClick rightBtnClickCb)
    {
        // Shows a two-button dialog on s_gamePanel titled with localized string 39, on the
        // horseLamp layer and without a close button. The left button maps to the blue slot and
        // the right button to the yellow slot.
        return CreateNewStandardDlg(GlobalObjs.s_gamePanel, Vector3.zero,
            I18NS.GetStr(39u), contentText, true, false, 2, leftBtnText, leftBtnClickCb, rightBtnText, rightBtnClickCb,
            null, null);
    }

    //创建New标准弹出窗口[CommonUi.lua中的CheckMessageBox函数]
    public static GameObject CreateNewStandardDlgLua5(GameObject parent, string titleText, 
        string contentText, string yellowBtnText, guiMouseClick yellowBtnCb)
    {
        // Single-button form centered at the parent's origin, on the parent's layer, without a
        // close button.
        Vector3 pos = Vector3.zero;
        bool horseLamp = false;
        bool withCloseBtn = false;
        return CreateNewStandardDlg(parent, pos, titleText, contentText, horseLamp, withCloseBtn,yellowBtnText, yellowBtnCb);
    }
    
    //创建New标准弹出窗口[CommonUi.lua中的DoubleCheckMessageBox函数]
    public static GameObject CreateNewStandardDlgLua7(GameObject parent, string titleText,
        string contentText, string blueBtnText, guiMouseClick blueBtnCb, string yellowBtnText, guiMouseClick yellowBtnCb)
    {
        // Two-button form, blue then yellow, centered on the parent, on the parent's layer and
        // without a close button.
        Vector3 pos = Vector3.zero;
        bool horseLamp = false;
        bool withCloseBtn = false;
        int btnCnt = 2;
        return CreateNewStandardDlg(parent, pos, titleText, contentText, horseLamp, withCloseBtn,
            btnCnt, blueBtnText, blueBtnCb, yellowBtnText, yellowBtnCb,
            null, null);

    }
    #endregion

    #region 创建标准按钮
    public static GameObject CreateStandardBtn(GameObject parent, Vector3 pos, BtnColor btnColor, BtnSize btnSizeType, string btnText, Action<GameObject> cb, string iconSpr, string iconText)
    {
        // Yellow is the starting style, so a color outside the switch still gets the yellow sprite
        // and colors.
        string btnSprite = "btn_1_yellow";
        var effectColor = new Color(254f / 255f, 243f / 255f, 107f / 255f, 255f / 255f);
        var outlineColor = new Color(0.603f, 0.337f, 0.074f);
        // Each color sets the sprite, the bottom gradient color of the label and its outline
        // color.
        switch (btnColor)
        {
            case BtnColor.Yellow:
                btnSprite = "btn_1_yellow";
                effectColor = new Color(254f / 255f, 243f / 255f, 107f / 255f, 1);
                outlineColor = new Color(0.603f, 0.337f, 0.074f);
                break;

            case BtnColor.Blue:
                btnSprite = "btn_1_blue";
                effectColor = new Color(204f / 255f, 244f / 255f, 250f / 255f, 1);
                outlineColor = new Color(0f, 0.447f, 0.521f);
                break;

            case BtnColor.Green:
                btnSprite = "btn_1_green";
                effectColor = new Color(204f / 255f, 250f / 255f, 213f / 255f, 1);
                outlineColor = new Color(0.156f, 0.498f, 0f);
                break;

            case BtnColor.Purple:
                btnSprite = "btn_1_purple";
                effectColor = new Color(228f / 255f, 204f / 255f, 250f / 255f, 255f / 255f);
                outlineColor = new Color(0.419f, 0.058f, 0.78f);
                break;

            case BtnColor.Gray:
                btnSprite = "btn_1_gray";
                effectColor =  Color.white;
                outlineColor = new Color(0.345f, 0.345f, 0.345f);
                break;
        }

        // Middle (160x80, font 30) is the fallback for unlisted sizes.
        Vector2 btnSize = new Vector2(160, 80);
        int fontSize = 30;
        switch (btnSizeType)
        {
            case BtnSize.Large:
                btnSize = new Vector2(270, 88);
                fontSize = 36;
                break;
            case BtnSize.Big:
                btnSize = new Vector2(200, 80);
                fontSize = 26;
                break;
            case BtnSize.Middle:
                btnSize = new Vector2(160, 80);
                fontSize = 30;
                break;
            case BtnSize.Small:
                // Small switches to the btn_3 sprite family. Only Blue also changes its outline
                // color, so other colors keep the outline picked above.
                btnSize = new Vector2(118, 52);
                fontSize = 24;
                switch (btnColor)
                {
                    case BtnColor.Yellow:
                        btnSprite = "btn_3_yellow";
                        break;
                    case BtnColor.Blue:
                        btnSprite = "btn_3_darkblue";
                        outlineColor = new Color(0.062f, 0.4f, 0.709f);
                        break;
                    case BtnColor.Green:
                        btnSprite = "btn_3_green";
                        break;
                    case BtnColor.Purple:
                        btnSprite = "btn_3_purple";
                        break;
                    case BtnColor.Gray:
                        btnSprite = "btn_3_gray";
                        break;
                }
                break;
            case BtnSize.Mini:
                btnSize = new Vector2(60, 44);
                // Mini uses one btn_mini sprite for every color and ignores the color's sprite
                // choice.
                btnSprite = "btn_mini";
                fontSize = 20;
                break;
        }

        GameObject board = NGUIComponentFactory.createImageButton(parent, "btn", btnSprite,
          btnSprite, btnSprite, string.Empty, btnSize, pos);
        // Only Small and Big sprites are sliced. Other sizes stretch the whole image to btnSize.
        if (btnSizeType == BtnSize.Small || btnSizeType == BtnSize.Big)
            board.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
        // The callback is set even when null, so a button without a callback still gets a
        // UIButtonEx.
        board.AddComponent<UIButtonEx>().onBtnClick = cb;

        UILabel btnLabel;
        // For non-Mini buttons the label starts 0 wide, and ResizeFreely lets it grow to fit
        // btnText.
        if(btnSizeType != BtnSize.Mini)
        {
            btnLabel = NGUIComponentFactory.createLabel(board, "btnLbl", GlobalFont.font,
              new Vector2(0, 36), new Vector3(0, 2, 0), fontSize);
            btnLabel.text = btnText;
            btnLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            btnLabel.effectDistance = new Vector2(1.5f, 1.5f);
            btnLabel.effectStyle = UILabel.Effect.Outline;
            btnLabel.applyGradient = true;
            btnLabel.color = Color.white;

            btnLabel.effectColor = outlineColor;
            btnLabel.gradientBottom = effectColor;
        }
        else
        {
            // Mini buttons use a fixed 42x20 label with a preset outline color and font size 20
            // instead of the color's gradient and outline.
            btnLabel = NGUIComponentFactory.createLabel(board, "btnLbl", GlobalFont.font,
              new Vector2(42, 20), new Vector3(0, 2.5f, 0), UIWidget.Pivot.Center, uint.MaxValue,
                UILabel.Effect.Outline, 4281095799, true, 20);
            btnLabel.text = btnText;
            btnLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        

        // With an icon, the icon and its amount label sit on the left, and the main label shifts
        // right to x 54.16 so the two do not overlap.
        if (!string.IsNullOrEmpty(iconSpr))
        {
            NGUIComponentFactory.createSprite(board, "icon", iconSpr, new Vector2(40, 40),
              new Vector3(-62.3f, 2, 0f));
            UILabel iconLbl = NGUIComponentFactory.createLabel(board, "iconLbl", GlobalFont.fontB,
              new Vector2(68, 26), new Vector3(-12.3f, 1, 0f), UIWidget.Pivot.Center,uint.MaxValue,
                UILabel.Effect.Outline, 4288304659, true, 26);

            iconLbl.text = iconText;
            iconLbl.effectDistance = new Vector2(1.5f, 1.5f);
            iconLbl.applyGradient = true;

            iconLbl.effectColor = outlineColor;
            iconLbl.gradientBottom = effectColor;

            if (null != btnLabel)
                btnLabel.transform.localPosition = new Vector3(54.16f, 2, 0);

        }

        return board;
    }
    
    public static GameObject CreateStandardBtn(GameObject parent, Vector3 pos, BtnColor btnColor, BtnSize btnSize, string btnText, Action<GameObject> cb)
    {
        return CreateStandardBtn(parent, pos, btnColor, btnSize, btnText, cb, string.Empty, string.Empty);
    }
    public static GameObject CreateStandardPicFrame(GameObject parent, Vector3 pos, PicFrameSize frameSizeType,
        string backIconSpr, string frontIconSpr, string text, bool isFontB, Action<GameObject> clickCb,int depth = -1)
    {
        // Forwards with Rarity.None, which takes the default branch of GetPicFrameStyle.
        return CreateStandardPicFrame(parent, pos, frameSizeType, Rarity.None, backIconSpr, frontIconSpr, text,
            isFontB, clickCb, depth);
    }
    
	public static GameObject CreateStandardPicFrame(GameObject parent, Vector3 pos, PicFrameSize frameSizeType
		, Rarity rarity, string backIconSpr, string frontIconSpr, string text, bool isFontB, Action<GameObject> clickCb,int depth = -1)
	{
		// A null parent returns null before any sprite is made.
		if(null == parent) return null;
        int frameSize=0,picSize=0;
        getPicFrameSize(frameSizeType, out frameSize, out picSize);
        string iconBgSpr,textBgSpr;
		Color textBgColor;
        getPicFrameSpriteName(frameSizeType, rarity,out iconBgSpr, out textBgSpr, out textBgColor);
        // Big and Middle set their own label background offsets. Small keeps the initial value but
        // never draws text.
        Vector3 textBgOffset = new Vector3(-1, -30, 0);

        switch (frameSizeType)
        {
            case PicFrameSize.Big:
                textBgOffset = new Vector3(-1, -30, 0);
                break;
            case PicFrameSize.Middle:
                textBgOffset = new Vector3(13, -22, 0);
                break;
        }

        GameObject frame = NGUIComponentFactory.createSprite(parent, "picFrame", iconBgSpr, Vector2.one * frameSize, pos, depth);
        // Only a positive depth is used as a base: back icon at depth+1, front icon at depth+2.
        // For example, depth 10 gives 11 and 12. Zero or negative passes -1 and leaves the choice
        // to the factory.
        int iconDepth = (depth > 0) ? (depth + 1) : -1;
        if(!string.IsNullOrEmpty(backIconSpr))
        {
            NGUIComponentFactory.createSprite(frame, "backIcon", backIconSpr, Vector3.one * picSize, new Vector3(0, 1, 0), iconDepth);
        }

        iconDepth = (depth > 0) ? (depth + 2) : -1;
		if(!string.IsNullOrEmpty(frontIconSpr))
		{
            // The front icon is 12% larger than the picture. For example, Big gives 108 * 1.12 =
            // 120.96.
            NGUIComponentFactory.createSprite(frame, "frontIcon", frontIconSpr, Vector3.one * 1.12f * picSize, new Vector3(0, 1, 0), iconDepth);
		}
		// Text is drawn only for Big and Middle frames, and only when it is non-empty.
		if(!string.IsNullOrEmpty(text) && frameSizeType != PicFrameSize.Small)
		{
			GameObject bg = NGUIComponentFactory.createSprite(frame, "textBg", textBgSpr, 
				frameSizeType == PicFrameSize.Big ? new Vector2(88, 24) : new Vector2(42, 20),textBgOffset);
			UISprite bgSlc = bg.GetComponent<UISprite>();
			bgSlc.type =  UIBasicSprite.Type.Sliced;
            bgSlc.color = textBgColor;
			
			// Big frames center the text in an 88x24 background. Middle frames right-align it at x
			// 18 in a 42x20 background.
			UILabel textLabel = NGUIComponentFactory.createLabel(bg, "textLbl", GlobalFont.coBlueFont, 
			    new Vector2(70,50), frameSizeType == PicFrameSize.Big ? new Vector3(0, 0, 0) : new Vector3(18, 0, 0),  frameSizeType == PicFrameSize.Big ? UIWidget.Pivot.Center : UIWidget.Pivot.Right, 
				uint.MaxValue, UILabel.Effect.None, 4279520628, true, 20);
			textLabel.text = text;
            textLabel.effectDistance = new Vector2(-3f, 1.5f);
            // ShrinkContent scales long text down to fit 70x50 instead of overflowing the
            // background.
            textLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			textLabel.spacingX = -3;
            textLabel.useFloatSpacing = true;
		}
		if(null != clickCb)
		{
			// NGUIUtil.MakeButton wires the click callback onto the frame sprite only when a
			// callback is given.
			NGUIUtil.MakeButton(frame, clickCb);
		}
		return frame;
	}

    //设置图片框颜色
    public static void getPicFrameSpriteName(PicFrameSize sizeType, Rarity rarity, out string iconBgSpr, out string textBgSpr, out Color textBgColor)
	{
        // Unpacks the fields of a PicFrameStyle into out parameters for callers that use separate
        // values.
        PicFrameStyle style = GetPicFrameStyle(sizeType, rarity);
        iconBgSpr = style.iconBgSpr;
        textBgSpr = style.textBgSpr;
        textBgColor = style.textBgColor;
	}

    /// <summary>
    /// Picks the style for a Big frame.
    /// </summary>
    public static PicFrameStyle GetPicFrameStyle(Rarity rarity)
    {
        return GetPicFrameStyle(PicFrameSize.Big, rarity);
    }

    public static PicFrameStyle GetPicFrameStyle(PicFrameSize sizeType, Rarity rarity)
    {
        PicFrameStyle style = new PicFrameStyle();
        // Middle frames use a different text background sprite. Every other size uses the white
        // one.
        style.textBgSpr = ((sizeType == PicFrameSize.Middle ? "frame_numbg2" : "frame_whitebg"));
        // Each rarity from S to D sets its own background sprite, text background color and label
        // outline color. Any other value, including Rarity.None, uses the default branch.
        switch(rarity)
        {
            case Rarity.S:
                style.iconBgSpr = "di_jin";
                style.textBgColor = new Color32(228, 198,  0, 255);
                style.textEffectColor = new Color32(129, 68,  20, 255);
                break;
            case Rarity.A:
                style.iconBgSpr = "di_puple";
                style.textBgColor = new Color32(178, 56, 255, 255);
                style.textEffectColor = new Color32( 93, 3,154, 255);
                break;
            case Rarity.B:
                style.iconBgSpr = "di_blue";
                style.textBgColor = new Color32(10, 120, 186, 255);
                style.textEffectColor = new Color32(23, 79,118, 255);
                break;
            case Rarity.C:
                style.iconBgSpr = "di_green";
                style.textBgColor = new Color32(0, 222, 16, 255);
                style.textEffectColor = new Color32(22, 77,64, 255);
                break;
            case Rarity.D:
                style.iconBgSpr = "di_white";
                style.textBgColor = new Color32( 180, 181, 180, 255 );
                style.textEffectColor = new Color32(55, 66, 79, 255);
                break;
            default:
                // Default frames depend on size: Small gets frame_little and other sizes get
                // frame_da.
                style.iconBgSpr = ((sizeType == PicFrameSize.Small ?  "frame_little" : "frame_da"));
                style.textBgColor = new Color32(0, 158, 255, 255);
                style.textEffectColor = new Color32(20, 77, 116, 255);
                break;
        }
        return style;
    }
    
    //设置图片框颜色
    public static void SetPicFrameStyle(Rarity rarity, UISprite iconBgSpr, UISprite textBgSpr, UILabel textLabel)
	{
        // This form assumes a Big frame and passes false, so the text background keeps its sprite
        // and only its color changes.
        PicFrameStyle style = GetPicFrameStyle(PicFrameSize.Big, rarity);
        ApplyPicFrameStyle(style, iconBgSpr, textBgSpr, textLabel, false);
    }

    public static void SetPicFrameStyle(PicFrameSize sizeType, Rarity rarity, UISprite iconBgSpr, UISprite textBgSpr, UILabel textLabel)
    {
        PicFrameStyle style = GetPicFrameStyle(sizeType, rarity);
        // This form also swaps the text background sprite to the one for the given size.
        ApplyPicFrameStyle(style, iconBgSpr, textBgSpr, textLabel, true);
    }

    /// <summary>
    /// Each target is checked for null on its own, so a caller can restyle only the parts it has.
    /// </summary>
    private static void ApplyPicFrameStyle(PicFrameStyle style, UISprite iconBgSpr, UISprite textBgSpr, UILabel textLabel, bool shouldSetTextBgSpr)
    {
        if (iconBgSpr != null)
            iconBgSpr.spriteName = style.iconBgSpr;
        if (textBgSpr != null)
        {
            if(shouldSetTextBgSpr)
                textBgSpr.spriteName = style.textBgSpr;
            textBgSpr.color = style.textBgColor;
        }  

        if (textLabel != null) textLabel.effectColor = style.textEffectColor;
    }
    /// <summary>
    /// The int is cast to PicFrameSize. Unlike ApplyPicFrameStyle, this method also looks up the
    /// atlas for the new background sprite, so switching to a sprite from another atlas still
    /// renders. Both objects must carry a UISprite.
    /// </summary>
    public static void SetPicFrame(int size, Rarity rarity, GameObject bgSlc, GameObject txtBgSlc)
	{
        string iconBgSpr,textBgSpr;
        Color textBgColor;
        getPicFrameSpriteName((PicFrameSize)size, rarity, out iconBgSpr, out textBgSpr, out textBgColor);
        UISprite spr = bgSlc.GetComponent<UISprite>();
        spr.spriteName = iconBgSpr;
        spr.atlas = SpriteAtlasManager.instance.getAtlas(iconBgSpr);

        spr = txtBgSlc.GetComponent<UISprite>();
        spr.color = textBgColor;
    }
    #endregion

    #region 创建稀有度标示
    /// <summary>
    /// Sizes the corner mark from the frame size and offsets it toward the top-left. For example,
    /// Big gives a 64x64 mark at (-38, 38). Small and any unlisted size share the 36-unit layout.
    /// </summary>
    public static GameObject CreateStandardRarityMark(GameObject parent, PicFrameSize frameSizeType, Rarity rarity)
    {
        int cornerPicLen = 0;
        Vector3 offset = Vector3.zero;
        switch (frameSizeType)
        {
            case PicFrameSize.Big:
                cornerPicLen = 64;
                offset = new Vector3(-38, 38, 0);
                break;
            case PicFrameSize.Middle:
                cornerPicLen = 48;
                offset = new Vector3(-28, 28, 0);
                break;
            case PicFrameSize.Small:
            default:
                cornerPicLen = 36;
                offset = new Vector3(-21, 21, 0);
                break;
        }

        return CreateStandardRarityMark(parent, new Vector2(cornerPicLen, cornerPicLen), offset, rarity);
    }

    public static GameObject CreateStandardRarityMark(GameObject parent, Vector2 size, Vector3 pos, Rarity rarity)
    {
        // Each rarity from S to C has its own mark. D and every other value, including
        // Rarity.None, get qua_d.
        string sprName;
        switch (rarity)
        {
            case Rarity.S:
                sprName = "qua_s";
                break;
            case Rarity.A:
                sprName = "qua_a";
                break;
            case Rarity.B:
                sprName = "qua_b";
                break;
            case Rarity.C:
                sprName = "qua_c";
                break;
            case Rarity.D:
            default:
                sprName = "qua_d";
                break;
        }
        return NGUIComponentFactory.createSprite(parent, "rarity", sprName,
            new Vector2(size.x, size.y), pos);
    }
    #endregion

    public static void ReqSendInviteFriend(string title = "", string content = "")
    {
    }

}
