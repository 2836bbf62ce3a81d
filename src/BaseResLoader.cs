/*
 * Common base for resource loaders. It lowercases the asset name and keeps the URL, a Start/Finish
 * state and the loaded mainAsset. It implements IEnumerator so a loader can be yielded in a
 * coroutine; subclasses drive MoveNext through update.
 */
using System;
using System.Collections;
using UnityEngine;

public class BaseResLoader : IEnumerator
{
    protected enum State
    {
        Start,
        Finish
    }

    public UnityEngine.Object mainAsset;
    protected State m_state = State.Start;
    protected string m_assetName = null;
    protected string m_assetUrl = null;
    
    public BaseResLoader(string name, string assetUrl)
    {
        m_assetName = name.ToLower();
        m_assetUrl = assetUrl;
        m_state = State.Start;
        mainAsset = null;
    }

    public virtual void Load() { }
    public virtual void LoadAsync() { }
    protected virtual bool update() { return false; }

    public virtual object Current
    {
        get { return null; }
    }

    public virtual bool MoveNext()
    {
        return true;
    }

    public virtual void Reset() { }

    public virtual bool Unload(bool unloadAllLoadedObjects = true) { return true; }

    /// <summary>
    /// Picks the asset type from the lowercased name's extension. For example, ui/btn.prefab gives
    /// GameObject and bgm.ogg gives AudioClip. Every other name falls through to AssetBundle, which
    /// AssetBundleLoader treats as returning the bundle itself.
    /// </summary>
    protected Type getType(string url)
    {
        if (url.EndsWith(".prefab"))
        {
            return typeof(GameObject);
        }
        else if (url.EndsWith(".mp3") || url.EndsWith(".ogg"))
        {
            return typeof(AudioClip);
        }
        else if (url.EndsWith(".mat"))
        {
            return typeof(Material);
        }
        else
        {
            return typeof(AssetBundle);
        }
    }
}
