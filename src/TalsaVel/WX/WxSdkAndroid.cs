/*
 * Drives WeChat login refresh, sharing and payment through a Java helper class and turns the
 * replies into result objects. Share and pay calls register a callback in CallbackMgr, pass its id
 * to the Java side, and finish when the matching reply is dispatched. Token refresh instead gets a
 * URL from the Java side and performs an HTTP GET. Successful login and refresh store openId and
 * tokens in the cur properties, which RefreshToken() reads. Login and share codes go through
 * ConvLoginErr and ConvShareErr, while pay codes are passed on unconverted.
 */
using UnityEngine;
using System;
using System.Collections;


namespace TalsaVel.WX
{
internal class WxSdkAndroid : IWxSdk, LoginRoutine.ILogin, PayRoutine.IPay
{
	static readonly string jcalssName = "com.valmevio.talsavel.WxSdkApiHelper";
	private static AndroidJavaClass jclass;

	//==============
	public string curOpenId { get; private set; }
	public string curAccessToken { get; private set; }
	public string curRefreshToken { get; private set; }
	/// <summary>
	/// Local time at which the access token expires. It is set from expires_in on refresh and reset
	/// to now by Init; login through LoginRoutine does not update it.
	/// </summary>
	public DateTime curExpiresIn { get; private set; }

	public WxSdkAndroid()
	{
		
	}

	public void Init()
	{
		curOpenId = null;
		curAccessToken = null;
		curRefreshToken = null;
		curExpiresIn = DateTime.Now;
	}

	public void Login(ILoginQuery iqr, Action<ILoginResult> onFinish)
	{
		LoginRoutine.Login (this, iqr, (res) => {

			var v = (LoginResult)res;
			// Stored tokens change only on ret 0, and the result is forwarded either way. The cast
			// throws if LoginRoutine reports another ILoginResult type.
			if (res.ret == 0)
			{
				curOpenId = v.openId;
				curAccessToken = v.token;
				curRefreshToken = v.refreshToken;
			}
			
			if (onFinish != null) {
				onFinish(v);
			}
		});
	}
	

	public void Login(string state, Action<Hashtable> onFinish)
	{
		// AddOnceFunc returns the fixed value -100, which becomes the callback id sent to the Java
		// side.
		int callbackId = CallbackMgr.AddOnceFunc (CallbackFuncId.WXAuthResp, new CallbackMgr.Callback(onFinish));
		_Login (callbackId, state);
	}

	public void Logout()
	{
		
	}

	public bool IsAppInstalled ()
	{
		// Asks the Java side on every call; the answer is not cached.
		return GetJClass().CallStatic<Boolean>("IsWXAppInstalled");
	}

	public bool OpenWXApp ()
	{
		return GetJClass().CallStatic<Boolean>("OpenWXApp");
	}

	#region [ILogin] RefreshToken

	public void RefreshToken(Action<ILoginResult> onFinish)
	{
		// Without a stored refresh token it fails at once with ret 106 and makes no HTTP call.
		if (string.IsNullOrEmpty (curRefreshToken)) {
			if (onFinish != null) {
				var loginRet = new LoginResult ();
				loginRet.ret = 106;
				// "no refresh_token to refresh: should ilg login again";

				onFinish (loginRet);
			}
			return;
		}


		RefreshToken (curRefreshToken, onFinish);
	}

	public void RefreshToken(string refreshToken, Action<ILoginResult> onFinish)
	{
		// The Java side builds the refresh URL, so the request parameters are not assembled in C#.
		string url = _GetRefreshTokenUrl (refreshToken);
		Util.HttpRequest(HttpMethod.GET, url, null, (e, t) => {
			OnLoginHttpGetRefreshToken(e, t, onFinish);
		});
	}

	private void OnLoginHttpGetRefreshToken(string error, string text, Action<ILoginResult> onFinish)
	{
		var loginRet = new LoginResult ();
		if (!string.IsNullOrEmpty (error)) {
			loginRet.ret = 105;                 // "RefreshToken Http Err: " + error;
			loginRet.errorMsg = error;
			if (onFinish != null) {
				onFinish (loginRet);
			}
			
			return;
		}

		Debug.Log("TalsaVel.OnLoginHttpGetRefreshToken txt=" + text);
		Hashtable tab = (Hashtable)MiniJSON.jsonDecode (text);
		loginRet.rawResult = tab;
		
		int errcode = 0;
		if (tab == null) {
			loginRet.ret = 106;             // = "OnLoginHttpGet: tab is NULL";
			loginRet.errorMsg = "Auth: tab is NULL";
			if (onFinish != null) {
				onFinish (loginRet);
			}
			return;
		}
		
		// errcode is mapped through ConvLoginErr, so ret holds a LoginErrCode value rather than
		// the raw code. A raw -2 becomes UserCancel, and any code outside 0 to -6 becomes Unknown.
		if (tab.Contains ("errcode")) {
			errcode = (int)ConvLoginErr((int)tab ["errcode"]);
		}
		
		if (errcode == (int)LoginErrCode.UserCancel) {
			loginRet.ret = errcode;         // "UserCancel";
			loginRet.cancelled = true;
			loginRet.errorMsg = "UserCancel";
			if (onFinish != null) {
				onFinish (loginRet);
			}

			return;
		}

		if (errcode != 0) {
			loginRet.ret = errcode;         // "Auth: errcode=" + errcode;
			loginRet.errorMsg = "Auth:" + errcode;
			if (onFinish != null) {
				onFinish (loginRet);
			}

			return;
		}

		string openid = (string)tab ["openid"];
		string access_token = (string)tab ["access_token"];
		string refresh_token = (string)tab["refresh_token"];
		// A missing key makes the Hashtable indexer return null, so a string field comes out null,
		// while a missing expires_in throws on the unboxing cast.
		int expires_in = (int)tab["expires_in"];

		loginRet.ret = 0;
		loginRet.cancelled = false;
		loginRet.openId = openid;
		loginRet.token = access_token;
		loginRet.refreshToken = refresh_token;

		curOpenId = openid;
		curAccessToken = access_token;
		curRefreshToken = refresh_token;
		curExpiresIn = DateTime.Now;
		// Example: an expires_in of 7200 puts the expiry two hours after the moment the reply is
		// handled.
		curExpiresIn = curExpiresIn.AddSeconds(expires_in);

		if (onFinish != null) {
			onFinish (loginRet);
		}
    }


    #endregion

    #region 分享


    public void ShareText(WxShareScene scene, string text, string description, Action<IShareResult> onFinish)
    {
        // Returns -3 without contacting WeChat when the app is not installed; SharePic and
        // ShareUrl use the same check.
        if (!IsAppInstalled())
        {
            if (onFinish != null)
            {
                var loginRet = new ShareResult();
                loginRet.ret = -3;
                // "微信未安装,分享无效";
                onFinish (loginRet);
            }
            return;
        }
        
        // AddFunc gives a fresh positive id, so concurrent shares each reach their own lambda, and
        // CallbackMgr removes it after its reply.
        int cbId = CallbackMgr.AddFunc(CallbackFuncId.WXShareResp, (Hashtable o) => OnShareCb("Text", o, onFinish));
        GetJClass().CallStatic("ShareText", cbId, (int)scene, text, description);
    }


    #region OnShareCb
    private void OnShareCb(String shareType, Hashtable json, Action<IShareResult> onFinish)
    {
        var shareResult = new ShareResult();
        shareResult.shareType = shareType;
        shareResult.rawResult = json;

        // A reply without errCode keeps -1 without passing it through ConvShareErr.
        int _errCode = -1;
        if (json.ContainsKey("errCode")) {
	        _errCode = (int)ConvShareErr((int)json["errCode"]);
    	} else {
    		Debug.LogError("TalsaVel.OnShareCb resp.errCode==null");
    	}

        shareResult.ret = _errCode;

        if (_errCode == (int)ShareErrCode.UserCancel)
        {
            // User cancelled the operation
            shareResult.ret = _errCode;            // = "UserCancel";
            shareResult.cancelled = true;
            shareResult.errorMsg = "UserCancel";
            if (onFinish != null) {
                onFinish (shareResult);
            }
            return;
        }

        shareResult.cancelled = false;

        if (_errCode != 0) {
            // Unknow error
            shareResult.ret = _errCode;            // "Unknown error, code: " + _errCode;
            // errorMsg is filled only on this error path, and only when the reply carries errMsg.
            if (json.ContainsKey ("errMsg")) {
            	shareResult.errorMsg = (string)json ["errMsg"];
            }
            if (onFinish != null) {
                onFinish (shareResult);
            }

            return;
        }
        
        shareResult.ret = 0;
        if (onFinish != null) {
            onFinish (shareResult);
        }
    }
    #endregion
    
    //=================================
    // 分享一张图片（本地图片）
    public void SharePic(
        WxShareScene scene, 
        string title, 
        string desc, 
        byte[] picData, 
        Action<IShareResult> onFinish)
    {
        if (!IsAppInstalled())
        {
            if (onFinish != null)
            {
                var result = new ShareResult();
                result.ret = -3;
                onFinish(result);
            }
            return; 
        }
        
        int cbId = CallbackMgr.AddFunc(CallbackFuncId.WXShareResp, (Hashtable o) => OnShareCb("Pic", o, onFinish));
        GetJClass().CallStatic("SharePic", cbId, (int)scene, title, desc, picData);
    }


    //=================================
    // 分享一个链接
    public void ShareUrl(
        WxShareScene scene,
        string url,
        string title,
        string desc,
        byte[] thumbPicData,
        Action<IShareResult> onFinish)
    {
        if (!IsAppInstalled())
        {
            if (onFinish != null)
            {
                var result = new ShareResult();
                result.ret = -3;
                onFinish (result);
            }
            return;
        }
        
        int cbId = CallbackMgr.AddFunc(CallbackFuncId.WXShareResp, (Hashtable o) => OnShareCb("Url", o, onFinish));
        GetJClass().CallStatic("ShareUrl", cbId, (int)scene, url, title, desc, thumbPicData);
    }


    #endregion


    #region call java api
    static void _Login(int callbackId, string state)
    {
        GetJClass().CallStatic("Login", callbackId, state);
    }

    static String _GetRefreshTokenUrl(string refreshToken)
    {
        return GetJClass().CallStatic<String>("GetRefreshTokenUrl", refreshToken);
    }
    
    static AndroidJavaClass GetJClass()
    {
        if (jclass == null)
        {
            jclass = new AndroidJavaClass(jcalssName);
        }
        return jclass;
    }

    /// <summary>
    /// Maps the raw codes 0 to -6 to named values; anything else, including positive codes, becomes
    /// Unknown.
    /// </summary>
    static LoginErrCode ConvLoginErr(int errcode)
    {
        switch (errcode)
        {
        case 0: return LoginErrCode.Ok;
        case -1: return LoginErrCode.Comm;
        case -2: return LoginErrCode.UserCancel;
        case -3: return LoginErrCode.SentFailed;
        case -4: return LoginErrCode.AuthDenied;
        case -5: return LoginErrCode.Unsupport;
        case -6: return LoginErrCode.Ban;
        default: return LoginErrCode.Unknown;	
        }

	}
	
	static ShareErrCode ConvShareErr(int errcode)
    {
        switch (errcode)
        {
        case 0: return ShareErrCode.Ok;
        case -1: return ShareErrCode.Comm;
        case -2: return ShareErrCode.UserCancel;
        case -3: return ShareErrCode.SentFailed;
        case -4: return ShareErrCode.AuthDenied;
        case -5: return ShareErrCode.Unsupport;
        case -6: return ShareErrCode.Ban;
        default: return ShareErrCode.Unknown;	
        }

	}
    
    #endregion

    #region [PayRoutine.IPay] 微信支付
    public void Pay(IWXPayQuery payQry, int product, int diamond, Action<IPayResult> onFinish)
    {
        // Returns 101 when WeChat is not installed, before PayRoutine is involved.
        if (!IsAppInstalled())
        {
            if (onFinish != null)
            {
                var result = new PayResult();
                result.ret = 101;
                onFinish (result);
            }
            return;
        }

        PayRoutine.Pay(this, payQry, diamond, product, onFinish);
    }

    void PayRoutine.IPay.Pay(string partnerid, string prepayid, string package, 
        string noncestr, string timestamp, string sign, string extData, Action<PayRoutine.LuanchPayRes> onFinish)
    {
        // Registered as a once callback, so the Java side receives -100 as its id.
        int cbId = CallbackMgr.AddOnceFunc(CallbackFuncId.WXPayResp, (Hashtable h) => OnPayCb(h, onFinish));

        GetJClass().CallStatic("Pay", cbId, partnerid, prepayid, package, noncestr, timestamp, sign, extData);
    }

    void OnPayCb(Hashtable json, Action<PayRoutine.LuanchPayRes> onFinish)
    {
        var resObj = new PayRoutine.LuanchPayRes();

        int errCode = -1;
        if (json.ContainsKey("errCode"))
        {
            // Unlike share replies, the pay errCode is passed on as the raw value without
            // conversion.
            errCode = (int)json["errCode"];
        } else {
            // no errCode? is error
            Debug.LogError("TalsaVel.OnPayCb resp.errCode==null");
        }

        resObj.errCode = errCode;
        if (errCode != 0)
        {
            if (json.ContainsKey ("errMsg"))
            {
                resObj.errMsg = (string)json["errMsg"];
            }
            if (onFinish != null)
            {
                onFinish(resObj);
            }
            return;
        }

        // On success each extra field is copied only if present, leaving the others null.
        if (json.Contains("prepayId")) {
            resObj.prepayId = (string)json["prepayId"];
        }
        if (json.Contains("returnKey")) {
            resObj.returnKey = (string)json["returnKey"];
        }
        if (json.Contains("extData")) {
            resObj.extData = (string)json["extData"];
        }

        if (onFinish != null)
        {
            onFinish(resObj);
        }
    }
    #endregion
}

}
