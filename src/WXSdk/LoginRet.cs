/*
 * Holds the result of a WeChat OAuth token request, parsed from JSON by LitJson, with errcode and
 * errmsg reporting failures. ParseJson turns response text into a LoginRet, and ToString prints
 * every field, one per line, for logging.
 */
using UnityEngine;
using System.Text;
using System;
using LitJson;

namespace WXSdk
{
    public class LoginRet
    {
        /// <summary>
        /// Field names must match the JSON keys exactly, since JsonMapper fills public fields by
        /// name.
        /// </summary>
        public int errcode;
        public string errmsg;

        public string access_token;
        public int expires_in;
        public string refresh_token;
        public string openid;
        public string scope;
        public string unionid;


        /// <summary>
        /// Never returns null: invalid JSON is logged and yields a LoginRet with errcode -1 and the
        /// text as errmsg, as a failed request does.
        /// </summary>
        public static LoginRet ParseJson(string json)
        {
            try
            {
                LoginRet ret = JsonMapper.ToObject<LoginRet>(json);
                return ret;
            }
            catch (Exception ex)
            {
                Debug.Log("errro:" + ex.Message + "\n" + ex.StackTrace);
            }

            // Reached only when parsing threw; the raw text goes into errmsg so the caller still
            // sees what the server sent.
            LoginRet failed = new LoginRet();
            failed.errcode = -1;
            failed.errmsg = json;
            return failed;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("errcode:" + errcode);
            builder.AppendLine("errmsg:" + errmsg);
            builder.AppendLine("access_token:" + access_token);
            builder.AppendLine("expires_in:" + expires_in);
            builder.AppendLine("refresh_token:" + refresh_token);
            builder.AppendLine("openid:" + openid);
            builder.AppendLine("scope:" + scope);
            builder.AppendLine("unionid:" + unionid);

            return builder.ToString();
        }
    }
}
