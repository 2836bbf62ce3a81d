/*
 * Settings window that copies the current values from OptionSettingManager on Start. It then finds
 * the sound and music sliders and the fluency toggle through the PrefabSlot on the same object,
 * initializes them, and wires their callbacks back to the manager. SetRoomDiffOption is the hook
 * for room-specific controls, by default the shake toggle. On destroy the manager saves all
 * options, which is the only point where slider volumes reach storage.
 */
using UnityEngine;

/// <summary>
/// Option 设置管理窗口
/// </summary>
public class SoundSettingWidget : MonoBehaviour
{
    protected PrefabSlot m_slot;

    private float m_musicVolume = 1;
    private float m_soundVolume = 1;
    private bool m_fluencyToggle = true;           // 流畅度-默认开启
    private bool m_vibrateToggle = true;           // 震动-默认开启

    /// <summary>
    /// Protected so that overrides read the value copied from the manager.
    /// </summary>
    protected bool m_designationToggle = true;       // 捕鱼 指名-默认开启
    
    void Start()
    {
        // InitState must come first, because CreateSettingWidget seeds the controls from the
        // copied fields.
        InitState();
        CreateSettingWidget();
    }

    void OnDestroy()
    {
        OptionSettingManager.instance.SaveOptionState();
    }

    // 初始化值状态同步 OptionSettingManager
    void InitState()
    {
        m_musicVolume = OptionSettingManager.instance.musicVolume;
        m_soundVolume = OptionSettingManager.instance.soundVolume;
		m_fluencyToggle = OptionSettingManager.instance.fluencyToggle;
        m_vibrateToggle = OptionSettingManager.instance.vibrateToggle;
        m_designationToggle = OptionSettingManager.instance.designationToggle;
    }

    // 创建设置窗口
    void CreateSettingWidget()
    {             
        // m_slot is assigned here, so SetRoomDiffOption and its overrides can use it only after
        // this line.
        m_slot = gameObject.GetComponent<PrefabSlot>();

        OptionSettingSilder soundSilder = m_slot.GetObj<OptionSettingSilder>("sound");                              // 音效滑动条
        OptionSettingSilder musicSilder = m_slot.GetObj<OptionSettingSilder>("music");                              // 音乐滑动条
		OptionSettingToggle fluenctoggle = m_slot.GetObj<OptionSettingToggle>("fluency");                           // 流畅度开关
		

        soundSilder.InitSilderValue(m_soundVolume);
        musicSilder.InitSilderValue(m_musicVolume);
		fluenctoggle.InitToggleData(m_fluencyToggle);
		
        // Handlers are attached after the Init calls, so none runs during initialization. isfirst
        // true maps to mark false, which skips the button sound.
        soundSilder.onSilderValue = new System.Action<float, bool>(
            (float value, bool isfirst) =>
            {
                m_soundVolume = value;
                OptionSettingManager.instance.SetSoundVolume(m_soundVolume, !isfirst);

            });
        musicSilder.onSilderValue = new System.Action<float, bool>(
            (float value, bool isfirst) =>
            {
                m_musicVolume = value;
                OptionSettingManager.instance.SetMusicVolume(m_musicVolume, !isfirst);
            });
		fluenctoggle.onToggleValue = new System.Action<bool, bool>(
            (bool value, bool isfirst) =>
            {
				m_fluencyToggle = value;
				OptionSettingManager.instance.FluencyToggle(m_fluencyToggle, !isfirst);										  
            });
        
        SetRoomDiffOption();
    }

    /// <summary>
    /// Vibration is wired only here, so an override that does not call base leaves the shake toggle
    /// unconnected.
    /// </summary>
    protected virtual void SetRoomDiffOption()
    {
        OptionSettingToggle Shaketoggle = m_slot.GetObj<OptionSettingToggle>("shake");                               // 震动开关
        Shaketoggle.InitToggleData(m_vibrateToggle);
        Shaketoggle.onToggleValue = new System.Action<bool, bool>(
            (bool value, bool isfirst) =>
            {
                m_vibrateToggle = value;
                OptionSettingManager.instance.VibrateToggle(m_vibrateToggle, !isfirst);
            });        
    }
}
