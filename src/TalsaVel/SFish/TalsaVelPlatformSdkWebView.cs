/*
 * Opens a given URL with Unity's Application.OpenURL for the platform SDK manager.
 */
using UnityEngine;

namespace TalsaVel.SFish
{
    internal class TalsaVelPlatformSdkWebView : BasePlatformSdkWebView
    {
        public override void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }
    }
}
