/*
 * Receives WeChat SDK messages from the platform connectors and handles them on Unity's main loop.
 * MessageConsumer, given to the connectors as their callback, pushes each string onto a locked
 * queue. Update pops at most one message per frame and passes it to InvokeFunc, which reads the
 * command id and routes an auth response to OnSendAuthResp. A successful auth code is exchanged
 * for a token over HTTP, and the result reaches WXSdkEvent through OnLoginNotify; failures are
 * broadcast through EventDispatcher instead.
 */
using UnityEngine;
using LitJson;
using System.Collections;

namespace WXSdk
{
    public class WXSdkMessageCenter : MonoBehaviour
    {
        #region Singleton

        private static WXSdkMessageCenter s_instance = null;
        public static WXSdkMessageCenter instance
        {
            get
            {
                if (s_instance == null)
                {
                    // The first access creates a GameObject to host the component, so that access
                    // must come from Unity's main thread.
                    GameObject go = new GameObject("WXSdkMessageCenter");
                    s_instance = go.AddComponent<WXSdkMessageCenter>();
                }
                return s_instance;
            }
        }

        #endregion

        #region Queue
        private Queue m_resultQueue = new Queue(20);
        private System.Object m_queueLock = new System.Object();
        #endregion

        //CB
        public static void MessageConsumer(string msg)
        {
            instance.EnqueueMsg(msg);
        }

        //PUSH
        public void EnqueueMsg(string msg)
        {
            // Both push and pop take m_queueLock, so pushes from another thread don't race Update.
            lock (m_queueLock)
            {
                m_resultQueue.Enqueue(msg);
            }
        }

        //POP
        void Update()
        {
            lock (m_queueLock)
            {
                // Only one message is taken per frame; with three queued, the third is handled two
                // frames later.
                if (m_resultQueue.Count > 0)
                {
                    //Pop the msg --> trans msg to handler
                    var value = (string)m_resultQueue.Dequeue();
                    if (string.IsNullOrEmpty(value))
                    {
                        GameLogger.Log("null == msg");
                        return;
                    }

                    //handle msg
                    InvokeFunc(value);
                }
            }
        }

        void InvokeFunc(string msg)
        {
            JsonData uM = JsonMapper.ToObject(msg);
            // Messages without MSG_COMMAND_ID, and commands other than the auth response, are
            // dropped without a log.
            if (JsonUtil.IsDataContainkeys(uM, "MSG_COMMAND_ID"))
            {
                string cmd = uM["MSG_COMMAND_ID"].ToString();
                string msgParamJson = uM["MSG_PARAM_JSON"].ToString();
                switch (cmd)
                {
                    case "COMMAND_SEND_AUTH_RESP_USER_INFO":
                        OnSendAuthResp(msgParamJson);
                        break;
                }
            }
        }

        void OnSendAuthResp(string jsonRet)
        {
            JsonData uM = JsonMapper.ToObject(jsonRet);
            if (JsonUtil.IsDataContainkeys(uM, "ErrCode"))
            {
                // ErrCode is read as text and parsed with int.Parse, so both a "0" string and a
                // numeric 0 are accepted.
                int code = int.Parse(uM["ErrCode"].ToString());
                //1.微信登录，并获取到code      调用下面的Get www Request获取token
                if (code == 0)
                {
                    // 微信登录成功
                    string appId = uM["appId"].ToString();
                    string appSecret = uM["appSecret"].ToString();
                    string code1 = uM["code"].ToString();

                    // The token URL comes from a Lua function given the app id, app secret and
                    // auth code.
                    var datas = LuaCall.CallFunc("WXSdkLogin.MakeGetTokenInfoUrl", appId, appSecret, code1);
                    var url = (string)datas[0];


                    WWWRequest.Request(url, (bool ok, bool isTimeOut, string result) =>
                    {
                        // Success here depends on ok alone; isTimeOut is looked at only on
                        // failure, to choose between the timeout and OAuth error events.
                        if (ok)
                        {
                            GameLogger.Log("On WWWRequest: token response received");

                            OnLoginNotify(result);
                        }
                        else
                        {
                            if (isTimeOut)
                            {
                                //访问超时
                                EventDispatcher.instance.DispatchEvent(EventNameDef.ON_SDK_LOGIN_TIME_OUT, result);
                            }
                            else
                            {
                                EventDispatcher.instance.DispatchEvent(EventNameDef.ON_SDK_REQ_OAUTH_ERROR, result);
                            }
                        }
                    });
                }
                //2.微信登录失败
                else
                {
                    // The payload is the int code, unlike the two request-failure events, which
                    // carry the response text.
                    EventDispatcher.instance.DispatchEvent(EventNameDef.ON_SDK_LOGIN_FAILED, code);
                }
            }
        }

        //3.请求token回调
        public void OnLoginNotify(string jsonRet)
        {
            // Parse failures reach handlers as a failed LoginRet (errcode -1), never null.
            LoginRet ret = LoginRet.ParseJson(jsonRet);
            WXSdkEvent.instance.HandleLoginNotify(ret);
        }
    }
}
