  /*
   * Builds uppercase MD5 signatures over sorted key-value pairs and runs WX login and payment as
   * chains of callbacks. Login gets a state from the query service, passes it to the SDK, then
   * exchanges the returned state and code for an open id and tokens. Payment begins an order on
   * the server, launches the client SDK with it, and reports the client outcome back before
   * answering. Any failing step answers onFinish with a code and ends the chain.
   */
  using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaVel.WX;

namespace TalsaVel.WX {

	internal class WxUtil {
		private static ItemComparer defcmp = new ItemComparer();

		private class ItemComparer : IComparer {
			/// <summary>
			/// Sorts by key with string.CompareTo, which is culture-sensitive, and a null left key
			/// sorts first. Items must be boxed KeyValuePair&lt;string,string&gt; or the casts
			/// throw.
			/// </summary>
			public int Compare(object x, object y) {
				var xit = (KeyValuePair<string, string>) x;
				var yit = (KeyValuePair<string, string>) y;
				if (xit.Key == null) {
					return -1;
				} 
				return xit.Key.CompareTo(yit.Key);
			}
		}

		public static string Sign(string key, Dictionary<string, string> args) {
			ArrayList al = new ArrayList();
			foreach(var o in args) {
				al.Add(new KeyValuePair<string,string>(o.Key, o.Value));
			}
			return _Sign(key, al);
		}

		/// <summary>
		/// Reads args as alternating key and value, so Sign(k, "a","1","b","2") gives a=1 and b=2.
		/// An odd count makes args[i+1] run past the end and throw.
		/// </summary>
		public static string Sign(string key, params string[] args) {
			ArrayList al = new ArrayList();
			for(int i = 0; i < args.Length; i += 2) {
				al.Add(new KeyValuePair<string, string>(args[i], args[i+1]));
			}
			return _Sign(key, al);
		}

		/// <summary>
		/// Example: pairs b=2, a=1 and c="" with key K become "a=1&amp;b=2&amp;key=K" before
		/// hashing. The pair c is dropped for its empty value, and a sorts before b.
		/// </summary>
		static private string _Sign(string key, ArrayList args) {
			RemoveEmptyItem(args);
			args.Sort(defcmp);
			string text = BuildSignString(key, args);
			text = MD5(text);
			text = text.ToUpper();
			return text;
		}

		/// <summary>
		/// Text becomes bytes through Encoding.Default, the platform default. The 16-byte digest
		/// becomes 32 hex digits once BitConverter's dashes are removed.
		/// </summary>
		private static string MD5(string text) {
			System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider ();
			byte[] inputBytes = System.Text.Encoding.Default.GetBytes(text);
			byte[] hash = md5.ComputeHash (inputBytes);
			return BitConverter.ToString (hash).Replace("-", string.Empty);
		}

		private static void RemoveEmptyItem(ArrayList args) {
			// Walks backward so RemoveAt does not shift indices still to be checked.
			for(int i = args.Count-1; i >= 0; --i) {
				KeyValuePair<string, string> item = (KeyValuePair<string, string>) args[i];
				if (string.IsNullOrEmpty(item.Value) || string.IsNullOrEmpty(item.Key)) {
					args.RemoveAt(i);
					continue;
				}
			}
		}

		/// <summary>
		/// The key is appended even when no pairs remain, so an empty list with key K yields
		/// "&amp;key=K".
		/// </summary>
		private static string BuildSignString(string key, ArrayList args) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 0; i < args.Count; ++i) {
				if (i > 0) {
					sb.Append("&");
				}
				KeyValuePair<string, string> item = (KeyValuePair<string, string>) args[i];
				sb.Append(item.Key);
				sb.Append("=");
				sb.Append(item.Value);
			}
			sb.Append("&key=").Append(key);
			return sb.ToString();
		}
	}

internal class LoginRoutine {

	public interface ILogin {
		void Login(string state, Action<Hashtable> onFinish);
	}

	public static void Login(ILogin sdk, ILoginQuery iqr, Action<ILoginResult> onFinish) {
		iqr.QueryLoginDo(LoginType.Wx, (errCode, state)=>{
			Debug.Log("WXLogin QueryLoginDo cb:errCode" + errCode);
			if (errCode != 0) {
				if (onFinish != null) {
					onFinish(new LoginResult() {
						ret = 201,
						errorMsg = "QueryLoginDoError:errCode" + errCode
					});
				}
				return;
			}
			_Login(sdk, state, iqr, onFinish);
		});
	}

	static void _Login(ILogin sdk, string state, ILoginQuery iqr, Action<ILoginResult> onFinish) {
		sdk.Login(state, (o)=>{
			OnLoginCb(o, iqr, onFinish);
		});
	}

	/// <summary>
	/// Result codes are 100 when the SDK returned nothing, 101 when state or code is missing or
	/// empty, and 202 when the token query fails. On success ret keeps LoginResult's initial value,
	/// and openId, token and refreshToken are set. Every report is skipped when onFinish is null.
	/// </summary>
	static void OnLoginCb(Hashtable json, ILoginQuery iqr, Action<ILoginResult> onFinish) {
		Debug.Log("WXLogin:OnLoginCb ");
		LoginResult res = new LoginResult();
		if (json == null) {
			res.ret = 100; // not finish login.
			if (onFinish != null) {
				onFinish(res);
			}
			return;
		}
		string state = (string) json["state"];
		string code = (string) json["code"];
		if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(code)) {
			res.ret = 101; // not finish login.
			if (onFinish != null) {
				onFinish(res);
			}
			return;
		}
		iqr.QueryAccessToken(LoginType.Wx, state, code, 
			(errCode, openid, token, refresh_token) => {
				if(errCode != 0) {
					res.ret = 202; // QueryAccessToken Error.
					res.errorMsg = "QueryLoginTokenError:errCode" + errCode;
					if (onFinish != null) {
					onFinish(res);
					}
					return;
				}
				res.openId = openid;
				res.token = token;
				res.refreshToken = refresh_token;
				if (onFinish != null) {
					onFinish(res);
				}
		});
	}
}

internal class PayRoutine {

	public interface IPay {
		void Pay(string partnerid, string prepayid, string package,
				 string noncestr, string timestamp, string sign, string extData,
				 Action<LuanchPayRes> onFinish);
	}

	public class LuanchPayRes {
		public int errCode;
		public string errMsg;
		public string prepayId;
		public string returnKey;
		public string extData;
	};

	/// <summary>
	/// Set by Init and passed to every SDK pay call. It stays null until Init runs.
	/// </summary>
	private static string partnerId = null;

	public static void Init(string partnerId_) {
		partnerId = partnerId_;
	}

	/// <summary>
	/// A null payQry ends the flow at once with ret 100.
	/// </summary>
	public static void Pay(IPay ipay, IWXPayQuery payQry, int diamond, int product, Action<IPayResult> onFinish) {
		if (payQry == null) {
			if (onFinish != null) {
				onFinish (new PayResult () {
					ret = 100
				});
			}
			return;
		}
		payQry.QueryWXPayBegin(diamond, product, (e, o, p, n, t, s)=>{
			OnPayBegin(e, o, p, n, t, s, onFinish, payQry, ipay);
		});
	}

	private static void OnPayBegin(int error_code, string order_id, string prepayid, string noncestr,
	                               string timestamp, string sign, Action<IPayResult> onFinish, IWXPayQuery payQry, IPay ipay) {
		PayErrCode p_err_code = GetPayQueryPayErrCode(error_code);
		if (p_err_code != PayErrCode.Ok) {
			if (onFinish != null) {
				onFinish(new PayResult() {
					ret=(int)p_err_code});
			}
			return;
		}
		ipay.Pay(partnerId, prepayid, "Sign=WXPay", noncestr, timestamp, sign, null, 
         (o) => {
             OnLuanchPayFinish(o, payQry, order_id, onFinish);
         });
	}

	/// <summary>
	/// The server hears the client outcome on both branches. On failure it is told without a
	/// callback, and onFinish is answered at once with cancelled set only for UserCancel. On
	/// success the server's reply sets the final code.
	/// </summary>
	private static void OnLuanchPayFinish(LuanchPayRes ret, IWXPayQuery payQry, string order_id, Action<IPayResult> onFinish) {
		PayErrCode luanch_wxpay_err_code = GetLuanchWXPayErrCode(ret.errCode);
		if (luanch_wxpay_err_code != PayErrCode.Ok) {
			payQry.QueryWXPayEnd(order_id, ret.errCode, null);
			if (onFinish != null) {
				onFinish(new PayResult() { ret=(int)luanch_wxpay_err_code, 
					cancelled=luanch_wxpay_err_code == PayErrCode.UserCancel});
			}
			return;
		}
		payQry.QueryWXPayEnd(order_id, ret.errCode, (o) => {
			OnPayEnd(o, onFinish);
		});
	}

	private static void OnPayEnd(int error_code, Action<IPayResult> onFinish) {
		if (onFinish != null) {
			onFinish(new PayResult() { ret=(int)GetPayQueryPayErrCode(error_code)});
		}
	}

	/// <summary>
	/// Maps 0 to Ok and 1 to 17 onto enum values 201 to 217 (5 becomes 205). Any negative code, or
	/// any code above 17, maps to Unknown.
	/// </summary>
	private static PayErrCode GetPayQueryPayErrCode(int error_code) {
		if (error_code == 0) {
			return PayErrCode.Ok;
		} else if (error_code < 0 || error_code > 17) {
			return PayErrCode.Unknown;
		}
		return (PayErrCode) (error_code + 200);
	}
	
	private static PayErrCode GetLuanchWXPayErrCode(int error_code) {
		if (error_code == 0) {
			return PayErrCode.Ok;
		} else if (error_code == -2) {
			return PayErrCode.UserCancel;
		} else if (error_code == -1) {
			return PayErrCode.LuanchWXPayError;
		}
		return PayErrCode.LuanchWXPayUnknown;
	}

	
}
}
