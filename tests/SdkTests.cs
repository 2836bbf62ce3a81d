/*
 * Covers platform SDK sign-in, sharing and payment, with a server running for each test. The
 * constructor clears PlayerPrefs and registers two EventDispatcher handlers that add "ok" or
 * "failed:" plus the first argument to m_events. It then initializes the SDK and creates the
 * TalsaVel receiver object only if none exists. Dispose unregisters the same delegates and clears
 * PlayerPrefs again. Each test waits with RunUntil on m_events or a result callback.
 */
using System.Collections.Generic;
using LuaFramework;
using TalsaVel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SdkTests : ServerTest
    {
        private readonly List<string> m_events = new List<string>();
        /// <summary>
        /// Kept as fields so Dispose can pass the very delegates that were registered to UnRegist.
        /// </summary>
        private readonly MyEventHandler m_ok, m_failed;

        public SdkTests() : base(0)
        {
            // Clears saved values such as the refresh token, so one test's sign-in cannot leak
            // into another's.
            PlayerPrefs.DeleteAll();
            m_ok = objs => { m_events.Add("ok"); return null; };
            // The first argument of the failure event is its error text, as the expected
            // "failed:errcode:..." string shows.
            m_failed = objs => { m_events.Add("failed:" + objs[0]); return null; };
            EventDispatcher.instance.Regist("ON_SDK_LOGIN_SUCCESS", m_ok);
            EventDispatcher.instance.Regist("ON_SDK_LOGIN_FAILED", m_failed);
            PlatformSdkMgr.instance.InitSdk();
            // The SDK's receiver lives for the process in the player; each test starts a new scene.
            if (GameObject.Find("TalsaVel") == null) TalsaVelApiAdapter.Init(new GameObject("TalsaVel"));
        }

        public override void Dispose()
        {
            EventDispatcher.instance.UnRegist("ON_SDK_LOGIN_SUCCESS", m_ok);
            EventDispatcher.instance.UnRegist("ON_SDK_LOGIN_FAILED", m_failed);
            PlayerPrefs.DeleteAll();
            base.Dispose();
        }

        [Fact]
        public void SigningInThroughPlatformSdkMgrKeepsTheTestAccountInMyInfoMgr()
        {
            LoginMgr.instance.Init();
            LoginMgr.instance.Connect("127.0.0.1", m_server.port);
            // The sign-in uses the client connection, so the test waits until it is up before
            // calling Login.
            Assert.True(RunUntil(() => ClientNet.instance.isConnect));

            PlatformSdkMgr.instance.Login(GamePlatform.Tencent_WX);
            Assert.True(RunUntil(() => m_events.Count > 0));
            // Exactly one event, "ok", is expected: no failure event comes alongside it.
            Assert.Equal(new[] { "ok" }, m_events);
            Assert.Equal("local-test-account", MyInfoMgr.instance.openId);
            Assert.StartsWith("token-", MyInfoMgr.instance.accessToken);
            // The refresh token kept in MyInfoMgr equals the one saved locally.
            Assert.Equal(MyInfoMgr.instance.refreshToken, MyInfoMgr.instance.GetLocalRefreshToken());
            Assert.Equal(GamePlatform.Tencent_WX, PlatformSdkMgr.instance.gamePlatform);
        }

        [Fact]
        public void ASignInWhoseServerCantBeReachedFails()
        {
            // The login query asks the game's Lua for the login server; this one names a closed port.
            AppFacade.Instance.StartUp();
            // The port is read before Stop, so the Lua below names a port that nothing listens on.
            int closed = m_server.port;
            m_server.Stop();
            // Defines LoginLogic as a Lua global whose GetLoginWxIpPort returns the closed port.
            LuaManager.instance.lua.DoString("LoginLogic = { GetLoginWxIpPort = function() return '127.0.0.1', " + closed + " end }");
            try
            {
                PlatformSdkMgr.instance.Login(GamePlatform.Tencent_WX);
                Assert.True(RunUntil(() => m_events.Count > 0));
                Assert.Equal("failed:errcode:201,errmsg:QueryLoginDoError:errCode-2", m_events[0]);
                // After the failure the platform is back to None and no refresh token is saved.
                Assert.Equal(GamePlatform.None, PlatformSdkMgr.instance.gamePlatform);
                Assert.True(string.IsNullOrEmpty(MyInfoMgr.instance.GetLocalRefreshToken()));
            }
            finally
            {
                // This test started the facade itself, so it closes the Lua state on every exit
                // path.
                LuaManager.instance.Close();
            }
        }

        [Fact]
        public void AShareReachesTheSdkAndItsAnswerComesBack()
        {
            IShareResult result = null;
            ST.share.ShareText(WxShareScene.Session, "come and play", "fish", r => result = r);
            Assert.True(RunUntil(() => result != null));
            Assert.Equal(0, result.ret);
            Assert.Equal("Text", result.shareType);
            Assert.False(result.cancelled);
        }

        private class PayQuery : IWXPayQuery
        {
            public readonly List<int> ended = new List<int>();
            /// <summary>
            /// Answers the begin query at once with fixed order values and records each return code
            /// passed to the end query.
            /// </summary>
            public void QueryWXPayBegin(int diamond, int product, QueryWXPayBeginCallback cb) { cb(0, "order-1", "prepay-1", "nonce", "0", "sign"); }
            public void QueryWXPayEnd(string order_id, int return_code, QueryWXPayEndCallback cb) { ended.Add(return_code); }
        }

        [Fact]
        public void APaymentComesBackUnpaid()
        {
            IPayResult result = null;
            var query = new PayQuery();
            ST.pay.WxPay(query, 1, 60, r => result = r);
            Assert.True(RunUntil(() => result != null));
            Assert.Equal((int)PayErrCode.LuanchWXPayError, result.ret);
            // The launch fails, and the end query is called exactly once, with return code -1.
            Assert.Equal(new[] { -1 }, query.ended);
        }
    }
}
