/*
 * Sets up and exposes an SDK layer whose calls go out to Java classes and whose answers come back
 * as JSON strings. ST.Init builds one TalsaVelManger, which creates the receiver GameObject,
 * starts the WeChat and optional Alipay SDKs, builds the feature objects and wires login events to
 * the info and location objects. Replies arrive at CallbackRecv, are queued, and are handled one
 * per frame in Update. CallbackMgr then decodes each reply and dispatches it to the callbacks
 * registered under its function id and callback id. HttpReqObj, UrlBuilder and Util provide HTTP
 * GET/POST and query-string building, and DelayCallObj runs an action after a delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace TalsaVel
{

    /// <summary>
    /// Owns the feature objects; its public properties return null until Init has run.
    /// </summary>
    internal class TalsaVelManger
    {
        private IWxSdk mWxSdk;
        private StLogin mLogin;
        private StMyInfo mMyInfo;
        private StPay mPay;
        private StShare mShare;
        private StLbs mLbs;

        public TalsaVelManger()
        {
            
        }

        public ILogin login { get { return mLogin; } }
        public IMyInfo myInfo { get { return mMyInfo; } }
        public IShare share { get { return mShare; } }
        public IPay pay { get { return mPay; } }
        public ILbs lbs { get { return mLbs; } }

        public void Init()
        {
            // The receiver object survives scene loads, so replies from the Java side can still
            // reach its CallbackRecv after a scene change; it is created before any SDK call that
            // expects a reply.
            GameObject o = new GameObject("TalsaVel");
            GameObject.DontDestroyOnLoad(o);
            TalsaVelApiAdapter.Init(o);

            // WxSdk.instance already calls Init on a new instance, so this runs Init a second
            // time; for WxSdkAndroid that just resets the stored login state again.
            mWxSdk = WxSdk.instance;
            mWxSdk.Init();

            // Alipay is optional: the null check lets setup continue without it, and SetAlipay
            // below receives whatever was found, null included.
            var alipaySdk = AlipaySdk.instance;
            if (alipaySdk != null) {
                alipaySdk.Init();
            }

            mLogin = new StLogin(mWxSdk);
            mMyInfo = new StMyInfo();
            mShare = new StShare(mWxSdk);
            mPay = new StPay(mWxSdk);
            // StLbs.Create may return null, which is why the location bindings below are guarded.
            mLbs = StLbs.Create();

            mPay.SetAlipay(alipaySdk);
            
            //=========
            // 绑定
            mLogin.onLoginFinish += mMyInfo.HandleOnLoginFinish;
            // A token refresh goes to the same handler as a fresh login, so the info object
            // updates the same way in both cases.
            mLogin.onRefreshTokenFinish += mMyInfo.HandleOnLoginFinish;
            mLogin.onLogout += mMyInfo.HandleOnLogout;

            if (mLbs != null)
            {
                mLogin.onLoginFinish += mLbs.HandleOnLoginFinish;
                mLogin.onRefreshTokenFinish += mLbs.HandleOnRefreshTokenFinish;
                mLogin.onLogout += mLbs.HandleOnLogoutFinish;
                // Location query results flow into the info object; this binding exists only when
                // a location object was created.
                mLbs.onQueryMyLocation += mMyInfo.HandleOnQueryMyLocation;
            }   
        }

    }

}






namespace TalsaVel
{

internal class StShare : IShare
{
	private IWxSdk mWxSdk;

	public StShare(IWxSdk wxSdk)
	{
		mWxSdk = wxSdk;
	}

	public void ShareText (WxShareScene scene, string text, string desc, Action<IShareResult> onFinish)
	{
			mWxSdk.ShareText (scene, text, desc, onFinish);
	}

	public void SharePic (WxShareScene scene, string title, string desc, byte[] picData, Action<IShareResult> onFinish)
	{
			mWxSdk.SharePic (scene, title, desc, picData, onFinish);
	}

	public void ShareUrl (WxShareScene scene, string url, string title, string desc, byte[] thumbPicData, Action<IShareResult> onFinish)
	{
			mWxSdk.ShareUrl (scene, url, title, desc, thumbPicData, onFinish);
	}
}

}


namespace TalsaVel
{

/// <summary>
/// Static entry point. Init runs once through s_inited, and the properties stay null until it has
/// run. Only four of the manager's five interfaces are copied; myInfo is not exposed here.
/// </summary>
public class ST
{
    private static bool s_inited;
    private static TalsaVelManger mgr = null;

    // interface
    public static ILogin login { get; private set; }
    public static IShare share { get; private set; }
    public static IPay pay { get; private set; }
    public static ILbs lbs { get; private set; }

    public static void Init()
    {
        if (s_inited)
        {
            return;
        }
        
        mgr = new TalsaVelManger();
        mgr.Init();

        login = mgr.login;
        share = mgr.share;
        pay = mgr.pay;
        lbs = mgr.lbs;
        
        // Set last, so if mgr.Init throws, a later call to Init tries again.
        s_inited = true;
    }
}

}


namespace TalsaVel
{

/// <summary>
/// Routes decoded replies to C# callbacks. mFuncTab maps each function id to an ItemCol holding its
/// callbacks. Within a column, id 0 marks a static callback that stays registered, -1 marks a once
/// callback, and positive ids are handed out one per AddFunc call.
/// </summary>
internal class CallbackMgr
{
    public delegate void Callback(Hashtable json);

    //======================
    // 回调函数表
    private static Dictionary<int, object> mFuncTab = new Dictionary<int, object>();

    //===========
    // 回调函数节点
    private class ItemCol
    {
        private class Item
        {
            public CallbackMgr.Callback cb;
            public int callbackId;
        };

        /// <summary>
        /// Per-column counter for positive ids: the first AddFunc returns 1 and the next returns 2,
        /// and ids are not reused after removal.
        /// </summary>
        private int callbackIdIdx = 0;
        private ArrayList arr = new ArrayList();

        /// <summary>
        /// An item runs when its id is 0, equals callbackId, or callbackId is -1, so a reply id of
        /// -1 runs every item. An exception from one callback is logged and the rest still run.
        /// imax is read before the loop, so items added by a callback are not called in this pass.
        /// Example: with a static item and AddFunc items 1 and 2, a reply with id 2 runs the static
        /// item and item 2, then removes item 2.
        /// </summary>
        public void Call(int callbackId, Hashtable json)
        {
            for (int i = 0, imax = arr.Count; i < imax; i++)
            {
                Item item = (Item)arr[i];
                if (item == null) { continue; }

                if (item.callbackId == 0 || item.callbackId == callbackId || callbackId == -1)
                {
                    try
                    {
                        item.cb(json);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }

            // A reply with id 0 reaches only static items and removes nothing.
            if (callbackId == 0) { return; }
            //===========
            // 移除一次回调列表
            for (int i = arr.Count - 1; i >= 0; i--)
            {
                Item item = (Item)arr[i];
                if (item == null) { continue; }

                if (item.callbackId == 0) { continue; }
                // Static items are skipped here. Every item with the reply's id is removed, and so
                // is every once item (-1), whether or not it ran; a reply id of -1 clears all
                // non-static items.
                if (item.callbackId == callbackId || item.callbackId == -1 || callbackId == -1)
                {
                    arr.Remove(item);
                }
            }
        }

        /// <summary>
        /// Returns a new positive id that the caller passes to the Java side so the reply can be
        /// matched; a null callback returns -1 and registers nothing.
        /// </summary>
        public int AddFunc(Callback cb)
        {
            if (cb == null) { return -1; }
            callbackIdIdx++;
            Item item =  new Item();
            item.callbackId = callbackIdIdx;
            item.cb = cb;
            arr.Add(item);

            return item.callbackId;
        }

		/// <summary>
		/// Static items get id 0 and run for every reply to this function id until removed through
		/// Remove.
		/// </summary>
		public void AddStaticFunc(Callback cb)
		{
			if (cb == null) { return; }
			Item item = new Item();
			item.callbackId = 0;
			item.cb = cb;
			arr.Add(item);
		}

        public void AddOnceFunc(Callback cb)
        {
            if (cb == null) { return; }
            Item item = new Item();
            item.callbackId = -1;
            item.cb = cb;
            arr.Add(item);
        }

        public void RemoveById(int callbackId)
        {
            // Id 0 is ignored, so static items can only be removed by delegate through Remove.
            if (callbackId == 0) { return; }

            for (int i = arr.Count - 1; i >= 0; i--)
            {
                Item item = (Item)arr[i];
                if (item == null) { continue; }

                if (item.callbackId != 0 && item.callbackId == callbackId)
                {
                    arr.Remove(item);
                }
            }
        }

        public void Remove(Callback cb)
        {
            if (cb == null) { return; }

            for (int i = arr.Count - 1; i >= 0; i--)
            {
                Item item = (Item)arr[i];
                if (item == null) { continue; }

                // Delegate equality compares target and method, so a new delegate wrapping the
                // same method on the same object also matches.
                if (item.cb == cb)
                {
                    arr.Remove(item);
                }
            }
        }
        
    }

    //===========
    private static ItemCol FindOrNewItemCol(CallbackFuncId funcId)
    {
        // Creates the column on first registration, so registering under a function id never fails
        // for lack of a column.
        int funcid = (int)funcId;
        ItemCol col = FindCol(funcid);
        if (col == null)
        {
            col = new ItemCol();
            mFuncTab[funcid] = col;
        }

        return col;
    }

    private static ItemCol FindCol(int funcid)
    {
        object v = null;
        if (!mFuncTab.TryGetValue(funcid, out v))
        {
            return null;
        }

        return (ItemCol)v;
    }

    /// <summary>
    /// A reply for a function id with no registrations is logged and dropped.
    /// </summary>
    private static void CallFunc(int funcid, int callbackId, Hashtable json)
    {
        ItemCol col = FindCol(funcid);
        if (col == null)
        {
            Debug.Log("TalsaVel call c# func FAIL: not found funcid" + funcid);
            return;
        }
        col.Call(callbackId, json);
    }

    //=============
    // 添加回调函数
    public static int AddFunc(CallbackFuncId funcId, Callback cb)
    {
        // -99 signals a null callback; ids issued by a column start at 1.
        if (cb == null) { return -99; }
        ItemCol col = FindOrNewItemCol(funcId);
        return col.AddFunc(cb);
    }

    public static void AddStaticFunc(CallbackFuncId funcId, Callback cb)
    {
        if (cb == null) { return; }
        ItemCol col = FindOrNewItemCol(funcId);
        col.AddStaticFunc(cb);
    }

    /// <summary>
    /// Returns the fixed value -100 rather than an id from the column; callers pass this value to
    /// the Java side as their callback id.
    /// </summary>
    public static int AddOnceFunc(CallbackFuncId funcId, Callback cb)
    {
        if (cb == null) { return -99; }
        ItemCol col = FindOrNewItemCol(funcId);
        col.AddOnceFunc(cb);
        return -100;
    }

    public static void RemoveById(CallbackFuncId funcId, int callbackId)
    {
        ItemCol col = FindCol((int)funcId);
        if (col != null)
        {
            col.RemoveById(callbackId);
        }
    }

    public static void Remove(CallbackFuncId funcId, Callback cb)
    {
        ItemCol col = FindCol((int)funcId);
        if (col != null)
        {
            col.Remove(cb);
        }
    }

    /// <summary>
    /// The message must decode to a JSON object that carries the function id key; otherwise it is
    /// logged as an error and dropped. Without the callback id key the id defaults to 0, which
    /// reaches only static callbacks. The (int) unboxing casts succeed only if the decoder stored
    /// those values as int; any other type throws InvalidCastException.
    /// </summary>
    public static void HandleOnMsg(string msg)
    {
        Debug.Log("HandleOnMsg:msg=" + ((msg == null) ? "<null>" : msg));
        Hashtable json = (Hashtable)MiniJSON.jsonDecode(msg);
        if (json == null)
        {
			Debug.LogError("TalsaVel.CallbackManager Decode Json Fail msg:" + ((msg == null) ? "<null>" : msg));
            return;
        }
        if (!json.ContainsKey("sdsdkfuncid"))
        {
			Debug.LogError("TalsaVel.CallbackManager Json Had NOT sdsdkfuncid msg:" + ((msg == null) ? "<null>" : msg));
            return;
        }
        int funcid = (int)(json["sdsdkfuncid"]);
        int callbackId = 0;
        if (json.ContainsKey("stsdkcbid"))
        {
            callbackId = (int)json["stsdkcbid"];
        }
        Debug.Log("bef CallFunc:msg=" + funcid + " cbid:" + callbackId);
        CallFunc(funcid, callbackId, json);
    }
}

}


namespace TalsaVel
{

/// <summary>
/// Receives raw reply strings and hands them to CallbackMgr from Update on the main thread.
/// </summary>
internal class CallbackRecv : MonoBehaviour
{
    private Queue mMsgQueue = new Queue();
    private System.Object mMsgQueueLock = new System.Object();

    /// <summary>
    /// Only queues the message; the lock guards the queue between this enqueue and the dequeue in
    /// Update.
    /// </summary>
    private void OnTalsaVelRecvMsg(string msg)
    {
        Debug.Log("CallbackRecv:msg=" + ((msg == null) ? "<null>" : msg));
        lock (mMsgQueueLock)
        {
            mMsgQueue.Enqueue(msg);
        }
    }

    // java log 获取消息
    private void OnJavaLog(string msg)
    {
		Debug.Log("javalog:" + ((msg == null) ? "<null>" : msg));
    }

    // Update is called once per frame
    void Update()
    {
        // At most one message is handled per frame, so a burst of five replies takes five frames
        // to dispatch. Processing happens outside the lock, so a slow callback does not hold up
        // enqueuing.
        string msg = null;
        lock (mMsgQueueLock)
        {
            if (mMsgQueue.Count > 0)
            {
                msg = (string)mMsgQueue.Dequeue();
            }
        }
        if (msg != null)
        {
            ProcessMsg(msg);
        }
    }

    void ProcessMsg(string msg)
    {
        CallbackMgr.HandleOnMsg(msg);
    }
    
}

}


namespace TalsaVel
{

public class TalsaVelApiAdapter
{
    static readonly string jcalssName = "com.valmevio.talsavel.TalsaVelApi";
    private static AndroidJavaClass jclass;

	[DllImport ("__Internal", EntryPoint = "TalsaVel_Adapter_Init")]
	private static extern void TalsaVel_Adapter_Init(string gameObjName);

    
    public static void Init(GameObject sdkReceiveObject)
    {
        // A null argument gets a fresh persistent receiver object; TalsaVelManger passes its own
        // object instead.
        if (sdkReceiveObject == null)
        {
            sdkReceiveObject = new GameObject("TalsaVelRcvObj");
            GameObject.DontDestroyOnLoad(sdkReceiveObject);
        }

        sdkReceiveObject.AddComponent<CallbackRecv>();

        // This name is what the Java side receives in ApiInit, so the receiver is identified by
        // the object's name at this moment.
        String gameObjName = sdkReceiveObject.name;

        _Init(gameObjName);
        AppMisc.Init();
    }

    static void _Init(string gameObjName)
    {
        GetJClass().CallStatic("ApiInit", gameObjName);
    }


    /// <summary>
    /// Creates the Java class handle once and reuses it for every later call.
    /// </summary>
    static AndroidJavaClass GetJClass()
    {
        if (jclass == null)
        {
            jclass = new AndroidJavaClass(jcalssName);
        }
        return jclass;
    }

}

}


namespace TalsaVel
{

/////=====================
/// 简易调用封装
/// 
internal class DelayCallObj : MonoBehaviour
{
    private Action cb;
    private float delaytime;
    private float curTime;

    /// <summary>
    /// Creates a new GameObject per call; a null action returns null and schedules nothing.
    /// </summary>
    public static DelayCallObj Call(Action cb, float delaytime)
    {
        if (cb == null) { return null; }

        GameObject o = new GameObject("TalsaVel.DelayCallObj");
        DelayCallObj obj = o.AddComponent<DelayCallObj>();
        obj.cb = cb;
        obj.delaytime = delaytime;
        return obj;
    }
    
    /// <summary>
    /// Time accumulates from the first Update, so a delay of 0 or less fires on the first frame.
    /// The finally block destroys the object even if the action throws, so the action runs at most
    /// once. The object is not marked DontDestroyOnLoad, so a scene load before the delay elapses
    /// destroys it without running the action.
    /// </summary>
    void Update()
    {
	    curTime += Time.deltaTime;
        if (curTime >= delaytime)
        {
            try
            {
                cb();
            }
            finally
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }
}

}


namespace TalsaVel
{

/// <summary>
/// Runs one HTTP request per temporary GameObject and reports the outcome once as (error, text).
/// </summary>
public class HttpReqObj : MonoBehaviour
{
	public delegate void Callback(string error, string text);

	private HttpReqObj.Callback mOnFinish = null;
	private WWW mWWW;

	public static void Request(HttpMethod method, string url, WWWForm postData, HttpReqObj.Callback onFinish)
	{
		
		if (string.IsNullOrEmpty(url))
		{
			throw new ArgumentException("url is empty");
		}

		GameObject o = new GameObject("TalsaVel.HttpReqObj");
		HttpReqObj obj = o.AddComponent<HttpReqObj>();
		obj.mOnFinish = onFinish;

		// The WWW request starts as soon as it is constructed; Start only waits for it to
		// complete.
		WWW www = null;
		if (method == HttpMethod.GET) {
			www = new WWW(url);
		} else if (method == HttpMethod.POST) {
			www = new WWW(url, postData);
		}
		obj.mWWW = www;
	}

	/// <summary>
	/// mOnFinish is cleared before it is invoked, so the callback runs once. Destroy takes effect
	/// at the end of the frame, so the callback still runs on a live component.
	/// </summary>
	void Finish(string err, string txt)
	{
		var onFinish = mOnFinish;
		mOnFinish = null;
		GameObject.Destroy(this.gameObject);
		if (onFinish != null) {
			onFinish (err, txt);
		}
	}

	IEnumerator Start()
    {
        yield return mWWW;
        // A non-empty error takes precedence: the callback gets the error and null text; otherwise
        // it gets a null error and the body text.
        if (!string.IsNullOrEmpty(mWWW.error))
        {
			Finish (mWWW.error, null);
			yield break;
        }
		Finish(null, mWWW.text);
    }

}

}


namespace TalsaVel
{
    
public class UrlBuilder
{
	private StringBuilder sb;
	private bool isFirstParam;

	public UrlBuilder(string url_start)
	{
		sb = new StringBuilder ();
		isFirstParam = true;
		sb.Append (url_start);
	}

	public UrlBuilder Append(string s) {
		sb.Append (s);
		return this;
	}

	/// <summary>
	/// The first parameter gets "?" and later ones get "&amp;", even if the starting URL already
	/// has a query. Only the value is escaped; the name goes in as given.
	/// </summary>
	public UrlBuilder AddParam(string name, string val)
	{
		if (isFirstParam) {
			isFirstParam = false;
			sb.Append ("?");
		} else {
			sb.Append ("&");
		}

		sb.Append (name).Append ("=").Append (WWW.EscapeURL(val));
		return this;
	}

	public UrlBuilder AddParam2(string name, string val) {
		if (string.IsNullOrEmpty (val)) {
			return this;
		}
		return AddParam(name, val);
	}

	public override string ToString() {
		return sb.ToString ();
	}

}

}


namespace TalsaVel
{

public class Util
{
	/// <summary>
	/// Passes straight through to HttpReqObj.Request; an empty url throws ArgumentException there
	/// before any object is created.
	/// </summary>
	public static void HttpRequest(HttpMethod method, string url, WWWForm postData, HttpReqObj.Callback onFinish)
	{
		HttpReqObj.Request (method, url, postData, onFinish);
	
	}



    /// <summary>
    /// 构建url字符串
    /// 示例：BuildUrl("http://xxx.com/path",  "k","v") = "http://xxx.com/path?k=v"
    /// 
    /// </summary>
    /// <param name="baseUrl"></param>
    /// <param name="kvpairs"></param>
    /// <returns></returns>
    public static string BuildUrl(string baseUrl, params string[] kvpairs)
    {
        if (string.IsNullOrEmpty(baseUrl))
        {
            throw new ArgumentException("BuildUrl:baseUrl is Empty");
        }

        if (kvpairs == null || kvpairs.Length == 0)
        {
            return baseUrl;
        }

        if (kvpairs.Length % 2 != 0)
        {
            throw new ArgumentException("BuildUrl: kvpairs.Length%2 != 2");
        }

        UrlBuilder builder = new UrlBuilder(baseUrl);

        for (int i = 0; i < kvpairs.Length; i += 2 )
        {
            string name = kvpairs[i];
            string val = kvpairs[i + 1];
			builder.AddParam2 (name, val);
        }

        return builder.ToString();
    }

}
}
