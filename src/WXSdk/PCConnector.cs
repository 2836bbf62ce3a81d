/*
 * Counterpart of AndroidConnector without the logging methods: SetBridge creates a GameObject
 * named WXSdkPCConnector holding this component, and OnRecvMsg passes each message to the stored
 * callback. WGPlatformPC finds the object by that name.
 */
using UnityEngine;
using System;

namespace WXSdk
{
    public class PCConnector : MonoBehaviour
    {
        private System.Action<string> m_cb;

        public static void SetBridge(System.Action<string> cb)
        {
            var go = new GameObject("WXSdkPCConnector");
            var obj = go.AddComponent<PCConnector>();
            obj.SetCb(cb);
        }

        public void SetCb(System.Action<string> cb)
        {
            m_cb = cb;
        }

        public void OnRecvMsg(string msg)
        {
            GameLogger.Log("PCConnector.OnRecvMsg");
            if (m_cb != null)
            {
                m_cb(msg);
            }
        }
    }
}
