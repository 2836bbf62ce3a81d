/*
 * Implements IWXSdk without the WeChat app by simulating login: Init sets up the PC connector, and
 * WGLogin builds a successful auth message and sends it to that connector, so it passes through
 * WXSdkMessageCenter like a real reply. GoToUrl opens the link with Application.OpenURL; the other
 * methods do nothing and IsWXAppInstalled returns true.
 */
using UnityEngine;
using LitJson;

namespace WXSdk
{
    public class WGPlatformPC : IWXSdk
    {

        #region Private Variables

        private GameObject m_pcConnector;

        #endregion

        #region Public Methods

        public void Init()
        {
            PCConnector.SetBridge(WXSdkMessageCenter.MessageConsumer);

            // m_pcConnector is set only here, so Init must run before WGLogin.
            GameObject go = GameObject.Find("WXSdkPCConnector");
            if (null != go)
            {
                m_pcConnector = go.gameObject;
            }
        }

        public void WGLogin()
        {
            var body = new JsonData();
            body["MSG_COMMAND_ID"] = "COMMAND_SEND_AUTH_RESP_USER_INFO";

            JsonData data = new JsonData();
            data["ErrCode"] = "0";
            data["appid"] = "YOUR_WX_APP_ID";
            data["scope"] = "snsapi_userinfo";
            data["state"] = string.Empty;
            data["code"] = "YOUR_AUTH_CODE";
            data["appId"] = "YOUR_WX_APP_ID";
            data["appSecret"] = "YOUR_WX_APP_SECRET";
            // MSG_PARAM_JSON holds the inner object as a JSON string, which InvokeFunc parses a
            // second time; ErrCode 0 selects its success branch.
            body["MSG_PARAM_JSON"] = data.ToJson();
            m_pcConnector.SendMessage("OnRecvMsg", body.ToJson());
        }

        public void WGLogout()
        {
        }

        public void WGRefreshWXToken()
        {

        }

        public bool IsWXAppInstalled()
        {
            return true;
        }

        public void GoToUrl(string url)
        {
            Application.OpenURL(url);
        }

        public void ShareTextToWXSession(string title, string txt)
        {
        }

        public void ShareUrlToWXSession(string title, string txt, string url, byte[] icon)
        {
        }
        #endregion
    }
}
