namespace TalsaVel
{
	// 分享结果
	public interface IShareResult : IResult {
		string shareType { get; }			// 分享的类型: Text, Pic, Url
	}
}
