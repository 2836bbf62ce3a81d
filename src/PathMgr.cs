using UnityEngine;

/// <summary>
/// Holds the path config bundle that CfgBundleLoader opens.
/// </summary>
public class PathMgr
{
    private static PathMgr s_instance;

    public static PathMgr instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PathMgr();
            }
            return s_instance;
        }
    }

    public AssetBundle pathAssetBundle { get; set; }
}
