/*
 * Builds the module download window once and afterwards only shows or hides it. Its button starts
 * the download of the TowerDefense module. The progress callback moves a slider and a percentage
 * label, and the end callback hides the slider.
 */
using LitJson;
using UnityEngine;


/// <summary>
/// 模块下载面板
/// </summary>
public class ModuleDownloadPanel
{
    //panel
    private GameObject m_panelObj;

    /// <summary>
    /// constructor
    /// </summary>
    public ModuleDownloadPanel()
    {

    }

    /// <summary>
    /// show
    /// </summary>
    /// <param name="parent"></param>
    public void Show(GameObject parent)
    {
        // Later calls reuse the panel already built, and the parent passed then is ignored.
        if (null != m_panelObj)
        {
            m_panelObj.SetActive(true);
            return;
        }
        m_panelObj = ResourceManager.instance.Instantiate<GameObject>((int)ModuleResPrefabId.Prefab_ModuleDownloadPanel);
        Transform trans = m_panelObj.transform;
        trans.SetParent(parent.transform, false);
        UIDepthMgr.AdjustPanelDepth(m_panelObj, DepthLevel.WindowUI);
        PrefabSlot slot = m_panelObj.GetComponent<PrefabSlot>();
        SetUI(slot);
    }

    private void SetUI(PrefabSlot slot)
    {
        ModuleDownloadCfgItem cfgItem = ModuleDownloadCfg.instance.GetDownloadCfg((int)DownloadMoudle.TowerDefense);
        // Read once when the UI is built; the button handler sees only this value.
        bool hasDownLoad = ModuleDownloadMgr.instance.CheckIfModuleHasDownload((int)DownloadMoudle.TowerDefense);
        UISlider slider = slot.GetObj("game0Slider") as UISlider;
        slider.value = 0f;
        slider.gameObject.SetActive(!hasDownLoad);
        // Captured by both lambdas: set before starting so repeated clicks do nothing, cleared
        // again by the end callback.
        bool doloading = false;
        UILabel progressLbl = slot.SetLabel("game0ProgressLbl", "0%");
        UnityUtils.SetBtnBhv(slot, "game0Btn", (GameObject btn) =>
        {
            //isdoloading
            if (doloading)
            {
                return;
            }
            if (hasDownLoad)
            {
                return;
            }
            doloading = true;
            ModuleDownload.StartUp(cfgItem, (float progress) =>
            {
                // Unity's overloaded null check is also true for destroyed objects, so late
                // progress calls skip them.
                if (null != slider)
                {
                    slider.value = progress;
                }
                if (null != progressLbl)
                {
                    // Progress arrives as a fraction; 0.5 shows as 50%.
                    progressLbl.text = string.Format("{0}%", (int)(progress * 100));
                }

            },
            () =>
            {
                doloading = false;
                if (null != slider)
                {
                    slider.gameObject.SetActive(false);
                }
            });
        });

        UnityUtils.SetBtnBhv(slot, "closeBtnBhv", (GameObject btn) =>
        {
            Hide();
        });
    }

    public void Hide()
    {
        if (null != m_panelObj)
        {
            m_panelObj.SetActive(false);
        }
    }

}
