using System;
using UnityEngine;

using TalsaVel;

namespace TalsaVel
{
	// 导致缺陷的可能原因参考 https://pay.weixin.qq.com/wiki/doc/api/app/app.php?chapter=9_2
	public enum PayErrCode
	{
		/// <summary>
		/// Ok, Unknown and UserCancel match the values in LoginErrCode and ShareErrCode, so a
		/// shared check on 0, -1 or -2 works across services.
		/// </summary>
		Ok                  = 0,    // 0成功
		Unknown             = -1,   // -1未知错误
		UserCancel          = -2,   // -2取消操作

		// 微信、支付宝购买返回值
		HasnotPayQuery		= 100,	// 未调用IPay.PayQuery
		NotInstallApp		= 101,	// 调用支付时，没有安装应用

		// ===== 预支付状态 =====
		// 查询支付服务器返回
		PayBeginUnknown		= 200,	// 查询支付动作时，服务器返回错误操作错误。
		PayNotEnable		= 201,	// 支付未开启，App端弹泡泡显示启示告诉用户此功能暂时关闭。
		GenOrderFailed		= 202,	// 生成订单失败
		ArgsError			= 203,	// 传入PayBegin的参数错误，比如钻石<=0或者product不合法
		ConnectPaySvrFailed	= 204,	// 连接支付服务器失败
		PaySvrStateNot200	= 205,	// 支付服务器state!=200
		ParsePaySvrDataFailed = 206,	// 解析支付服务器返回的data失败
		PayFailed			= 207,	// 支付服务器返回支付失败
		ParsePayDataFailed  = 208,  // 解释data失败
		SvrError			= 209,	// 服务器错误
		NotFoundOrder		= 210,	// 定制web订单没有找到
		OrderClosed			= 211,	// 定制web订单已关闭
		OrderInvalid		= 212,	// 定制web订单无效
		PayPubKeyInvalid	= 213,	// 支付公钥无效
		SignInvalid			= 214,	// 签名错误
		SvrCfgError			= 215,	// 服务器配置错误写日志报警处理
		TransactionIsFinish	= 216,	// 事务处理完成
		TransactionExpiration=217,	// 事务过期

		// ===== Query查询微信统一返回预支付信息 =====
		// 调启微信时，微信SDK返回错误用户可以看到，但给开发者记
		LuanchWXPayUnknown	= 300,	// 拉起微信支付，微信SDK返回未知错误，提示用户调起微信支付失败就可以了
		LuanchWXPayError	= 301,	// 微信支付，不给用户提示

		// ===== 调启支付宝时，支付宝SDK返回错误，用户看不到，给开发 =====
		LuanchAlipayUnknown	= 400,	// 拉起支付宝支付，支付宝SDK返回未知错误，提示用户调起支付失败
		LuanchAlipayError	= 401,	// 支付宝SDK返回的$resultStatus != 9000
		LuanchAlipayNoRetJson=402,	// 支付宝SDK返回的值不是合法的一个json文本
		LuanchAlipayNoRetCode=403,	// 支付宝SDK返回的json中没有Code字段
		LuanchAlipayProcessing=404,	// 支付宝SDK返回，订单处理中
		LuanchAlipayOrderFail=405,	// 订单支付失败
		LuanchAlipayRepeat	= 406,	// 订单重复提交
		/// <summary>
		/// 407 is not assigned.
		/// </summary>
		LuanchAlipayNetErr	= 408,	// 网络连接出错
		LuanchAlipayOtherErr= 409,	// 其他支付错误
		LuanchAlipayCodeNotInt=410,	// 支付宝SDK返回Code字段非整型int数据
	}

	/// <summary>
	/// Ipa has no method on IPay. IsSupport is the way to ask whether a type can be used.
	/// </summary>
	public enum PayType {
		Wx = 0,
		Alipay = 1,
		Ipa = 2,
	}

	// 支付结果
	public interface IPayResult : IResult {
		PayType payType { get; }
	}

	// 支付接口
	public interface IPay {
		void WxPay(IWXPayQuery qry, int product, int diamond, System.Action<IPayResult> onFinish);
		void AlipayPay(IAlipayPayQuery qry, int product, int diamond, System.Action<IPayResult> onFinish);
		bool IsSupport(PayType type);
	}

	// 支付宝SDK接口
	public interface IAlipaySdk {
		void Init();
		void Pay(IAlipayPayQuery qry, int product, int diamond, System.Action<IPayResult> onFinish);
	}
}
