/*
 * Sends text and URL shares to WeChat sessions through the SDK; picture sharing keeps the base
 * class's empty methods.
 */
using UnityEngine;

public class WXPlatformSdkShare : BasePlatformSdkShare
{
    public WXPlatformSdkShare()
    {
    }

    public override void ShareTextToSession(string title, string text)
    {
        WXSdk.WGPlatform.instance.ShareTextToWXSession(title, text);
    }

    public override void ShareUrlToWXSession(string title, string txt, string url, byte[] icon)
    {
        WXSdk.WGPlatform.instance.ShareUrlToWXSession(title, txt, url, icon);
    }
}
