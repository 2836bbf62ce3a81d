/*
 * Fronts the platform SDK for login, token refresh, web view and sharing, and forwards each call
 * to one TalsaVel implementation per feature. Login and refresh results arrive through OnLoginCb
 * and OnRefreshTokenCb. Both copy the tokens into MyInfoMgr and announce success or failure
 * through EventDispatcher. The chosen platform is kept in GData as an integer string: the
 * constructor reads it, and each login result writes it.
 */
using TalsaVel.SFish;
using UnityEngine;

/// <summary>
/// SDK管理类
/// </summary>
public class PlatformSdkMgr
{

    #region 单例
    public static PlatformSdkMgr s_instance;
    public static PlatformSdkMgr instance
    {
        get
        {
            if (s_instance == null)
            {
                // The constructor also reads the stored platform, so it is loaded on the first
                // read of instance.
                s_instance = new PlatformSdkMgr();
            }
            return s_instance;
        }
    }

    #endregion

    #region custom parameter

    public GamePlatform gamePlatform { get; private set; }

    public string AppId
    {
        get
        {
            // Both AppId and AppSecret come from the login implementation, and the TalsaVel one
            // returns empty strings for both.
            if (m_sdkLogin != null)
                return m_sdkLogin.APP_ID;
            return string.Empty;
        }
    }

    public string AppSecret
    {
        get
        {
            if (m_sdkLogin != null)
                return m_sdkLogin.APP_SECRET;
            return string.Empty;
        }
    }

    #endregion

    private BasePlatformSdkInit m_sdkInit;
    private BasePlatformSdkLogin m_sdkLogin;
    private BasePlatformSdkWebView m_sdkWebView;
    private BasePlatformSdkShare m_sdkShare;

    public PlatformSdkMgr()
    {
        m_sdkInit = new TalsaVelPlatformSdkInit();
        m_sdkLogin = new TalsaVelPlatformSdkLogin();
        m_sdkWebView = new TalsaVelPlatformSdkWebView();
        m_sdkShare = new TalsaVelPlatformSdkShare();
        // A missing entry gives -1, which is cast to GamePlatform. A stored value that is not a
        // number makes int.Parse throw.
        gamePlatform = (GamePlatform)int.Parse(GData.Get(GDataType.LoginPlatform, "-1"));
    }

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public void InitSdk()
    {
        // The web view part has no Init call here; OpenUrl uses it directly.
        m_sdkInit.Init();
        m_sdkLogin.Init();
        m_sdkShare.Init();

        RegistEvent();
    }

    /// <summary>
    /// 注册游戏相关事件
    /// </summary>
    public void RegistEvent()
    {
    }

    /// <summary>
    /// 调用Sdk登录
    /// </summary>
    public void Login(GamePlatform gp)
    {
        // 因为StSdk的Login会根据上一次的登录来进行，所以gamePlatform不能比StSdk情况的快。需要先判断。
        bool isLast = gamePlatform == gp;

        // 设置一次gamePlatform
        gamePlatform = gp;

        // 获取本地Token
        string lToken = MyInfoMgr.instance.GetLocalRefreshToken();

        // 本地有Token的情况下走刷新
        if (!string.IsNullOrEmpty(lToken))
        {
            // Setting the token rewrites the stored copy only if it differs. The refresh then runs
            // with isLogin true, so a success also fires the login success event.
            MyInfoMgr.instance.refreshToken = lToken;
            RefreshToken(true);
            GameLogger.Log("local token login");
            return;
        }

        // isLast tells the SDK whether gp matches the platform set before this call.
        m_sdkLogin.Login(isLast, gp, OnLoginCb);
    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public void Logout()
    {
        MyInfoMgr.instance.accessToken = string.Empty;
        // Clearing refreshToken also overwrites the stored local copy through its setter.
        MyInfoMgr.instance.refreshToken = string.Empty;
        MyInfoMgr.instance.openId = string.Empty;

        m_sdkLogin.Logout();
    }

    /// <summary>
    /// Token 刷新
    /// </summary>
    /// <param name="isLogin">刷新状态下，标记是否为异常非法登录, true 为强制异常登陆， false 为静默更新</param>
    public void RefreshToken(bool isLogin)
    {
        m_sdkLogin.RefreshToken(OnRefreshTokenCb, isLogin);
    }

    private void OnLoginCb(BasePlatformSdkLogin.LoginResult loginRes)
    {
        if (loginRes.isOk)
        {
            MyInfoMgr.instance.openId = loginRes.openId;
            MyInfoMgr.instance.accessToken = loginRes.accessToken;
            MyInfoMgr.instance.refreshToken = loginRes.refreshToken;

            EventDispatcher.instance.DispatchEvent("ON_SDK_LOGIN_SUCCESS");
        }
        else 
        {
            // A failed login resets the platform to None, and None is the value saved below.
            gamePlatform = GamePlatform.None;
            // Listeners get the description only when the result asks for it to be shown;
            // otherwise they get an empty string.
            EventDispatcher.instance.DispatchEvent("ON_SDK_LOGIN_FAILED", loginRes.needShowDesc ? loginRes.descStr : string.Empty);

            GameLogger.Log("Sdk Login Failed, desc: " + loginRes.descStr);
        }

        // 登陆完成保存当前平台
        GData.Set(GDataType.LoginPlatform, ((int)gamePlatform).ToString());
    }

    private void OnRefreshTokenCb(BasePlatformSdkLogin.LoginResult loginRes, bool isLogin)
    {
        if (loginRes.isOk)
        {
            MyInfoMgr.instance.openId = loginRes.openId;
            MyInfoMgr.instance.accessToken = loginRes.accessToken;
            MyInfoMgr.instance.refreshToken = loginRes.refreshToken;
            EventDispatcher.instance.DispatchEvent("ON_SDK_REFRESH_TOKEN_SUCCESS");
            if (isLogin)
            {
                // 如果是强制异常登录， isLogin为true， 继续走登陆连接
                EventDispatcher.instance.DispatchEvent("ON_SDK_LOGIN_SUCCESS");
            }
        }
        else
        {
            // Dropping the token also overwrites the stored copy. A silent refresh, with isLogin
            // false, fails without raising any event.
            MyInfoMgr.instance.refreshToken = string.Empty;
            if (isLogin)
            {
                EventDispatcher.instance.DispatchEvent("ON_SDK_REFRESH_TOKEN_FAILED", loginRes.descStr);
            }
        }
    }

    public bool IsAppInstall(GamePlatform gp)
    {
        return m_sdkLogin.IsAppInstall(gp);
    }

    public void OpenUrl(string url)
    {
        m_sdkWebView.OpenUrl(url);
    }



    #region Share

    public void ShareTextToSession(string title, string text)
    {
        m_sdkShare.ShareTextToSession(title, text);
    }

    public void ShareUrlToSession(string title, string text, string url, byte[] icon)
    {
        m_sdkShare.ShareUrlToWXSession(title, text, url, icon);
    }

    public void SharePicToSession(string title, string desc, Texture2D tex)
    {
        m_sdkShare.SharePicToWXSession(title, desc, tex);
    }

    public void SharePicToSession(string title, string desc, byte[] pic)
    {
        m_sdkShare.SharePicToWXSession(title, desc, pic);
    }

    #endregion
}
