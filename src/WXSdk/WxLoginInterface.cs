using UnityEngine;

namespace WXSdk
{
	// 对应微信分享错误码
	public enum BaseRespErrCode {
		/// <summary>
		/// These are the SDK's raw values and are negative. ShareErrCode and LoginErrCode use the
		/// positive counterparts for the same cases, for example ERR_COMM -1 and Comm 1.
		/// </summary>
		ERR_OK = 0,				//正常返回
		ERR_COMM = -1,			//一般错误提示
		ERR_USER_CANCEL = -2,	//用户点击取消后返回
		ERR_SENT_FAILED	 = -3,	//发送失败
		ERR_AUTH_DENIED	 = -4,	//授权失败
		ERR_UNSUPPORT = -5,		//微信不支持
		ERR_BAN = -6,			//被封禁
	}

	// 微信登录回调
	public delegate void LoginDelegate(LoginRet ret);

	/// <summary>
	/// Shares LoginRet with LoginDelegate, so a refresh result has the same shape as a login
	/// result.
	/// </summary>
	public delegate void RefreshTokenDelegate(LoginRet ret);

	// Sdk apis
	public interface IWXSdk
	{
		// 初始化
		void Init();

		// 微信登陆
		void WGLogin();

		// 微信注销
		void WGLogout();

		// 刷新微信登录
		void WGRefreshWXToken();

		// 是否安装了微信
		bool IsWXAppInstalled();

		//打开外部链接，游戏外部跳转使用
		void GoToUrl(string url);

		// 分享到微信好友,文本消息分享
		void ShareTextToWXSession(string title, string txt);

		// 分享到微信好友,分享链接
		void ShareUrlToWXSession(string title, string txt, string url, byte[] icon);
	}
}
