/*
 * Default login interface for platform SDKs. Every member does nothing or returns false or null,
 * so a subclass overrides only what its platform supports. Login and RefreshToken report back
 * through callbacks that carry a LoginResult.
 */
using System;

public class BasePlatformSdkLogin
{
    public virtual string APP_ID
    {
        get;
    }

    public virtual string APP_SECRET
    {
        get;
    }

    public virtual void Init()
    {

    }

    public virtual void Login(bool isLastPlatform, GamePlatform gp, Action<LoginResult> cb)
    {

    }

    public virtual void Logout()
    {

    }

    public virtual void RefreshToken(Action<LoginResult, bool> cb, bool isLogin)
    {

    }

    public virtual bool IsAppInstall(GamePlatform gp)
    {
        return false;
    }

    /// <summary>
    /// Holds the outcome of a login or token refresh; descStr is filled when needShowDesc is set.
    /// </summary>
    public class LoginResult
    {
        public bool isOk;
        public bool needShowDesc;
        public string descStr;
        public string openId;
        public string accessToken;
        public string refreshToken;
    }
}
