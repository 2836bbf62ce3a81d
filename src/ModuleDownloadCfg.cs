/*
 * Loads the download settings of each module from an XML config into a lookup by module id,
 * reached through a lazily created singleton. Init must run before GetDownloadCfg can return
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using UpdateOnline;
/// <summary>
/// 在线分包模块配置
/// </summary>
public class ModuleDownloadCfg
{
    //分包配置
    Dictionary<int, ModuleDownloadCfgItem> m_cfg;
    //单例
    private static ModuleDownloadCfg s_instance;
    public static ModuleDownloadCfg instance
    {
        get
        {
            if(s_instance == null)
            {
                s_instance = new ModuleDownloadCfg();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// 构造函数初始化要做的内容
    /// </summary>
    public ModuleDownloadCfg()
    {
        m_cfg = new Dictionary<int, ModuleDownloadCfgItem>();
    }

    /// <summary>
    /// 从配置初始化
    /// </summary>
    public void Init()
    {
        // Each element that XMLUtil.filterElement does not skip becomes one item; missing
        // attributes fall back to 0 or an empty string.
        XmlTextReader xr = XMLUtil.GetUnessentialXmlCfgByReader("ModuleDownloadCfg");
        while (xr.Read())
        {
            if (XMLUtil.filterElement(xr))
            {
                continue;
            }
            int moduleId = XMLUtil.tryGetInt32(xr, "moduleId", 0);
            string url = XMLUtil.tryGetString(xr, "url", string.Empty);
            string bundleName = XMLUtil.tryGetString(xr, "bundleName", string.Empty);
            string md5 = XMLUtil.tryGetString(xr, "md5", string.Empty);
            long size = XMLUtil.tryGetInt64(xr, "size", 0);
            ModuleDownloadCfgItem cfgItem = new ModuleDownloadCfgItem(moduleId, url, bundleName, md5, size);

            // The first entry for a module id wins; later duplicates, and entries read again by a
            // second Init call, are ignored.
            if(!m_cfg.ContainsKey(moduleId))
            {
                m_cfg.Add(moduleId, cfgItem);
            }
        }
    }

    /// <summary>
    /// 获取一个下载项
    /// </summary>
    /// <param name="moduleId"></param>
    /// <returns></returns>
    public ModuleDownloadCfgItem GetDownloadCfg(int moduleId)
    {
        // An unknown id, or any id before Init, returns null.
        if(m_cfg.ContainsKey(moduleId))
        {
            return m_cfg[moduleId];
        }
        return null;
    }
}

/// <summary>
/// 每个模块的在线下载配置项
/// </summary>
public class ModuleDownloadCfgItem
{
    //模块id
    public int moduleId;
    public string url;
    public string bundleName;
    public string md5;
    public long size;

    public ModuleDownloadCfgItem(int moduleId, string url, string bundleName, string md5, long size)
    {
        this.moduleId = moduleId;
        this.url = url;
        this.bundleName = bundleName;
        this.md5 = md5;
        this.size = size;
    }
}
