/*
 * Implements login and token refresh on top of ST.login. It also holds a query object that asks a
 * game server for the login state and access token over ClientNet. TalsaVelWXLoginQuery connects
 * first when needed, using the host from a Lua function, and keeps one pending callback per
 * request kind. The matching response handler clears that callback and calls it once. ConvRes
 * turns each ST result into the LoginResult read by PlatformSdkMgr's callbacks.
 */
using System;
using UnityEngine;

namespace TalsaVel.SFish
{
    internal class TalsaVelPlatformSdkLogin : BasePlatformSdkLogin
    {
        public override string APP_ID { get { return string.Empty; } }
        public override string APP_SECRET { get { return string.Empty; } }

        bool m_isLogin = false;
        ILoginQuery mQry;

        public override void Init()
        {
            // Init must run before Login, because Login hands mQry to ST.login.
            m_isLogin = false;

            mQry = new TalsaVelWXLoginQuery();
        }

        public override void Login(bool isLastPlatform, GamePlatform gp, Action<LoginResult> cb)
        {
            // m_isLogin is true only while a login is pending; it is cleared when ST.login reports
            // back.
            m_isLogin = true;
            ST.login.Login(mQry, LoginType.Wx, (ILoginResult res) =>
            {
                m_isLogin = false;
                if (cb != null)
                    cb(ConvRes(res));
            });
        }

        public override void Logout()
        {
            ST.login.Logout();
        }

        public override void RefreshToken(Action<LoginResult, bool> cb, bool isLogin)
        {
            // The flag passed back to cb is this field's value when the result arrives, and the
            // field is cleared afterwards.
            m_isLogin = isLogin;

            string rToken = MyInfoMgr.instance.GetLocalRefreshToken();
            Action<ILoginResult> rCb = r => {
                if (cb != null)
                    cb(ConvRes(r), m_isLogin);
                m_isLogin = false;
            };

            // The stored token is used when there is one; otherwise the overload without a token
            // is called.
            if (!string.IsNullOrEmpty(rToken))
                ST.login.RefreshToken(rToken, rCb);
            else
                ST.login.RefreshToken(rCb);
        }

        public override bool IsAppInstall(GamePlatform gp)
        {
            // Only one platform value is checked against the installed app, and every other value
            // gives false.
            if (gp == GamePlatform.Tencent_WX)
                return WxSdk.instance.IsAppInstalled();

            return false;
        }

        static LoginResult ConvRes(ILoginResult r)
        {
            if (r == null)
                return null;

            var res = new LoginResult();
            // ret 0 means success and copies the identity and tokens. Any other code builds a
            // description marked to be shown; for example, ret 5 with no message gives
            // "errcode:5,errmsg:<null>".
            res.isOk = (r.ret == 0);
            if (res.isOk)
            {
                res.openId = r.openId;
                res.accessToken = r.token;
                res.refreshToken = r.refreshToken;
            }
            else
            {
                res.needShowDesc = true;
                res.descStr = "errcode:" + r.ret + ",errmsg:" + (r.errorMsg == null ? "<null>" : r.errorMsg);
            }
            return res;
        }

    }


    internal class TalsaVelWXLoginQuery : ILoginQuery
    {
        /// <summary>
        /// mQry's listener receives network state changes for Connect, which installs a fresh
        /// handler on each attempt.
        /// </summary>
        NetListener mLsn = new NetListener();
        string mIp;
        int mPort;

        QueryLoginDoCallback onQueryLoginDoCb;
        QueryAccessTokenCallback onQueryAccessTokenCb;

        public TalsaVelWXLoginQuery()
        {
            // Response handlers are registered once per query object, in its constructor.
            ProtocolProcessor.AddCallback(SpRpcOp.Response, "login_openid2_login_do", onLoginOpenid2LoginDoResponse);
            ProtocolProcessor.AddCallback(SpRpcOp.Response, "login_openid2_callback", onLoginOpenid2CallbackResponse);

            ClientNet.instance.AddNetStateListener(mLsn);
        }


        public void SetHost(string ip, int port)
        {
            mIp = ip;
            mPort = port;
        }


        void ILoginQuery.QueryLoginDo(LoginType type, QueryLoginDoCallback cb)
        {
            // Without a callback the call returns without connecting or sending.
            if (cb == null)
                return;

            Debug.Log("TalsaVelWXLoginQuery.QueryLoginDo");

            if (ClientNet.instance.isConnect)
                QueryLoginDo_(type, cb);
            else
            {
                Connect(state => {
                  
                    // If the connection fails, the caller gets -2 and an empty state, and no
                    // request is sent.
                    if (state == (int)NetState.ConnectFail || state == (int)NetState.Disconnect)
                    {
                        if (cb != null)
                            cb(-2, string.Empty);
                        return;
                    }

                    QueryLoginDo_(type, cb);
                });
            }
        }

        void Connect(Action<int> cb)
        {
            Action<int> state2 = null;
            // The handler fires cb for the first terminal state (fail, disconnect or success) and
            // then detaches itself, so later state changes do not reach cb. Exceptions from cb are
            // logged and swallowed.
            state2 = state => {
                
                if (state == (int)NetState.ConnectFail || state == (int)NetState.Disconnect || state == (int)NetState.ConnectSuccess)
                {
                    mLsn.onStateChange = null;
                    if (cb != null)
                    {
                        try
                        {
                            cb(state);
                        }
                        catch(Exception e) {
                            GameLogger.LogException(e);
                        }
                    }
                }
            };
            // The handler is set before ClientNet.Connect is called, so a state change raised
            // during that call still reaches it.
            mLsn.onStateChange = state2;

            var args = LuaFramework.LuaManager.instance.CallFunction("LoginLogic.GetLoginWxIpPort");
            // The Lua function must return exactly two values, host then port; otherwise the host
            // from SetHost or an earlier connect is reused.
            if (args != null && args.Length == 2)
            {
                mIp = (string)args[0];
                mPort = ConvInt(args[1]);
            }

            GameLogger.Log("TalsaVelWXLoginQuery.Connect->ip:" + (mIp == null ? "<null>" : mIp) + "  prot" + mPort);
            ClientNet.instance.Connect(mIp, mPort, false/*useSSL*/);
        }

        /// <summary>
        /// Turns the Lua port value into an int. An int or Int64 is cast, and a float or double is
        /// floored, so 8080.9 becomes 8080.
        /// </summary>
        int ConvInt(object obj)
        {
            var type = obj.GetType();
            if (type == typeof(int))
                return (int)obj;
            if (type == typeof(Int64))
                return (int)(Int64)obj;
            if (type == typeof(float))
                return Mathf.FloorToInt((float)obj);
            if (type == typeof(double))
                return Mathf.FloorToInt((float)(double)obj);
            return (int)obj;// otherwise try convert.
        }

        private void QueryLoginDo_(LoginType type, QueryLoginDoCallback cb)
        {
            // Only one login-do callback is held, so a second request made before the response
            // replaces the first.
            onQueryLoginDoCb = cb;

            // The server's type field is 1 for Wx and 0 for any other login type.
            int platType = type == LoginType.Wx ? 1 : 0;
            var args = new SpObject(SpObject.ArgType.Table, new object[] {
                "type", platType,
            });

            GameLogger.Log("send login_openid2_login_do:");
            LuaFramework.Util.DumpObject(args);

            ClientNet.instance.Send("login_openid2_login_do", args);
        }

        void ILoginQuery.QueryAccessToken(LoginType type, string state, string code, QueryAccessTokenCallback cb)
        {
            if (cb == null)
                return;

            Debug.Log("TalsaVelWXLoginQuery.QueryAccessToken");

            // A missing state or code fails at once with -1 and no tokens.
            if (state == null || code == null)
            {
                GameLogger.LogError("LoginQueryer:QueryAccessToken, state == null || code == null");
                cb(-1, null, null, null);
                return;
            }

            if (ClientNet.instance.isConnect)
                QueryAccessToken_(type, state, code, cb);
            else
            {
                Connect(netstate =>
                {
                    if (netstate == (int)NetState.ConnectFail || netstate == (int)NetState.Disconnect)
                    {
                        if (cb != null)
                            cb(-2, null, null, null);
                        return;
                    }

                    QueryAccessToken_(type, state, code, cb);
                });
            }

        }

        private void QueryAccessToken_(LoginType type, string state, string code, QueryAccessTokenCallback cb)
        {
            onQueryAccessTokenCb = cb;

            int platType = type == LoginType.Wx ? 1 : 0;
            var args = new SpObject(SpObject.ArgType.Table, new object[] {
                "type", platType,
                "state", state,
                "code", code,
            });

            GameLogger.Log("send login_openid2_callback:");

            ClientNet.instance.Send("login_openid2_callback", args);
        }

        void onLoginOpenid2LoginDoResponse(string protoname, SpObject args)
        {
            GameLogger.Log("onResponse: login_openid2_login_do");
            LuaFramework.Util.DumpObject(args);

            // A response without error_code counts as -1, and a nonzero code is passed on without
            // a state.
            if (args["error_code"] == null)
            {
                EmitQueryLoginDo(-1, null);
                return;
            }

            int error_code = (int)args["error_code"].Value;
            if (error_code != 0) {
                EmitQueryLoginDo(error_code, null);
                return;
            }

           // A missing state becomes an empty string.
           String state = SpObject.AsString(args, "state", string.Empty, false);
            EmitQueryLoginDo(error_code, state);
        }

        private void EmitQueryLoginDo(int error_code, string state)
        {
            QueryLoginDoCallback cb = onQueryLoginDoCb;
            onQueryLoginDoCb = null; // 相同CallBack对象多次调用触发逻辑检查不通过防止多次调用

            if (cb != null)
                cb(error_code, state);
        }

        void onLoginOpenid2CallbackResponse(string protoname, SpObject args)
        {
            GameLogger.Log("onResponse: login_openid2_callback");

            if (args["error_code"] == null)
            {
                EmitQueryAccessToken(-1, null, null, null);
                return;
            }

            int error_code = (int)args["error_code"].Value;
            if (error_code != 0)
            {
                EmitQueryAccessToken(error_code, null, null, null);
                return;
            }

            // On success, each field defaults to empty when it is absent.
            string openid = SpObject.AsString(args, "openid", string.Empty, false);
            string access_token = SpObject.AsString(args, "access_token", string.Empty, false);
            string refresh_token = SpObject.AsString(args, "refresh_token", string.Empty, false);
            EmitQueryAccessToken(error_code, openid, access_token, refresh_token); ;
        }

        private void EmitQueryAccessToken(
            int error_code,
            string openid = null,
            string token = null,
            string refresh_token = null)
        {
            QueryAccessTokenCallback cb = onQueryAccessTokenCb;
            onQueryAccessTokenCb = null; // 相同CallBack对象多次调用触发逻辑检查不通过防止多次调用

            if (cb != null)
                cb(error_code, openid, token, refresh_token);
        }

        class NetListener : INetStateListener
        {
            public Action<int> onStateChange;
            void INetStateListener.OnNetStateChanged(NetState state, object param)
            {
                // The state is forwarded as an int to whichever handler Connect installed, or
                // dropped when none is set.
                if (onStateChange != null)
                    onStateChange((int)state);
            }
        }
    }

}
