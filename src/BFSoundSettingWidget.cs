/*
 * Settings-window variant that hides the shake toggle and instead shows a designation toggle. The
 * toggle's changes are stored through OptionSettingManager and announced with a dispatched event.
 */
using UnityEngine;

/// <summary>
/// 捕鱼音效设置
/// </summary>

public class BFSoundSettingWidget : SoundSettingWidget
{
    /// <summary>
    /// Overrides the base hook without calling it, so the vibration toggle is neither initialized
    /// nor wired in this window.
    /// </summary>
    protected override void SetRoomDiffOption()
    {
        OptionSettingToggle toggle0 = m_slot.GetObj<OptionSettingToggle>("shake"); 
        if (toggle0 != null)
        {
            toggle0.gameObject.SetActive(false);
        }

        OptionSettingToggle toggle1 = m_slot.GetObj<OptionSettingToggle>("designation");
        if(toggle1 == null)
        {
            return;
        }

        toggle1.gameObject.SetActive(true);
        toggle1.InitToggleData(m_designationToggle);
        toggle1.onToggleValue = new System.Action<bool, bool>((bool value, bool isfirst) =>
        {
            m_designationToggle = value;
            // isfirst true maps to mark false, so no button sound plays for the flagged first
            // delivery.
            OptionSettingManager.instance.DesignationToggle(m_designationToggle, !isfirst);
            EventDispatcher.instance.DispatchEvent("ON_BF_DESIGNATION_OPEN_STATE_CHENGE", new object[0]);            
        });
    }
}
