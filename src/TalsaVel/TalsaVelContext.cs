/*
 * Declares the shared types of the SDK layer. Callback IDs, delegates and query interfaces let the
 * pay and login flows ask the game's server for order and token data. IResult is the base that the
 * location, login and pay results extend. IWxSdk is the WeChat SDK facade, and the remaining enums
 * cover HTTP method, login type, share scene and platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using File = System.IO.File;
using UnityEngine;

using IE = System.Collections.IEnumerator;

namespace TalsaVel
{
	// 回调ID
	public enum CallbackFuncId
	{
		// App杂项
		AppMiscAwake = 1,
		// 微信回调
		WXAuthResp = 2,
		WXShareResp = 3,
		WXPayResp = 4,
		// 支付宝回调
		AlipayPayResp = 5,
		// 高德地图回调
		AMapMyLocationResp = 6,
		AMapNearbyResp = 7,
		AMapUploadResp = 8,
		// 查权限
		CheckPermission = 9
	}

	// 换取token回调
	public delegate void QueryAccessTokenCallback(int errCode, string openid, string token, string refresh_token);

	// 查询登录接口
	public delegate void QueryLoginDoCallback(int errCode, string state);

	// 查询微信支付接口
	public delegate void QueryWXPayBeginCallback(int error_code, string order_id, string prepayid, string noncestr, string timestamp, string sign);

	// 查询定制web支付接口
	public interface IWXPayQuery 
	{
		/// <summary>
		/// The begin callback supplies an order_id along with the prepay fields, and QueryWXPayEnd
		/// takes an order_id plus a return code.
		/// </summary>
		void QueryWXPayBegin(int diamond, int product, QueryWXPayBeginCallback cb);
		void QueryWXPayEnd(string order_id, int return_code, QueryWXPayEndCallback cb);
	}

	public delegate void QueryWXPayEndCallback(int error_code);

	// 查询支付宝支付接口
	public delegate void QueryAlipayPayBeginCallback(int error_code, string order_id, string order_info);

	// 查询支付宝支付接口
	public interface IAlipayPayQuery 
	{
		void QueryAlipayPayBegin(int diamond, int product, QueryAlipayPayBeginCallback cb);
		void QueryAlipayPayEnd(string order_id, int return_code, QueryAlipayPayEndCallback cb);
	}

	public delegate void QueryAlipayPayEndCallback(int error_code);

	// 结果基础接口
	public interface IResult {
		int ret { get; }
		string errorMsg { get; }
		IDictionary rawResult { get; }
		/// <summary>
		/// This flag is separate from ret, although each error enum shown also defines UserCancel
		/// as -2.
		/// </summary>
		bool cancelled { get; }
	}

	// 微信SDK接口
	public interface IWxSdk {
		void Init();
		void Login(ILoginQuery iqr, System.Action<ILoginResult> onFinish);
		void Logout();
		bool IsAppInstalled();
		void RefreshToken(System.Action<ILoginResult> onFinish);
		void RefreshToken(string refreshToken, System.Action<ILoginResult> onFinish);
		void ShareText(WxShareScene scene, string text, string description, System.Action<IShareResult> onFinish);
		void SharePic(WxShareScene scene, string title, string desc, byte[] picData, System.Action<IShareResult> onFinish);
		void ShareUrl(WxShareScene scene, string url, string title, string desc, byte[] thumbPicData, System.Action<IShareResult> onFinish);
		void Pay(IWXPayQuery payQry, int product, int diamond, System.Action<IPayResult> onFinish);
	}

	// HTTP方法
	public enum HttpMethod { GET, POST }

	// 登录类型
	public enum LoginType
	{
		/// <summary>
		/// Zero is the default of any uninitialized LoginType, so an unset field reads as None.
		/// </summary>
		None = 0,
		Wx = 1,
	}

	// 分享场景
	public enum WxShareScene
	{
		Timeline = 0,	// 分享到朋友圈
		/// <summary>
		/// This member and the next have no explicit values, so Session is 1 and Favorite is 2.
		/// </summary>
		Session,		// 分享给朋友
		Favorite,		// 收藏
	}

	// SDK平台
	public enum Platform
	{
		WX = 0,		// WX平台
		QQ = 1,		// QQ平台
	}
}
