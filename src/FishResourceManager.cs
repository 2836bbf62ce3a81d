/// <summary>
/// The levels of resource optimisation that the settings offer.
/// </summary>
public class FishResourceManager
{
    public enum eResourceLevel
    {
        None = 0,
        SemiOptimize = 1,
        Optimize = 2,
    }
}
