/*
 * Loads Unity asset bundles from file paths and takes one asset out of each. All loaders share
 * loaded bundles through a static map, keyed by lowercased asset name, that keeps a reference
 * count for each bundle. Initialize must run first: the constructor reads the manifest to list a
 * bundle's dependencies, and without it that list stays empty. Load brings in the dependencies,
 * then the main bundle, then the asset. Unload counts references back down and unloads a bundle
 * and its dependencies once the last holder lets go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AssetBundleLoader : BaseResLoader
{
    /// <summary>
    /// Cache entry pairing a loaded bundle with its number of holders; the count starts at 1
    /// because the entry is created by the load that first opens the bundle.
    /// </summary>
    private class BundleInfo
    {
        public AssetBundle ab;
        public int reference;

        public BundleInfo(AssetBundle ab)
        {
            this.ab = ab;
            this.reference = 1;
        }
    }
    /// <summary>
    /// Empty rather than null when no manifest is loaded, so the loops in Load and Unload run zero
    /// times.
    /// </summary>
    private string[] m_dependencies = null;
    private static AssetBundleManifest s_manifest = null;
    private static AssetBundle s_manifestAssetBundle = null;
    /// <summary>
    /// Shared by every loader; it holds both main bundles and dependency bundles, each under its
    /// own name.
    /// </summary>
    private static Dictionary<string, BundleInfo> s_assetMap = null;
    static AssetBundleLoader()
    {
        s_assetMap = new Dictionary<string, BundleInfo>();
    }
    public AssetBundleLoader(string name, string assetUrl)
        : base(name, assetUrl)
    {
        m_dependencies = new string[] { };
        if (s_manifest != null)
        {
            m_dependencies = s_manifest.GetAllDependencies(m_assetName);
        }
    }

    public static void Initialize()
    {
        loadAssetBundleManifest();
    }

    private static void loadAssetBundleManifest()
    {
        // Reloading unloads the previous manifest bundle first, including the objects loaded from
        // it.
        if (s_manifestAssetBundle != null)
        {
            s_manifestAssetBundle.Unload(true);
        }

        // The manifest is read from a bundle named res inside the external res folder, giving
        // persistentDataPath/res/res.
        string externalPath = GetExternalUrl("res");
        if (File.Exists(externalPath))
        {
            s_manifestAssetBundle= AssetBundle.LoadFromFile(externalPath);
            GameLogger.Assert(s_manifestAssetBundle != null, "mainfest aseetbundle == null");

            if (s_manifestAssetBundle != null)
            {
                s_manifest = (AssetBundleManifest)s_manifestAssetBundle.LoadAsset("AssetBundleManifest");
                GameLogger.Assert(s_manifest != null , "mainfest == null");
            }
        }
        else
        {
            // With no external manifest file, s_manifest keeps its earlier value, and loaders
            // created while it is null get no dependencies.
            GameLogger.Log("exter path, " + externalPath);
        }
    }

    public override void Load()
    {
        // An already-loaded bundle is reused, and its reference count is raised on this path.
        if (s_assetMap.ContainsKey(m_assetName))
        {
            s_assetMap[m_assetName].reference++;
            getAssetFromBundle(m_assetName, s_assetMap[m_assetName].ab);
            m_state = State.Finish;
            return;
        }

        AssetBundle ab = null;
        // Each dependency is counted once per main-bundle load: it is loaded with count 1 if new,
        // otherwise its count rises. A dependency that fails to load is logged and left out of the
        // map.
        for (int i = 0; i < m_dependencies.Length; ++i)
        {
            if (string.IsNullOrEmpty(m_dependencies[i]))
            {
                continue;
            }

            if (!s_assetMap.ContainsKey(m_dependencies[i]))
            {
                ab = AssetBundle.LoadFromFile(GetExternalUrl(m_dependencies[i]));
                GameLogger.Assert(ab != null, "dependencies ab == null, " + m_dependencies[i]);
                if (ab != null)
                {
                    s_assetMap.Add(m_dependencies[i], new BundleInfo(ab));
                }
            }
            else
            {
                s_assetMap[m_dependencies[i]].reference++;
            }
        }

        // If the main bundle fails to load, it is not cached and getAssetFromBundle returns
        // without setting mainAsset, yet the state still becomes Finish.
        ab = AssetBundle.LoadFromFile(m_assetUrl);
        GameLogger.Assert(ab != null, "main ab == null,assetUrl:" + m_assetUrl);
        if (ab != null)
        {
            s_assetMap.Add(m_assetName, new BundleInfo(ab));
        }

        getAssetFromBundle(m_assetName, ab);
        GameLogger.Log("finish load," + m_assetUrl);

        m_state = State.Finish;
    }

    public override void LoadAsync()
    {
        base.LoadAsync();
    }


    public override object Current
    {
        get { return null; }
    }

    public override bool MoveNext()
    {
        // This class does not override update, so in the Start state the base returns false and
        // iteration ends at once; the actual loading happens in Load.
        switch(m_state)
        {
            case State.Start:
                return update();
            case State.Finish:
                return false;
        }
        return true;
    }

    private void getAssetFromBundle(string assetName, AssetBundle ab)
    {
        if (ab == null)
        {
            return;
        }

        // The type comes from the name's extension. For names without a known extension, the
        // bundle itself becomes mainAsset, which is how config bundles are handed back.
        Type assetType = getType(m_assetName);
        if (assetType != typeof(AssetBundle))
        {
            mainAsset = ab.LoadAsset(m_assetName, assetType);
            GameLogger.Assert(mainAsset != null, "mainAsset == null");
        }
        else
        {
            mainAsset = ab;
        }
    }

    public override void Reset()
    {
    }

    public override bool Unload(bool unloadAllLoadedObjects = true)
    {
        // Returns true whenever nothing remains held for this name, including names that were
        // never loaded.
        if (!s_assetMap.ContainsKey(m_assetName))
        {
            return true;
        }

        if (s_assetMap[m_assetName] == null)
        {
            s_assetMap.Remove(m_assetName);
            return true;
        }

        // While other references exist only this loader's reference is dropped, and false tells the
        // caller the bundle is still loaded.
        if (s_assetMap[m_assetName].reference > 1)
        {
            s_assetMap[m_assetName].reference--;
            return false;
        }

        GameLogger.Log("assetbundle unload, " + m_assetName);
        if (s_assetMap[m_assetName].ab != null)
        {
            s_assetMap[m_assetName].ab.Unload(unloadAllLoadedObjects);
        }
        s_assetMap.Remove(m_assetName);

        // Dependencies each lose one count only when the main bundle is really released. Example:
        // if bundles A and B both depend on D, D has count 2. Releasing A's last holder drops D to
        // 1 and keeps it, and releasing B then unloads D.
        for (int i = 0; i < m_dependencies.Length; ++i)
        {
            if (s_assetMap.ContainsKey(m_dependencies[i]))
            {
                if (--s_assetMap[m_dependencies[i]].reference <= 0)
                {
                    if (s_assetMap[m_dependencies[i]].ab != null)
                    {
                        GameLogger.Log("assetbundle unload dependencies, " + m_dependencies[i]);
                        s_assetMap[m_dependencies[i]].ab.Unload(unloadAllLoadedObjects);
                    }
                    s_assetMap.Remove(m_dependencies[i]);
                }
            }
        }

        return true;
    }

    public static string GetExternalUrl(string uri)
    {
        // The name is lowercased, so Config/Ai.bundle becomes
        // persistentDataPath/res/config/ai.bundle.
        string path = Application.persistentDataPath + "/res/" + uri.ToLower();
        return path;
    }
    public static string GetInternalUrl(string uri)
    {
        // Uses the same relative layout under dataPath, joined with the !assets segment rather
        // than a slash.
        string path = Application.dataPath + "!assets/res/" + uri.ToLower();
        return path;
    }
}
