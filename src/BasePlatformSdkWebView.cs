/*
 * Default web view whose OpenUrl does nothing until a subclass overrides it.
 */
using UnityEngine;

public class BasePlatformSdkWebView
{
    public BasePlatformSdkWebView()
    {
    }

    public virtual void OpenUrl(string url)
    {

    }
}
