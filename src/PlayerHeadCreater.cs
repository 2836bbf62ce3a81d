/*
 * Builds a player head frame under this object and fills it with the avatar found at a URL. A load
 * first destroys any earlier frame, instantiates the prefab and sizes its parts. It then looks in
 * PlayerHeadManager's in-memory cache keyed by the URL's MD5, then in a file under
 * persistentDataPath/headIcons, then at the URL itself. If the object is inactive when a load is
 * asked for, the request is stored and OnEnable starts it. onLoadHeadCompleted fires once for each
 * load that runs to its end, whether or not an image was found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 异步获取个人头像
/// </summary>
public class PlayerHeadCreater : MonoBehaviour
{
    /// <summary>
    /// 异步获取个人头像完成回调
    /// </summary>
    public Action onLoadHeadCompleted;

    /// <summary>
    /// 个人头像设置到的contrl 容器
    /// </summary>
    private UITexture m_uiTexture;

    /// <summary>
    /// 个人头像的默认窗口
    /// </summary>
    private UISprite m_defaultHeadSpr;

    /// <summary>
    /// 头像的http连接
    /// </summary>
    private string m_url;

    /// <summary>
    /// m_url and m_size hold the last request so OnEnable can repeat it after the object was
    /// inactive.
    /// </summary>
    private Vector3 m_size;

    /// <summary>
    /// True when no load is pending; each request sets it false and the end of the coroutine sets
    /// it true, so OnEnable restarts only a load that was asked for but did not finish.
    /// </summary>
    private bool m_isCompleteCreate = true;

    private string TranslateHttp2Https(string url)
    {
        string ret = url;
        if(!string.IsNullOrEmpty(ret) && ret.StartsWith("http:"))
        {
            ret = ret.Remove(0,5);
            ret = "https:" + ret;
        }
        return ret;
    }

    public void StartLoadHeadIconAndCreate(string url)
    {   
        StartLoadHeadIconAndCreate(url, Vector3.one*95);
    }

    public void StartLoadHeadIconAndCreate(string url, Vector3 size)
    {
        m_isCompleteCreate = false;
        m_url = url;
        m_size = size;
        // A coroutine cannot be started on an inactive object, so in that case only the request is
        // stored and OnEnable picks it up.
        if (this.gameObject.activeInHierarchy)
        {
            // Stops an earlier load so only one coroutine fills this node; any frame an earlier
            // load already instantiated is destroyed.
            StopAllCoroutines();
            for (int i = 0, length = this.transform.childCount; i < length; i++)
            {
                GameObject.Destroy(this.transform.GetChild(i).gameObject);
            }
            StartCoroutine(LoadHeadIconByUrlAndCreate(url, size));
        }
    }

    /// <summary>
    /// 通过Url异步获取头像
    /// </summary>
    /// <param name="httpUrl">头像的http连接</param>
    private IEnumerator LoadHeadIconByUrlAndCreate(string httpUrl, Vector3 size)
    {
        GameObject obj = ResourceManager.instance.Instantiate<GameObject>(22);
        PrefabSlot slot = obj.GetComponent<PrefabSlot>();
        obj.transform.SetParent(this.transform,false);
        //--以上为创建个人头像window的过程

        GameObject defaultHeadIcon = slot.GetObj("defaultIconObj") as GameObject;
        UISprite iconBg = slot.GetObj("iconBg") as UISprite;
        UISprite iconBgFill = slot.GetObj("iconBgFill") as UISprite;
        UITexture tmpUiTexture = slot.GetObj("iconTex") as UITexture;
        iconBg.width = (int)size.x;
        iconBg.height = (int)size.y;
        iconBgFill.width = (int)size.x;
        iconBgFill.height = (int)size.y;
        // The texture is 0.6875 of the frame and truncated: at size 95 it is 65 by 65 inside a 95
        // by 95 background.
        tmpUiTexture.width = (int)(size.x * 0.6875f);
        tmpUiTexture.height = (int)(size.y * 0.6875f);

        UISprite defaultHeadIconSprite = defaultHeadIcon.GetComponent<UISprite>();
        defaultHeadIconSprite.width = (int)size.x;
        defaultHeadIconSprite.height = (int)size.y;

        // On a cache hit the texture is used at once, with no file or network access.
        Texture2D tex = PlayerHeadManager.instance.GetHeadIcon(httpUrl.MD5Encrypt());
        if (tex != null)
        {
            if (defaultHeadIcon != null)
            {
                defaultHeadIcon.SetActive(false);
            }
            tmpUiTexture.mainTexture = tex;
            InvokeLoadCompleteCallback();
        }
        else
        {
            string localUrl = string.Empty;
            string savePath = string.Format("{0}/headIcons", Application.persistentDataPath);
            if (!System.IO.Directory.Exists(savePath))
            {
                System.IO.Directory.CreateDirectory(savePath);
            }

            localUrl = string.Format("file://{0}/{1}.jpg", savePath, httpUrl.MD5Encrypt());
            bool loadHeadIconSucc = true;
            WWW www = new WWW(localUrl);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                // 加载image出错
                www = new WWW(httpUrl);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    GameLogger.LogError(string.Format("load headIcon error,httpUrl:{0},error={1}", httpUrl, www.error));
                    loadHeadIconSucc = false;
                    InvokeLoadCompleteCallback();
                }
                else if (www.text.Contains("GIF89"))
                {
                    string smllHttpUrl = string.Empty;
                    smllHttpUrl = httpUrl.Replace("/100", "/40");
                    GameLogger.LogYellow(string.Format("是gif,load小图 smllHttpUrl is ={0}", smllHttpUrl));
                    www = new WWW(smllHttpUrl);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        loadHeadIconSucc = false;
                        InvokeLoadCompleteCallback();
                    }
                    else if (www.text.Contains("GIF89"))
                    {
                        loadHeadIconSucc = false;
                        InvokeLoadCompleteCallback();
                    }
                    else
                    {
                        saveHeadIcon2LocalPath(www.texture, httpUrl);
                        PlayerHeadManager.instance.AddHeadIcon(httpUrl.MD5Encrypt(), www.texture);
                        if (defaultHeadIcon != null)
                        {
                            defaultHeadIcon.SetActive(false);
                        }
                    }
                }
                else
                {
                    saveHeadIcon2LocalPath(www.texture, httpUrl);
                    PlayerHeadManager.instance.AddHeadIcon(httpUrl.MD5Encrypt(), www.texture);
                    if (defaultHeadIcon != null)
                    {
                        defaultHeadIcon.SetActive(false);
                    }
                }
            }
            else
            {
                PlayerHeadManager.instance.AddHeadIcon(httpUrl.MD5Encrypt(), www.texture);
                if (defaultHeadIcon != null)
                {
                    defaultHeadIcon.SetActive(false);
                }
            }

            // Reached true only on a success path; every failure branch sets it false and has
            // already fired the callback, leaving the default icon visible, so the callback fires
            // once per load.
            if (loadHeadIconSucc)
            {
                tmpUiTexture.mainTexture = www.texture;
                InvokeLoadCompleteCallback();
            }
        }

        // Places the new frame's widgets one depth above this object's UIWidget, when it has one.
        UIWidget widget = this.transform.GetComponent<UIWidget>();
        if (widget != null)
        {
            UIDepthMgr.AdjustWidgetDepth(obj, widget.depth + 1);
        }
        m_isCompleteCreate = true;
        yield return null;
    }

    private void saveHeadIcon2LocalPath(Texture2D tex2d, string httpUrl)
    {
    }

    private void InvokeLoadCompleteCallback()
    {
        if (onLoadHeadCompleted != null)
            onLoadHeadCompleted();
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
    protected void OnEnable()
    {
        // With nothing pending, an enable after a finished load, or before any request, keeps the
        // current frame.
        if(m_isCompleteCreate)
        {
            return;
        }

        // 销毁上次移除节点
        for (int i = 0, length = this.transform.childCount; i < length; i++)
        {
            GameObject.Destroy(this.transform.GetChild(i).gameObject);
        }

        StartLoadHeadIconAndCreate(m_url,m_size);
    }

    private void setData(UITexture tex,UISprite sp)
    {
        m_uiTexture = tex;
        m_defaultHeadSpr = sp;
    }
}

/// <summary>
/// Process-wide cache of head textures keyed by the MD5 of their URL, filled by PlayerHeadCreater.
/// </summary>
public class PlayerHeadManager
{
    private static PlayerHeadManager s_instance;

    private static readonly byte[] c_staticLocker = new byte[0];

    private Dictionary<string, Texture2D> m_playerHeadDic = new Dictionary<string, Texture2D>();

    public void AddHeadIcon(string name, Texture2D tex)
    {
        // The first texture stored for a key is kept; later adds for the same key are ignored.
        if (!m_playerHeadDic.ContainsKey(name))
        {
            m_playerHeadDic.Add(name, tex);
        }
    }

    public Texture2D GetHeadIcon(string name)
    {
        if (m_playerHeadDic.ContainsKey(name))
        {
            return m_playerHeadDic[name];
        }
        else
        {
            // A miss returns null, which PlayerHeadCreater takes as its cue to load from file or
            // network.
            return null;
        }
    }

    public static PlayerHeadManager instance
    {
        get
        {
            // Created on first access and kept for the rest of the run.
            if (s_instance == null)
            {
                lock (c_staticLocker)
                {
                    s_instance = new PlayerHeadManager();
                }
            }
            return s_instance;
        }
    }
}
