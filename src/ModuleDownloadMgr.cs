/*
 * Owns the single module download panel and checks whether a module's bundle is already present. A
 * module counts as downloaded when its configured bundle file exists under the streaming assets
 * path and its MD5 matches the configured value.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;
using UpdateOnline;

/// <summary>
/// 模块下载管理器
/// </summary>
public class ModuleDownloadMgr
{
    //单例
    private static ModuleDownloadMgr s_instance;
    public static ModuleDownloadMgr instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new ModuleDownloadMgr();
            return s_instance;
        }
    }

    //下载窗体
    private ModuleDownloadPanel m_panel;

    /// <summary>
    /// constructor
    /// </summary>
    public ModuleDownloadMgr()
    {
        m_panel = new ModuleDownloadPanel();
    }

    /// <summary>
    /// show
    /// </summary>
    /// <param name="parent"></param>
    public void ShowDownloadPanel(GameObject parent)
    {
        m_panel.Show(parent);
    }

    /// <summary>
    /// 检测q制定模块是否下载
    /// </summary>
    /// <param name="moduleId"></param>
    public bool CheckIfModuleHasDownload(int moduleId)
    {
        // The id must have a config entry; for an unknown id GetDownloadCfg returns null and
        // reading bundleName throws.
        ModuleDownloadCfgItem cfgItem = ModuleDownloadCfg.instance.GetDownloadCfg(moduleId);
        string bundleName = cfgItem.bundleName;
        string bundleFilePath = Application.streamingAssetsPath + "/" + bundleName;
        if(File.Exists(bundleFilePath))
        {
            string filePathMd5 = UpdateOnline.Util.GetMD5FromFile(bundleFilePath);
            // Both hashes are lowercased, so the comparison ignores letter case.
            if(filePathMd5.ToLower() == cfgItem.md5.ToLower())
            {
                //md5对的上
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
