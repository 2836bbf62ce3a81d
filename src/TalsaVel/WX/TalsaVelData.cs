/*
 * Result holders that the WeChat code fills and passes back through the shared result interfaces.
 * A ret of 0 means success, cancelled marks a user cancel, and rawResult keeps the decoded JSON
 * when there was one.
 */
using System.Collections.Generic;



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
	/// <summary>
	/// Fixed to Wx, whatever the result holds.
	/// </summary>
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
