/*
 * Lazily created singleton holding the audio and toggle options. InitOptionState loads the options
 * from GData with defaults, and the volume setters push volumes to AudioManager. Each setter
 * updates its field and, when mark is true, plays the button sound. The toggle setters also write
 * GData immediately, while the volumes are written only by SaveOptionState. Until InitOptionState
 * runs, the getters return the field defaults declared here. For vibration and designation those
 * defaults are false, which differs from the load default of true.
 */
using UnityEngine;

// Option Setting 控制管理器
public class OptionSettingManager
{
    private static OptionSettingManager s_instance;

    private float m_musicVolume = 1;    
    private float m_soundVolume = 1;
    private bool m_fluencyToggle = false;           // 流畅度
    private bool m_vibrateToggle = false;           // 震动

    private bool m_designationToggle = false;       // 捕鱼 指名
    private bool m_songAiXin = false;               // 捕鱼 送爱心
    private bool m_useDiamondInScratchCard = false; // 刮刮卡  使用钻石 - 默认关闭
    

    private string ui_button_on_off = "sfx_ui_button_on-off.ogg";

    private OptionSettingManager()
    {
    }

    public void InitOptionState()
    {
        // float.Parse and bool.Parse throw on a stored string that does not parse. Both parsing
        // and ToString in SaveOptionState use the current culture.
        m_musicVolume = float.Parse(GData.Get(GDataType.MusicVolume, "1"));
        m_soundVolume = float.Parse(GData.Get(GDataType.SoundVolume, "1"));
		m_fluencyToggle = bool.Parse (GData.Get (GDataType.FluencyMode, "false"));
        m_vibrateToggle = bool.Parse(GData.Get(GDataType.VibrateToggle, "true"));
        m_designationToggle = bool.Parse(GData.Get(GDataType.BFDesignationToggle, "true"));

        // Applied with mark false so loading plays no sound. The toggle setters also write the
        // just-read values back to GData.
        SetMusicVolume(m_musicVolume, false);
        SetSoundVolume(m_soundVolume, false);
		FluencyToggle (m_fluencyToggle, false);
        VibrateToggle(m_vibrateToggle, false);
        DesignationToggle(m_designationToggle, false);
    }

    public void SaveOptionState()
    {
        GData.Set(GDataType.MusicVolume, m_musicVolume.ToString());
        GData.Set(GDataType.SoundVolume, m_soundVolume.ToString());
		GData.Set (GDataType.FluencyMode, m_fluencyToggle.ToString());
        GData.Set(GDataType.VibrateToggle, m_vibrateToggle.ToString());
        GData.Set(GDataType.BFDesignationToggle, m_designationToggle.ToString());
    }

    public void SetMusicVolume(float volume, bool mark = true)
    {
        // The click is not restarted while it is still playing. The toggle setters play it without
        // that check.
        if (mark && !AudioManager.instance.IsPlaying(uiButtonOnOff, false))
        {
            AudioManager.instance.Play(uiButtonOnOff);
        }

        m_musicVolume = volume;
        AudioManager.instance.ChangeMusicVolume(volume);
    }

    public void SetSoundVolume(float volume, bool mark = true)
    {
        if (mark && !AudioManager.instance.IsPlaying(uiButtonOnOff, false))
        {
            AudioManager.instance.Play(uiButtonOnOff);           
        }

        m_soundVolume = volume;
        AudioManager.instance.ChangeSoundVolume(volume);       
    }

	public void FluencyToggle(bool toggle, bool mark = true)
	{
		if (mark)
		{
			AudioManager.instance.Play(uiButtonOnOff);
		}

        m_fluencyToggle = toggle;
		// Persists on every change, unlike the volume setters.
		GData.Set( GDataType.FluencyMode,m_fluencyToggle.ToString());
    }

    public void VibrateToggle(bool toggle, bool mark = true)
    {
        if (mark)
        {
            AudioManager.instance.Play(uiButtonOnOff);
        }
        m_vibrateToggle = toggle;
        GData.Set(GDataType.VibrateToggle, m_vibrateToggle.ToString());
    }

    public void DesignationToggle(bool toggle, bool mark = true)
    {
        if (mark)
        {
            AudioManager.instance.Play(uiButtonOnOff);
        }
        m_designationToggle = toggle;
        GData.Set(GDataType.BFDesignationToggle, m_designationToggle.ToString());
    }

    public float musicVolume { get { return m_musicVolume; } }
    public float soundVolume { get { return m_soundVolume; } }
	public bool fluencyToggle { get { return m_fluencyToggle; } }
    public bool vibrateToggle { get { return m_vibrateToggle; } }
    public bool aiXinToggle { get { return m_songAiXin; } }
    public bool designationToggle { get { return m_designationToggle; } }
    public string uiButtonOnOff { get { return ui_button_on_off; } }
    public bool useDiamondInScratchCard { get { return m_useDiamondInScratchCard; } }

    /// <summary>
    /// Created on first access. The private constructor keeps all callers on this one instance.
    /// </summary>
    public static OptionSettingManager instance { get { if (s_instance == null) { s_instance = new OptionSettingManager(); } return s_instance; } }
}
