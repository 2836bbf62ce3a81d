/*
 * Opens URLs through the WeChat SDK instead of the base no-op.
 */
using UnityEngine;


public class WXPlatformSdkWebView : BasePlatformSdkWebView
{
    public WXPlatformSdkWebView()
    {
    }

    public override void OpenUrl(string url)
    {
        WXSdk.WGPlatform.instance.GoToUrl(url);
    }

}
