/*
 * Receives string messages on a GameObject created by SetBridge and hands each one to the callback
 * given there, while Log and LogError pass text to GameLogger. Each SetBridge call makes a new
 * object, and a message that arrives with no callback set is only logged.
 */
using UnityEngine;
using System;

namespace WXSdk
{
    public class AndroidConnector : MonoBehaviour
    {
        private System.Action<string> m_cb;

        public static void SetBridge(System.Action<string> cb)
        {
            var go = new GameObject("WXSdkAndroidConnector");
            var obj = go.AddComponent<AndroidConnector>();
            obj.SetCb(cb);
        }

        public void SetCb(System.Action<string> cb)
        {
            m_cb = cb;
        }

        public void OnRecvMsg(string msg)
        {
            GameLogger.Log("AndroidConnector.OnRecvMsg");
            if (m_cb != null)
            {
                m_cb(msg);
            }
        }

        public void Log(string log)
        {
            GameLogger.Log(log);
        }

        public void LogError(string log)
        {
            GameLogger.LogError(log);
        }
    }

}
