/*
 * Runs the life cycle of UI panels and keeps a registry of them by id. BasePanel is a state
 * machine: Show advances it from Empty through Initialized and StartShow to OnShow, calling
 * subclass hooks and optional Lua functions in a fixed order. Hide either tears it back to Empty
 * or, with destroy false, parks it off-screen as DieAway so a later Show can revive it. Panels
 * register with the PanelMgr singleton in Awake and leave it in OnDestroy. PanelMgr builds panel
 * objects from a hidden UIPanel template and forwards show, hide and activate requests by id.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using LuaFramework;

public class BasePanel : MonoBehaviour
{
	public enum PanelState:int
	{
		Empty = 0,
		Initializing,
		Initialized,
		StartShow,
		OnShow,
		Hide,
		DieAway,
	}

	PanelState			m_state;	
	public PanelState state
	{
		get{ return m_state; }
	}

	/// <summary>
	/// Stays true until the first StartShow step and is never reset by Hide, so OnFirstShow runs
	/// once per component even across hide and show cycles.
	/// </summary>
	bool				m_firstShow;
	List<UIPanel>		m_list;
	int					m_curMaxDepth;

	protected bool		m_isDestroy;
	public bool			isDestroy
	{
		get{ return m_isDestroy; }
	}

	//panel离开时是否默认销毁加载panel.(默认true)
	protected bool		m_destroyLoadingPanel = true;  

	bool				m_playBgMusicToggle;

	protected virtual int panelID
	{
		get{ return -1;	}
	}

	protected virtual int depth
	{
		get{ return -1;	}
	}

	protected virtual bool isPopPanel
	{
		get{ return false;	}
	}

	/// <summary>
	/// The first read returns the panel's base depth and stores it, and later reads count up from
	/// there: with depth 10, the reads give 10, 11, 12.
	/// </summary>
	public int nextUnusedDepth{
		get {
			return m_curMaxDepth = (m_curMaxDepth == int.MinValue) ? depth : ++m_curMaxDepth;
		}
	}

	public int GetPanelID(){
		return panelID;
	}


	#region 执行Lua方法
    LuaFunction luaOnShow;
    LuaFunction luaOnHide;
	LuaFunction luaRegistEvent;
	LuaFunction luaUnRegistEvent;

	/// <summary>
	/// Looks up the Lua functions moduleName.OnShow, OnHide, RegistEvent and UnRegistEvent. Any
	/// field left null is skipped where Show or Hide would call it.
	/// </summary>
	public void InitLuaModuleCb (string moduleName)
	{
        LuaManager lm = LuaManager.instance;

        string onShowFunc = moduleName + ".OnShow";
        luaOnShow = lm.GetFunction(onShowFunc, false);

        string onHideFunc = moduleName + ".OnHide";
        luaOnHide = lm.GetFunction(onHideFunc, false);

        string registerFunc = moduleName + ".RegistEvent";
        luaRegistEvent = lm.GetFunction(registerFunc, false);
		
        string unRegistFunc = moduleName + ".UnRegistEvent";
        luaUnRegistEvent = lm.GetFunction(unRegistFunc, false);
    }
	#endregion

	#region events

	/// <summary>
	/// This runs when the component is added, so the panel is registered and hidden before any Show
	/// call. Because the state is Empty, Hide here only deactivates the object and calls
	/// OnResetHide.
	/// </summary>
	protected virtual void Awake()
	{
		PanelMgr.instance.addPanel(this.panelID, this);

		m_state = PanelState.Empty;

		Hide ();

		m_firstShow = true;
		m_curMaxDepth = int.MinValue;

		m_list = new List<UIPanel> ();
	}

	protected virtual void Start ()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnApplicationPause(bool pauseStatus)
	{
	}

	protected virtual void OnApplicationFocus(bool focusStatus)
	{
	}

	#endregion

	#region 显示隐藏
	
	/// <summary>
	/// Each case advances one stage, and the method re-enters itself through OnLoadFinish. From
	/// Empty the state becomes Initialized, then OnLoadFinish sets StartShow and calls Show again,
	/// which sets OnShow and runs OnFirstShow (first time only), OnBeforeShow, Lua then C# event
	/// registration, OnShow and the Lua OnShow. A panel in the Hide state is only reactivated and
	/// refreshed, and a DieAway panel goes through ReBirth.
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive(true);
		ArrayList resList = null;
		if (m_state == PanelState.Empty) {
			if (resList == null || resList.Count == 0)
            {
			    m_state = PanelState.Initialized;
            }
		}

		switch (m_state) {
		case PanelState.Empty:
			{
				OnLoadRes ();
				m_state = PanelState.Initializing;
				loadRes (resList);
			}
			break;
		case PanelState.Initialized:
			{
				OnLoadFinish ();
			}
			break;
		case PanelState.StartShow:
			{
				m_state = PanelState.OnShow;
				if(m_firstShow)
				{
					m_firstShow = false;
					OnFirstShow();
				}

				OnBeforeShow();
				// A panel fully hidden while it was DieAway still sits at z 10000, so the position
				// is reset here.
				this.gameObject.transform.localPosition = new Vector3(0,0,0);

                if(null != this.luaRegistEvent) {
                    this.luaRegistEvent.Call();
                }
				RegistEvent();

				OnShow();
					
				if(null != this.luaOnShow) {
                    this.luaOnShow.Call(this.gameObject);
			    }
			}
			break;
		case PanelState.Hide:
			{
				m_state = PanelState.OnShow;
				SetPanelActive (true);
				RefreshUI ();
			}
			break;
		case PanelState.DieAway:
			{
				ReBirth();
			}
			break;
		}

	}

	public bool IsOnShow(){
		return m_state == PanelState.OnShow;
	}

	//destroy : 强制销毁，比如剧情并发
	public void Hide( bool destroy = true)
	{
        m_playBgMusicToggle = false;
		// With destroy true, the teardown hooks run only if the panel got past Empty, and Lua and
		// C# events are unregistered in the reverse order of Show. The object is deactivated and
		// reset to Empty in every case, so the next Show runs OnShow again but not OnFirstShow.
		if (destroy) {
			if (m_state != PanelState.Empty) {
				UnRegistEvent(); 
                if (null != this.luaUnRegistEvent) {
			        this.luaUnRegistEvent.Call();
                }
				OnHide ();
                if (null != this.luaOnHide) {
                    this.luaOnHide.Call();
                }
				FreeAssets (); 
				OnAfterHide ();
			}
            this.gameObject.SetActive(false);
			m_state = PanelState.Empty;
			OnResetHide ();
		} else {
			DieAway ();
		}
	}
	#endregion

	/// <summary>
	/// m_isDestroy is set first so that a batchComplete arriving later logs a warning instead of
	/// showing the panel. Unity removes the object afterwards, and OnDestroy then unregisters it.
	/// </summary>
	public void Destroy()
	{
		m_isDestroy = true;
		GameObject.Destroy (this.gameObject);
	}

	#region 子面板

	public void AddPanel(UIPanel uipanel)
	{
		m_list.Add (uipanel);
	}

	/// <summary>
	/// Lowers by one the depth of the removed panel and of each panel after it. It then records the
	/// last list entry's depth as the highest in use before removing the panel. A panel not in the
	/// list changes nothing.
	/// </summary>
	public void RemovePanel(UIPanel uipanel)
	{
		int listCount = m_list.Count;
		for (int i = 0; i < listCount; i++) 
		{
			if(uipanel == m_list[i])
			{
				for(int j = i; j < listCount; j++)
				{
					m_list[j].depth--;
				}
				m_curMaxDepth = m_list[m_list.Count - 1].depth;
				break;
			}
		}
		m_list.Remove (uipanel);
	}
	#endregion

	#region 操作函数

	//返回要加载的文件列表，注意这里的A路径
	protected virtual ArrayList GetAssets()
	{
		return null;
	}

	protected virtual void FreeAssets()
	{
	}

	protected virtual void OnCheckLoadReources(int count)
	{
	}

	/// <summary>
	/// Throws unless the state is Initialized, then moves the panel to StartShow and re-enters Show
	/// to finish displaying it.
	/// </summary>
	protected virtual void OnLoadFinish ()
	{
		if (m_state != PanelState.Initialized)
		{
			throw new Exception("OnLoadFinish PanelState must be PanelState.Initialized");
		}
		
		m_state = PanelState.StartShow;

		Show ();
	}

	protected virtual void OnFirstShow()
	{
	}

    /// <summary>
    /// Showing from the Hide state and ReBirth call only RefreshUI, so CreateUI runs once per full
    /// show from Empty.
    /// </summary>
    protected virtual void OnShow()
    {
        CreateUI();
        RefreshUI();
    }

	public virtual void SetPanelActive(bool active)
	{
		if(!active)
		{
			m_state = PanelState.Hide;
		}
		else
		{
			m_state = PanelState.OnShow;
		}
    }
		
	protected virtual void CreateUI()
	{
	}

    protected virtual void RefreshUI()
	{
	}

	protected virtual void OnLoadRes()
	{
	}

	protected virtual void OnBeforeShow()
	{
	}

	protected virtual void OnHide() {
	}

    protected virtual void OnAfterHide() {
    }

	protected virtual void OnResetHide() {
	}


    /// <summary>
    /// Acts only while the panel is OnShow: it moves the panel to z 10000 and restarts the
    /// coroutine that deactivates it two seconds later, unless Show has revived it meanwhile.
    /// Events stay registered while the panel is parked.
    /// </summary>
    public void DieAway()
	{
		if (m_state == PanelState.OnShow) {
			this.gameObject.transform.localPosition = new Vector3(0, 0, 10000);
			m_state = PanelState.DieAway;
			StopCoroutine("DealySetActiveFlase");

			StartCoroutine("DealySetActiveFlase");
			OnDieAway();
		}        
	}

	protected virtual void OnDieAway(){
        
	}

	protected virtual void OnReBirth(){
		
	}
	#endregion

    #region 事件监听
    protected virtual void RegistEvent()
	{
	}
	
    protected virtual void UnRegistEvent()
	{
	}
	
    protected void Regist(string type, MyEventHandler handler)
	{
		EventDispatcher.instance.Regist (type, handler);
	}
	
    protected void UnRegist(string type, MyEventHandler handler)
	{
		EventDispatcher.instance.UnRegist (type, handler);
	}
	
    protected void DispatchEvent(string evt, params object[] objs)
	{
		EventDispatcher.instance.DispatchEvent (evt, objs);
	}
	#endregion

	/// <summary>
	/// Cancels the pending deactivation, returns the object to the origin and marks it OnShow. It
	/// only refreshes, without rebuilding the UI or registering events again.
	/// </summary>
	public void ReBirth()
	{
		StopCoroutine("DealySetActiveFlase");
        this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		m_state = PanelState.OnShow;
		OnReBirth();
		RefreshUI();
	}

	protected virtual void OnDestroy ()
	{		
		PanelMgr.instance.removePanel (this.panelID);
	}

	#region 内部工具
	
	void loadRes(ArrayList resList)
	{
	}

	IEnumerator DealySetActiveFlase()
	{
		yield return new WaitForSeconds(2);
		if (m_state == PanelState.DieAway) {
            gameObject.SetActive(false);
		}
	}
	#endregion

	#region 资源加载回调

	public void batchStart()
	{
	}

	public void batchError(string error)
	{
	}

	/// <summary>
	/// Acts only while Initializing, so a late or repeated completion is ignored. Otherwise it
	/// marks the panel Initialized and continues Show unless Destroy was called.
	/// </summary>
	public void batchComplete()
	{
		if (m_state ==  PanelState.Initializing) {
			m_state = PanelState.Initialized;
			if (!m_isDestroy) {
				Show();
			}
			else {
				GameLogger.LogWarning ("panel maybe destroyed, name, " + this.ToString());
			}
		}	                              
	}
	#endregion 
}

public class PanelMgr
{
	public static PanelMgr instance
	{
		get{
			if(m_instance == null)
			{
				m_instance = new PanelMgr();
			}
			return m_instance;
		}
	}
	private static PanelMgr m_instance;
	private static GameObject mPanelGameObject;
	protected Dictionary<int, BasePanel> m_panelMap = new Dictionary<int, BasePanel>();

	public void addPanel(int panelId, BasePanel panel)
	{
		if (m_panelMap.ContainsKey(panelId)) {
			m_panelMap.Remove(panelId);
			m_panelMap.Add(panelId, panel);
		} else {
			m_panelMap.Add(panelId, panel);
		}
	}

	public void removePanel(int panelId)
	{
		if (m_panelMap.ContainsKey(panelId)) {
			m_panelMap.Remove(panelId);
		}
	}


	/// <summary>
	/// The new component's Awake registers it under its own panelID, not under the panelId passed
	/// here. A later lookup finds it only when the two match.
	/// </summary>
	public BasePanel ShowPanel<T>(int panelId) where T : BasePanel
	{
		BasePanel panel = getPanel (panelId);
		if (panel == null) {
			GameObject panelObj = CreateEmptyPanel (GlobalObjs.s_gamePanel, typeof(T).ToString());
			panel = (T)panelObj.AddComponent<T>();
		}
		panel.Show ();
		return panel;
	}

	/// <summary>
	/// A plain BasePanel has panelID -1, so it is registered again under panelId and bound to its
	/// Lua module before its first Show.
	/// </summary>
	public BasePanel ShowPanelForLua(int panelId, string moduleName)
	{
		BasePanel panel = getPanel(panelId);
		if (panel == null) {
			GameObject panelObj = CreateEmptyPanel(GlobalObjs.s_gamePanel, moduleName);
			panel = panelObj.AddComponent<BasePanel>();
			addPanel(panelId, panel);
			panel.InitLuaModuleCb(moduleName);
		}
		panel.Show ();
		return panel;
	}

	public T GetOrCreatePanel<T>(int panelId) where T : BasePanel
	{
		T panel = (T)getPanel (panelId);
		if (panel == null) {
			GameObject panelObj = CreateEmptyPanel (GlobalObjs.s_gamePanel, typeof(T).ToString());
			panel = panelObj.AddComponent<T>();
		}
		return panel;
	}

	public BasePanel hidePanel(int panelId , bool destroy = true)
	{
		BasePanel panel = getPanel (panelId);
		if(panel != null)
		{
			panel.Hide( destroy );
		}
		return panel;
	}

	public void ActivePanel(int panelId, bool active)
	{
		BasePanel panel = getPanel (panelId);
		if (panel != null) {
			panel.SetPanelActive( active );
		}
	}

	/// <summary>
	/// Fully hides every registered panel that is active or parked as DieAway. The keys are copied
	/// first because entries are removed inside the loop. Any exception is logged and ends the
	/// pass.
	/// </summary>
	public void HideAllPanel()
	{
		try {
            Dictionary<int, BasePanel>.KeyCollection keyCol = m_panelMap.Keys;
            int[] result = new int[keyCol.Count];
            m_panelMap.Keys.CopyTo(result, 0);
            for (int i = 0; i < result.Length;i++) {
                BasePanel panel = null;
                if (m_panelMap.TryGetValue(result[i], out panel))
                {
                    // Unity's overloaded equality makes a destroyed panel compare equal to null,
                    // so stale entries are dropped here.
                    if (null == panel) {
                        m_panelMap.Remove(result[i]);
                    }
                    else if (panel.gameObject != null)
                    {
						if(panel.gameObject.activeSelf || panel.state == BasePanel.PanelState.DieAway)
						{
							panel.Hide();
						}
					}
				}
			}
		}
		catch(Exception ex)
        {
            if (null == m_panelMap)
            {
                GameLogger.LogNattierBlue("m_panelMap == null");
            }
            else
            {
                GameLogger.LogError(ex.Message);
            }
        }
    }

	public BasePanel getPanel(int panelId)
	{
		BasePanel panel = null;
		m_panelMap.TryGetValue (panelId, out panel);
		return panel;
	}

    public void clearAll() {
		if (m_panelMap != null) {
			m_panelMap.Clear();
		}
    }

    /// <summary>
    /// Returns an enabled UIPanel object placed under parent with scale, position and layer set to
    /// match, or null if parent is null. With followParentDepth, the depth is one above the nearest
    /// parent UIPanel (5 gives 6); otherwise NGUI's next unused depth is used.
    /// </summary>
    public static GameObject CreateEmptyPanel(GameObject parent, string windowName, bool followParentDepth = false)
    {
        if (parent == null)
        {
            return null;
        }

        int depth = 0;
        if (followParentDepth)
        {
            depth = NGUITools.FindInParents<UIPanel>(parent).depth+1;
        }
        else
        {
            depth = UIPanel.nextUnusedDepth;
        }


        GameObject go = PanelClone();

        go.name = windowName;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localScale = Vector3.one;

        UIPanel panel = go.GetComponent<UIPanel>();
        panel.enabled = true;
        panel.depth = depth;
        go.name = windowName;
        t.localPosition = Vector3.zero;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// Builds the template once as a disabled, zero-scaled UIPanel so it never draws, then
    /// instantiates a copy on every call.
    /// </summary>
    static GameObject PanelClone()
    {
        if (mPanelGameObject == null)
        {
            UIPanel p = NGUITools.AddChild<UIPanel>(GlobalObjs.s_gamePanel);
            mPanelGameObject = p.gameObject;
            mPanelGameObject.name = "PanelForClone";
            mPanelGameObject.transform.localScale = Vector3.zero;
            p.enabled = false;
        }
        GameObject go = GameObject.Instantiate(mPanelGameObject);
        return go;
    }
}
