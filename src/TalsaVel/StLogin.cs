/*
 * Login, token refresh and logout are forwarded to the IWxSdk passed to the constructor. Each
 * outcome goes through Finish: the SDK's own results, and the failures made here when there is no
 * SDK or the type is unsupported. mCurLoginType holds the type of the last successful login and
 * goes back to None on Logout.
 */
using System;

namespace TalsaVel
{
	/// <summary>
	/// Login through the WeChat SDK. Every finished login, refresh and logout is also told to the
	/// listeners of onLoginFinish, onRefreshTokenFinish and onLogout.
	/// </summary>
	internal class StLogin : ILogin
	{
		private IWxSdk mWxSdk;
		/// <summary>
		/// Only a login whose result has ret 0 changes this; a failed login leaves the earlier type
		/// in place.
		/// </summary>
		private LoginType mCurLoginType = LoginType.None;

		public event Action<ILoginResult> onLoginFinish;
		public event Action<ILoginResult> onRefreshTokenFinish;
		public event Action onLogout;

		public StLogin(IWxSdk wxSdk)
		{
			mWxSdk = wxSdk;
		}

		public void Login(ILoginQuery iqry, LoginType type, Action<ILoginResult> onFinish)
		{
			if (!IsSupport(type))
			{
				// No SDK for the type: the result says so, as an unknown error.
				Finish(new WX.LoginResult() { ret = (int)LoginErrCode.Unknown, errorMsg = "login type not supported: " + type }, onLoginFinish, onFinish);
				return;
			}
			mWxSdk.Login(iqry, res => {
				// Only ret 0 counts as success; any other code still reaches the listeners and
				// onFinish.
				if (res.ret == 0)
				{
					mCurLoginType = type;
				}
				Finish(res, onLoginFinish, onFinish);
			});
		}

		public void AutoLogin(ILoginQuery iqry, LoginType loginType, Action<ILoginResult> onFinish)
		{
			// There is no separate automatic path, so the same support check and callbacks as
			// Login apply.
			Login(iqry, loginType, onFinish);
		}

		public LoginType GetCurrentLoginType()
		{
			return mCurLoginType;
		}

		public bool IsSupport(LoginType loginType)
		{
			// A null SDK makes Login fail here, before the SDK is touched.
			return loginType == LoginType.Wx && mWxSdk != null;
		}

		public void Logout()
		{
			if (mWxSdk != null)
			{
				mWxSdk.Logout();
			}
			// The type is reset and listeners are told even when there is no SDK to log out of.
			mCurLoginType = LoginType.None;
			if (onLogout != null)
			{
				onLogout();
			}
		}

		public void RefreshToken(Action<ILoginResult> onFinish)
		{
			if (mWxSdk == null)
			{
				// Unlike the unsupported-login case, this failure carries no error message.
				Finish(new WX.LoginResult() { ret = (int)LoginErrCode.Unknown }, onRefreshTokenFinish, onFinish);
				return;
			}
			mWxSdk.RefreshToken(res => Finish(res, onRefreshTokenFinish, onFinish));
		}

		public void RefreshToken(string refreshToken, Action<ILoginResult> onFinish)
		{
			if (mWxSdk == null)
			{
				Finish(new WX.LoginResult() { ret = (int)LoginErrCode.Unknown }, onRefreshTokenFinish, onFinish);
				return;
			}
			mWxSdk.RefreshToken(refreshToken, res => Finish(res, onRefreshTokenFinish, onFinish));
		}

		/// <summary>
		/// Listeners run before the per-call callback, and either may be null.
		/// </summary>
		private static void Finish(ILoginResult res, Action<ILoginResult> listeners, Action<ILoginResult> onFinish)
		{
			if (listeners != null)
			{
				listeners(res);
			}
			if (onFinish != null)
			{
				onFinish(res);
			}
		}
	}
}
