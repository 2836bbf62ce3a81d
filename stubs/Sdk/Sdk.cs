// Stand-in for the native login-platform, WeChat and Alipay SDKs that the game reaches through AndroidJavaClass: sign-in answers for a local test account, payment always answers unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Sdk
{
    /// <summary>The login platform's Java entry: remembers the object that native answers go to.</summary>
    [JavaClass("com.valmevio.talsavel.TalsaVelApi")]
    public static class TalsaVelApi
    {
        internal static string receiver;

        public static void ApiInit(string gameObjName) { receiver = gameObjName; }

        // There is no location service behind the stand-in.
        public static void QueryMyLocation(bool withReGeo, string userId) { Send(6, -1, "errCode", 11); }
        public static void QueryNearby(int radius, int timeRange, int count, double latitude, double longitude) { Send(7, -1, "errCode", 11); }

        /// <summary>Sends a message as the native side does: a JSON object to the receiver's OnTalsaVelRecvMsg.</summary>
        internal static void Send(int funcId, int callbackId, params object[] kv)
        {
            var sb = new StringBuilder("{\"sdsdkfuncid\":").Append(funcId).Append(",\"stsdkcbid\":").Append(callbackId);
            for (int i = 0; i < kv.Length; i += 2)
            {
                sb.Append(",\"").Append(kv[i]).Append("\":");
                if (kv[i + 1] is string) sb.Append('"').Append(((string)kv[i + 1]).Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
                else sb.Append(kv[i + 1]);
            }
            sb.Append('}');
            var go = receiver != null ? GameObject.Find(receiver) : null;
            if (go == null) { Debug.LogWarning("SDK: no receiver for " + sb); return; }
            go.SendMessage("OnTalsaVelRecvMsg", sb.ToString());
        }
    }

    /// <summary>The WeChat SDK's Java helper: the app counts as installed and signs in the local test account.</summary>
    [JavaClass("com.valmevio.talsavel.WxSdkApiHelper")]
    public static class WxSdkApiHelper
    {
        private const int WXAuthResp = 2, WXShareResp = 3, WXPayResp = 4;
        private static int s_codes;

        /// <summary>What a payment answers: -1, not paid (only a test's own call may set another).</summary>
        public static int payErrCode = -1;

        public static bool IsWXAppInstalled() { return true; }
        public static bool OpenWXApp() { return true; }

        // The auth answer is not tied to the request, so it goes to every waiting handler (-1).
        public static void Login(int callbackId, string state)
        {
            TalsaVelApi.Send(WXAuthResp, -1, "errCode", 0, "state", state, "code", "code-" + (++s_codes));
        }

        /// <summary>The refresh answer of the OAuth service for the local test account, as a file the WWW can read.</summary>
        public static string GetRefreshTokenUrl(string refreshToken)
        {
            string dir = Path.Combine(Application.persistentDataPath, "sdk");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "refresh_token.json");
            File.WriteAllText(file, "{\"access_token\":\"token-" + Guid.NewGuid().ToString("N") + "\",\"expires_in\":7200,\"refresh_token\":\"" +
                refreshToken + "\",\"openid\":\"local-test-account\",\"scope\":\"snsapi_userinfo\"}");
            return "file://" + file;
        }

        public static void ShareText(int callbackId, int scene, string text, string desc) { Shared(callbackId); }
        public static void SharePic(int callbackId, int scene, string title, string desc, byte[] pic) { Shared(callbackId); }
        public static void ShareUrl(int callbackId, int scene, string url, string title, string desc, byte[] thumb) { Shared(callbackId); }
        private static void Shared(int callbackId) { TalsaVelApi.Send(WXShareResp, callbackId, "errCode", 0); }

        public static void Pay(int callbackId, string partnerid, string prepayid, string package, string noncestr, string timestamp, string sign, string extData)
        {
            TalsaVelApi.Send(WXPayResp, -1, "errCode", payErrCode, "errMsg", payErrCode == 0 ? "" : "not paid", "prepayId", prepayid ?? "");
        }
    }

    /// <summary>The player activity that the WeGame SDK wrapper asks for.</summary>
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static readonly object currentActivity = new UnityPlayer();
    }
}
