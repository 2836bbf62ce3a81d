using System.Collections.Generic;


namespace TalsaVel
{
public enum CallbackFuncId
{
    // 由于微信的回调事件，都用的callbackId，而java传过来的回调funcid都是-2
    // 故这里的定义从-2起算
    WXShareResp = -2,
    WXAuthResp = -3,
	WXPayResp = -4,
}

public enum HttpMethod
{
    GET,
    POST,
}


}


namespace TalsaVel.WX
{

internal class LoginResult : ILoginResult, IResult
{
    public int ret { get; set; }
    public string errorMsg { get; set; }
    public System.Collections.IDictionary rawResult { get; set; }

    public bool cancelled { get; set; }
    public string openId { get; set; }
    public string token { get; set; }

    public string refreshToken { get; set; }
}

internal class PayResult : IPayResult, IResult {
	public PayType payType {
		get { return PayType.Wx; }
	}
    public int ret { get; set; }
    public string errorMsg { get; set; }
    public System.Collections.IDictionary rawResult { get; set; }

    public bool cancelled { get; set; }
}

internal class ShareResult : IShareResult, IResult {
    public int ret { get; set; }
    public string errorMsg { get; set; }
    public System.Collections.IDictionary rawResult { get; set; }

    public bool cancelled { get; set; }
    public string openId { get; set; }
    public string shareType { get; set; }
}


}
