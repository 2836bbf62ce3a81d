/*
 * Loads the four config bundles at startup on a temporary GameObject, whose coroutine opens them
 * one per frame. The bundles are kept in static fields for other code, and the path bundle is also
 * handed to PathMgr. Once all four are loaded and checked, it calls the callback given to
 * CreateLoader and destroys its GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CfgBundleLoader : MonoBehaviour
{
    public static AssetBundle essentialConfAssetBundle = null;
    public static AssetBundle unessentialConfAssetBundle = null;
    public static AssetBundle pathAssetBundle = null;
    public static AssetBundle aiAssetBundle = null;
    public static bool hasUnloadEssentialConfAssetBundle = false;
    private Action m_cb = null;

    public static void CreateLoader(Action cb)
    {
        GameObject go = new GameObject("GameEssentialResLoader");
        CfgBundleLoader loader = go.AddComponent<CfgBundleLoader>();
        loader.startLoad(cb);
    }

    public void startLoad(Action cb)
    {
        m_cb = cb;
        StartCoroutine(loadAll());
    }
    /// <summary>
    /// Each Load is synchronous; the yield after it only spreads the four loads over successive
    /// frames. A failed bundle leaves its field null and is reported by the asserts, but the
    /// coroutine still goes on to the callback.
    /// </summary>
    private IEnumerator loadAll()
    {
        AssetBundleLoader loader = createLoader("config/essentialconfig.bundle");
        loader.Load();
        essentialConfAssetBundle = loader.mainAsset as AssetBundle;
        yield return null;

        loader = createLoader("config/unessentialconfig.bundle");
        loader.Load();
        unessentialConfAssetBundle = loader.mainAsset as AssetBundle;
        yield return null;

        loader = createLoader("config/path.bundle");
        loader.Load();
        pathAssetBundle = loader.mainAsset as AssetBundle;
        PathMgr.instance.pathAssetBundle = pathAssetBundle;
        yield return null;

        loader = createLoader("config/ai.bundle");
        loader.Load();
        aiAssetBundle = loader.mainAsset as AssetBundle;
        yield return null;

        GameLogger.Assert(essentialConfAssetBundle != null, "essentialConfAssetBundle == null");
        GameLogger.Assert(unessentialConfAssetBundle != null, "unessentialConfAssetBundle == null");
        GameLogger.Assert(pathAssetBundle != null, "pathAssetBundle == null");
        GameLogger.Assert(aiAssetBundle != null, "aiAssetBundle == null");

        LoadFinished();
    }

    /// <summary>
    /// The external copy is used only when VersionMgr.isInExternal is set and the file exists;
    /// otherwise the internal path is used. The asset name becomes, for example,
    /// assets/resources/res/config/ai.bundle after lowercasing. Its .bundle extension makes getType
    /// pick AssetBundle, so mainAsset is the bundle itself.
    /// </summary>
    private AssetBundleLoader createLoader(string name)
    {
        string url = AssetBundleLoader.GetExternalUrl(ResourcePathBuilder.buildUnityEditorPath(name));
        GameLogger.Log("external path, " + url);

        if (!VersionMgr.isInExternal || !File.Exists(url))
        {
            url = AssetBundleLoader.GetInternalUrl(ResourcePathBuilder.buildUnityEditorPath(name));
            GameLogger.Log("internal path, " + url);
        }

        return new AssetBundleLoader(ResourcePathBuilder.buildUnityEditorPath(name), url);
    }

    private void LoadFinished()
    {
        GameLogger.Log("CfgBundleLoader.LoadFinished");
        if (m_cb != null)
        {
            m_cb();
        }
        Destroy(this.gameObject);
    }
}
