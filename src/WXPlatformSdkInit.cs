/*
 * Fills the init step of the SDK by calling WGPlatform.instance.Init.
 */
using WXSdk;

public class WXPlatformSdkInit : BasePlatformSdkInit
{
    public override void Init()
    {
        WGPlatform.instance.Init();
    }
}
