/// <summary>
/// Base for platform SDK setup; subclasses override the empty Init.
/// </summary>
public class BasePlatformSdkInit
{
    public BasePlatformSdkInit()
    {
    }

    public virtual void Init()
    {
    }
}
