/*
 * Gives the shared IWXSdk, created as WGPlatformAndroid on first use whatever pcDebug holds; the
 * pcDebug flag is only stored and read back through SetPCDebug and GetPCDebug.
 */
using UnityEngine;

namespace WXSdk
{
    public class WGPlatform
    {
        private static bool pcDebug = false;

        private static IWXSdk s_instance;
        public static IWXSdk instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new WGPlatformAndroid();
                }
                return s_instance;
            }
        }

        //编辑器中模拟登陆
        public static void SetPCDebug(bool open)
        {
            pcDebug = open;
        }

        public static bool GetPCDebug()
        {
            return pcDebug;
        }
    }
}
