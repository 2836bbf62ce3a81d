/*
 * Fans out WeChat login and token-refresh results to subscribers through two events on a lazily
 * created singleton. Each Handle method raises its event and logs the message of any exception a
 * handler throws; a throwing handler also keeps later handlers on the same event from running.
 */
using UnityEngine;

namespace WXSdk
{

    public class WXSdkEvent
    {
        public event LoginDelegate LoginEvent;
        public event RefreshTokenDelegate RefreshTokenEvent;

        public void HandleLoginNotify(LoginRet ret)
        {
            try
            {
                if (LoginEvent != null)
                    LoginEvent(ret);
            }
            catch (System.Exception e)
            {
                GameLogger.LogError(e.Message);
            }
        }

        public void HandleRefreshToken(LoginRet ret)
        {
            try
            {
                if (RefreshTokenEvent != null)
                    RefreshTokenEvent(ret);
            }
            catch (System.Exception e)
            {
                GameLogger.LogError(e.Message);
            }
        }

        #region Singleton

        private static WXSdkEvent s_instance;
        public static WXSdkEvent instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new WXSdkEvent();
                }
                return s_instance;
            }
        }
        #endregion
    }
}
