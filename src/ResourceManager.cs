/*
 * Maps resource ids to asset paths through the resource table that Initialize reads, then loads
 * each asset through a loader object chosen by GameDef.USE_RESOURCES_LOAD and clones prefabs for
 * the caller. Loaders of cached rows are kept by path and reused until FreeResource unloads them;
 * every other request builds and loads a fresh loader. Initialize has to run before any id lookup
 * can succeed.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the game's assets by resource id, through the resource table of the essential config
/// bundle, or by path. GameObjects come back as new instances, other assets as they are loaded.
/// Assets of cached rows are kept until FreeResource.
/// </summary>
public class ResourceManager
{
    /// <summary>
    /// Resource ids of the common panels and dialogs.
    /// </summary>
    public enum GameResID
    {
        PnlFlyTips = 40001,
        PnlWaitLoading = 40002,
        DlgDefault = 40003,
        DlgBigButton = 40004,
        DlgTwiceConfig = 40005,
    }

    /// <summary>
    /// Name of the text asset, inside the essential config bundle, that holds the resource table.
    /// </summary>
    private const string RESOURCE_CONFIG = "resourceConfig";

    private static ResourceManager s_instance;

    private Dictionary<int, ResourceConfigItem> m_items = new Dictionary<int, ResourceConfigItem>();
    /// <summary>
    /// Loaders kept for cached rows, keyed by asset path rather than by id.
    /// </summary>
    private Dictionary<string, BaseResLoader> m_loaders = new Dictionary<string, BaseResLoader>();

    public static ResourceManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ResourceManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Reads the resource table; runs after CfgBundleLoader has opened the config bundles.
    /// </summary>
    public void Initialize()
    {
        m_items.Clear();
        AssetBundle bundle = CfgBundleLoader.essentialConfAssetBundle;
        TextAsset txt = bundle != null ? bundle.LoadAsset(RESOURCE_CONFIG, typeof(TextAsset)) as TextAsset : null;
        if (txt == null)
        {
            GameLogger.LogError("ResourceManager: no " + RESOURCE_CONFIG);
            // Without the table every id lookup returns null, since the earlier rows were already
            // cleared.
            return;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(txt.text);
        foreach (XmlNode node in doc.GetElementsByTagName("item"))
        {
            ResourceConfigItem item = new ResourceConfigItem();
            // A row that fails to parse is skipped; a later row with an id already seen replaces
            // the earlier one.
            if (!item.Parse(node))
            {
                GameLogger.LogError("ResourceManager: bad row " + node.OuterXml);
                continue;
            }
            m_items[item.id] = item;
        }
        GameLogger.Log("ResourceManager: " + m_items.Count + " resources");
    }

    public ResourceConfigItem GetResourceItem(int id)
    {
        ResourceConfigItem item;
        return m_items.TryGetValue(id, out item) ? item : null;
    }

    public T Instantiate<T>(int id) where T : Object
    {
        ResourceConfigItem item = GetResourceItem(id);
        if (item == null)
        {
            GameLogger.LogError("ResourceManager: unknown resource id " + id);
            return null;
        }
        return Instantiate<T>(item.path, item);
    }

    public T Instantiate<T>(string path) where T : Object
    {
        return Instantiate<T>(path, null);
    }

    private T Instantiate<T>(string path, ResourceConfigItem item) where T : Object
    {
        Object asset = LoadAsset(path, item);
        if (asset == null)
        {
            GameLogger.LogError("ResourceManager: can't load " + path);
            return null;
        }
        if (asset is GameObject)
        {
            GameObject go = (GameObject)Object.Instantiate(asset);
            // A prefab asset is never handed out itself: the caller gets a clone, or, for a
            // component type, that component looked up on the clone's root through GetComponent.
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
            {
                return go as T;
            }
            return go.GetComponent(typeof(T)) as T;
        }
        // Other assets, such as textures, are returned as loaded, or null when they are not of
        // type T.
        return asset as T;
    }

    private Object LoadAsset(string path, ResourceConfigItem item)
    {
        BaseResLoader loader;
        // A path-only request also reuses a loader cached by an id request for the same path.
        if (m_loaders.TryGetValue(path, out loader))
        {
            return loader.mainAsset;
        }
        if (GameDef.USE_RESOURCES_LOAD)
        {
            loader = new InternalResLoader(path, path, item);
        }
        else
        {
            loader = new AssetBundleLoader(ResourcePathBuilder.buildUnityEditorPath(path), AssetBundleLoader.GetInternalUrl(ResourcePathBuilder.buildUnityEditorPath(path)));
        }
        loader.Load();
        // Only rows marked isCache whose asset actually loaded are kept; a path-only request,
        // having no row, is never cached.
        if (item != null && item.isCache && loader.mainAsset != null)
        {
            m_loaders[path] = loader;
        }
        return loader.mainAsset;
    }

    /// <summary>
    /// Lets go of a cached asset; the next request loads it again.
    /// </summary>
    public void FreeResource(int id)
    {
        ResourceConfigItem item = GetResourceItem(id);
        BaseResLoader loader;
        // Unknown ids and rows not currently cached do nothing.
        if (item != null && m_loaders.TryGetValue(item.path, out loader))
        {
            loader.Unload();
            m_loaders.Remove(item.path);
        }
    }
}
