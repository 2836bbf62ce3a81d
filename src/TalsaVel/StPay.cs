/*
 * A payment goes to the WeChat SDK given at construction or to the Alipay SDK set later. When the
 * chosen SDK is absent, the caller gets a NotInstallApp result at once through NotInstalled.
 */
using System;

namespace TalsaVel
{
	/// <summary>
	/// Payment through the WeChat SDK or Alipay; a payment way the platform lacks answers
	/// NotInstallApp.
	/// </summary>
	internal class StPay : IPay
	{
		private IWxSdk mWxSdk;
		private IAlipaySdk mAlipay;

		public StPay(IWxSdk wxSdk)
		{
			mWxSdk = wxSdk;
		}

		public void SetAlipay(IAlipaySdk alipay)
		{
			// Passing null makes Alipay unsupported again.
			mAlipay = alipay;
		}

		public void WxPay(IWXPayQuery qry, int product, int diamond, Action<IPayResult> onFinish)
		{
			if (mWxSdk == null)
			{
				NotInstalled(onFinish);
				return;
			}
			mWxSdk.Pay(qry, product, diamond, onFinish);
		}

		public void AlipayPay(IAlipayPayQuery qry, int product, int diamond, Action<IPayResult> onFinish)
		{
			if (mAlipay == null)
			{
				NotInstalled(onFinish);
				return;
			}
			mAlipay.Pay(qry, product, diamond, onFinish);
		}

		public bool IsSupport(PayType type)
		{
			// Any other PayType gives false.
			return (type == PayType.Wx && mWxSdk != null) || (type == PayType.Alipay && mAlipay != null);
		}

		private static void NotInstalled(Action<IPayResult> onFinish)
		{
			if (onFinish != null)
			{
				onFinish(new WX.PayResult() { ret = (int)PayErrCode.NotInstallApp });
			}
		}
	}
}
