/*
 * Connects the base login interface to the WeChat SDK. Init subscribes to the SDK's login and
 * refresh events; Login and RefreshToken store a callback and start the SDK call. Each event then
 * turns the SDK reply into a LoginResult and calls the stored callback once. Init must run first
 * or replies are never received. Only one pending callback of each kind is kept, so a second call
 * before the reply replaces the first callback.
 */
using System;
using UnityEngine;

public class WXPlatformSdkLogin : BasePlatformSdkLogin
{
    System.Action<BasePlatformSdkLogin.LoginResult> m_loginCb = null;
    System.Action<BasePlatformSdkLogin.LoginResult, bool> m_refreshTokenCb = null;
    bool m_isLogin = false;
    public override void Init()
    {
        WXSdk.WXSdkEvent.instance.LoginEvent += OnLogin;
        WXSdk.WXSdkEvent.instance.RefreshTokenEvent += OnRefreshToken;
        m_isLogin = false;
    }

    public override void Login(bool isLastPlatform, GamePlatform gp, Action<LoginResult> cb)
    {
        m_isLogin = true;
        m_loginCb = cb;
        WXSdk.WGPlatform.instance.WGLogin();
    }

    private void OnLogin(WXSdk.LoginRet ret)
    {
        BasePlatformSdkLogin.LoginResult _loginRet = new BasePlatformSdkLogin.LoginResult();
        _loginRet.openId = ret.openid;
        _loginRet.accessToken = ret.access_token;
        _loginRet.refreshToken = ret.refresh_token;
        // Only errcode 0 counts as success. Any other code is shown to the user as, for example,
        // errcode:-2,errmsg: followed by the SDK message.
        _loginRet.isOk = (0 == ret.errcode);
        if (!_loginRet.isOk)
        {
            _loginRet.needShowDesc = true;
            _loginRet.descStr = "errcode:" + ret.errcode + ",errmsg:" + ret.errmsg;
        }
        System.Action<BasePlatformSdkLogin.LoginResult> cb = m_loginCb;
        // Cleared before the call, so a repeated event does not invoke the callback twice.
        m_loginCb = null;
        m_isLogin = false;
        if (null != cb)
        {
            cb(_loginRet);
        }
    }

    public override void Logout()
    {
        WXSdk.WGPlatform.instance.WGLogout();
    }

    public override void RefreshToken(Action<LoginResult, bool> cb, bool isLogin)
    {
        m_isLogin = isLogin;
        m_refreshTokenCb = cb;
        WXSdk.WGPlatform.instance.WGRefreshWXToken();
    }

    private void OnRefreshToken(WXSdk.LoginRet ret)
    {
        BasePlatformSdkLogin.LoginResult _loginRet = new BasePlatformSdkLogin.LoginResult();
        _loginRet.openId = ret.openid;
        _loginRet.accessToken = ret.access_token;
        _loginRet.refreshToken = ret.refresh_token;
        _loginRet.isOk = (0 == ret.errcode);
        if (!_loginRet.isOk)
        {
            _loginRet.needShowDesc = true;
            _loginRet.descStr = "errcode:" + ret.errcode + ",errmsg:" + ret.errmsg;
        }
        System.Action<BasePlatformSdkLogin.LoginResult, bool> cb = m_refreshTokenCb;
        // Captured before the reset so the callback receives the isLogin value passed to
        // RefreshToken.
        bool isLogin = m_isLogin;
        m_refreshTokenCb = null;
        m_isLogin = false;
        if (null != cb)
        {
            cb(_loginRet, isLogin);
        }
    }

    public override bool IsAppInstall(GamePlatform gp)
    {
        // Only the Tencent_WX platform is checked with the SDK; every other platform reports
        // false.
        if (gp == GamePlatform.Tencent_WX)
        {
            return WXSdk.WGPlatform.instance.IsWXAppInstalled();
        }
        return false;
    }
}
