using UnityEngine;

namespace TalsaVel
{
	// 导致缺陷的可能原因参考 https://open.weibo.com/wiki/Error_code?sudaref=open.weibo.com
	public enum ShareErrCode
	{
		/// <summary>
		/// Shares the common 0, -1 and -2 values with the pay and login enums.
		/// </summary>
		Ok					= 0,	// 0成功
		Unknown				= -1,	// -1未知错误
		UserCancel			= -2,	// -2取消操作

		// 微信提供错误码
		NotInstallWX		= -3,	// -3未安装微信
		/// <summary>
		/// These are the positive counterparts of the chat SDK's negative BaseRespErrCode values.
		/// NotInstallWX is -3 and sits apart from SentFailed, which is 3.
		/// </summary>
		Comm				= 1,	// -1:sign错误 -2:操作太频繁请10s后再试 -3:IOS SDK层本地错误 提示用户"请确保手机安装了微信"
		SentFailed 			= 3,	// -3:IOS SDK层本地错误, OpenId为空 AccessToken为空 提示用户"请确保手机安装了微信"
		AuthDenied			= 4,	// -1:首选授权未填写包名或应用签名，-3:应用授权作用域（Scope）校验错误或未知编码
		Unsupport			= 5,	// 不支持错误(微信不支持此分享)
		Ban					= 6,	// 应用被封禁
	}

	// 分享接口
	public interface IShare {
		void ShareText(WxShareScene scene, string text, string desc, System.Action<IShareResult> onFinish);
		void SharePic(WxShareScene scene, string title, string desc, byte[] picData, System.Action<IShareResult> onFinish);
		void ShareUrl(WxShareScene scene, string url, string title, string desc, byte[] thumbPicData, System.Action<IShareResult> onFinish);
	}
}
