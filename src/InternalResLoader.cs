/*
 * Loads resources from Unity's Resources folder, either at once with Load or by polling with
 * LoadAsync and MoveNext. Unload releases nothing and always reports success.
 */
using System;
using UnityEngine;

public class InternalResLoader : BaseResLoader
{
    private ResourceConfigItem m_item = null;
    private ResourceRequest m_rr = null;
    public InternalResLoader(string name, string assetUrl, ResourceConfigItem item)
        : base(name, assetUrl)
    {
        m_item = item;
        // Resources paths carry no extension. For example, a name UI/Icon.prefab becomes
        // res/ui/icon, while getType still uses the full name to choose GameObject. A name without
        // a dot is logged as an error and keeps its path unchanged.
        m_assetUrl = "res/" + m_assetName;
        if (m_assetUrl.Contains("."))
        {
            m_assetUrl = m_assetUrl.Substring(0, m_assetUrl.LastIndexOf("."));
        }
        else
        {
            GameLogger.LogError("InternalResLoader ctor Error: url: " + name);
        }
    }

    public static void Initialize()
    {
    }

    public override void Load()
    {
        mainAsset = Resources.Load(m_assetUrl, getType(m_assetName));
        m_state = State.Finish;
    }

    public override void LoadAsync()
    {
        m_rr = Resources.LoadAsync(m_assetUrl, getType(m_assetName));
    }

    public override object Current
    {
        get { return null; }
    }

    /// <summary>
    /// In the Start state, each step polls update, so a coroutine yielding this loader waits until
    /// the request is done.
    /// </summary>
    public override bool MoveNext()
    {
        switch (m_state)
        {
            case State.Start:
                return update();
            case State.Finish:
                return false;
        }
        return true;
    }

    public override void Reset()
    {
    }

    public override bool Unload(bool unloadAllLoadedObjects = true)
    {
        return true;
    }

    public static void FreeAtlas(UIAtlas atlas)
    {
        UnloadTexInMat(atlas.spriteMaterial , false);
    }

    protected override bool update()
    {
        // If LoadAsync was never called, the loader finishes at once with no asset.
        if (m_rr == null)
        {
            m_state = State.Finish;
            return false;
        }

        if (m_rr.isDone == true)
        {
            m_state = State.Finish;
            mainAsset = m_rr.asset;
            return false;
        }
        return true;
    }

    private void unloadByResType()
    {
    }

    private static void UnloadTexInMat(Material mat ,bool isUnloadMat = true)
    {
    }
}
