using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TalsaVel;

#if UNITY_IPHONE
#endif

namespace TalsaVel
{
	// 微博、微信、QQ登录错误码
	// 返回值参考 https://open.weibo.com/wiki/Error_code?sudaref=open.weibo.com
	public enum LoginErrCode
	{
		// 通用返回值
		Ok					= 0,	// 0成功
		Unknown				= -1,	// -1未知错误
		UserCancel			= -2,	// -2取消操作
		NotInstallWX		= -3,		// -3未安装微信

		// 微信提供错误码
		Comm				= 1,	// -1:sign错误 -2:操作太频繁请10s后再试 -3:IOS SDK层本地错误 提示用户"请确保手机安装了微信"
		SentFailed 			= 3,	// -3:IOS SDK层本地错误, OpenId为空 AccessToken为空 提示用户"请确保手机安装了微信"
		AuthDenied			= 4,	// -1:首选授权未填写包名或应用签名，-3:应用授权作用域（Scope）校验错误或未知编码
		Unsupport			= 5,	// 不支持错误(微信不支持此分享)
		Ban					= 6,	// 应用被封禁

		// 读取接口返回
		WXLoginNoResultError	= 100,	// 访问微信登录接口，没有返回结果
		WXLoginNoAuthUrlError	= 101,	// 访问微信登录接口，返回结果里没有授权地址

		QueryLkLoginSvrNetErr	= 103,	// 登录服务器URL错误

		QueryLkLoginSvrResErr	= 104,	// 登录服务器返回错误
		QueryWxRefreshTokenUrlNetErr	= 105,	// 不合法的URL
		QueryWxRefreshTokenUrlResErr	= 106,	// 服务器返回!=0
		QueryWxRefreshTokenParamEmpty = 106,
		
		QueryLoginDoError		= 201,	// 登录错误
		QueryLoginTokenError	= 202,	// 登录返回的token错误
	}

	// 登录时，提供查询接口
	public interface ILoginQuery {
		// 查询登录动作
		void QueryLoginDo(LoginType type, QueryLoginDoCallback cb);

		// 使用登录返回的code，code是一次性的，换取用户的openId和token
		void QueryAccessToken(LoginType type, string state, string code, QueryAccessTokenCallback cb);
	}

	// 登录结果
	public interface ILoginResult : IResult {
		string openId { get; }					// 用户ID
		string token { get; }					// 一个短token
		string refreshToken { get; }			// 可以使用refreshToken来尝试换取一个新的短token
	}

	// Login接口
	public interface ILogin {
		// 登录
		void	Login(ILoginQuery iqry, LoginType type, System.Action<ILoginResult> onFinish);

		// 自动登录
		void	AutoLogin(ILoginQuery iqry, LoginType loginType, System.Action<ILoginResult> onFinish);

		// 查询当前登录类型
		LoginType GetCurrentLoginType();

		// 查询是否支持登录类型
		bool IsSupport(LoginType loginType);

		// Logout
		void	Logout();

		// 刷新token
		void	RefreshToken(System.Action<ILoginResult> onFinish) ;
		void	RefreshToken(string refreshToken, System.Action<ILoginResult> onFinish);
	}

	// 个人信息接口
	public interface IMyInfo {
		PersonInfo myInfo { get; }
		string openId { get; }
		string token { get; }

		// 查询自己的信息
		void QueryMyInfo(System.Action<bool, PersonInfo> onFinish);

		// 查询好友信息
		void QueryMyFriendInfo(System.Action<bool, IList<PersonInfo>> onFinish);
	}
}
