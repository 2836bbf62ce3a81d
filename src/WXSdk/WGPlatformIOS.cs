/*
 * Implements IWXSdk on iOS with empty methods: login, logout, refresh and sharing produce no
 * result or event, and IsWXAppInstalled returns true. IOSConnector has no members.
 */
using UnityEngine;

namespace WXSdk
{
    public class IOSConnector
    {
        #region DLL methods

        #endregion

        #region Init Method
        #endregion
    }
}
namespace WXSdk
{
    public class WGPlatformIOS : IWXSdk
    {

        #region Public methods

        public void Init()
        {
        }

        public void WGLogin()
        {
        }

        public void WGLogout()
        {
        }

        public void WGRefreshWXToken()
        {
        }

        public bool IsWXAppInstalled()
        {
            // Reports the app as installed without checking anything.
            return true;
        }

        public void GoToUrl(string url)
        {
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
