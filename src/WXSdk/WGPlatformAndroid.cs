/*
 * Implements IWXSdk on Android by calling methods on the current Unity activity through
 * AndroidJavaObject. Init must run first: it sets the message bridge, finds the activity and asks
 * it to register the WeChat API. Every method except WGRefreshWXToken does nothing, or returns
 * false, while the activity object is missing. Login results come back as messages through
 * AndroidConnector, while token refresh is an HTTP request made here.
 */
using UnityEngine;

namespace WXSdk
{
    public class WGPlatformAndroid : IWXSdk
    {
        #region Private Variables
        private AndroidJavaClass m_jc;
        private AndroidJavaObject m_jo;
        #endregion

        #region Public Methods
        public void Init()
        {

            // The bridge is set before RegistWXApi so that a reply from the Java side already has
            // a receiver.
            AndroidConnector.SetBridge(WXSdkMessageCenter.MessageConsumer);

            m_jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (null == m_jc)
            {
                GameLogger.LogError("null == m_jc, com.unity3d.player.UnityPlayer");
                return;
            }

            m_jo = m_jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (null == m_jo)
            {
                GameLogger.LogError("null == m_jo, currentActivity");
                return;
            }

            GameLogger.Log("WGPlatformAndroid Init Success");

            m_jo.Call("RegistWXApi");
        }

        public void WGLogin()
        {
            if (null != m_jo)
                m_jo.Call("ReqLogin");
        }

        public void WGLogout()
        {
            if (null != m_jo)
                m_jo.Call("ReqLogout");
        }

        public void WGRefreshWXToken()
        {
            // The refresh URL comes from a Lua function given the app id and the stored refresh
            // token; this call needs no activity, so it works before Init.
            var datas = LuaCall.CallFunc("WXSdkLogin.MakeGetRefreshTokenInfoUrl", PlatformSdkMgr.instance.AppId, MyInfoMgr.instance.refreshToken);
            var url = (string)datas[0];

            WWWRequest.Request(url, (bool ok, bool isTimeOut, string result) =>
            {
                if (ok && !isTimeOut)
                {
                    GameLogger.Log("OnRefreshToken");

                    var ret = LoginRet.ParseJson(result);
                    WXSdkEvent.instance.HandleRefreshToken(ret);
                }
                else
                {
                    // A failed or timed-out request is reported as a LoginRet with errcode -1 and
                    // the response text, so refresh listeners get one result per request either
                    // way.
                    var loginRet = new LoginRet();
                    loginRet.errcode = -1;
                    loginRet.errmsg = result;
                    WXSdkEvent.instance.HandleRefreshToken(loginRet);
                }
            });
        }

        public bool IsWXAppInstalled()
        {
            if (null != m_jo)
                return m_jo.Call<bool>("IsWXAppInstalled");

            return false;
        }

        public void GoToUrl(string url)
        {
            if (null != m_jo)
                m_jo.Call("GoToUrl", url);
        }

        public void ShareTextToWXSession(string title, string txt)
        {
            if (null != m_jo)
                m_jo.Call("ShareText", title, txt);
        }

        public void ShareUrlToWXSession(string title, string txt, string url, byte[] icon)
        {
            if (null != m_jo)
                m_jo.Call("ReqShareUrl", title, txt, url, icon);
        }
        #endregion
    }
}
