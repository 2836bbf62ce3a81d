/*
 * Drives background music over three controllers that AudioManager hands out by index 0, 1 and 2:
 * main, secondary and small-game. PlayGameBgm maps a BgmType or a pair of names to Play, which
 * starts asynchronous loads only when the main name changes. The load callbacks then swap in the
 * new clip, fading out the old main track first. m_mainBgmName records which main track is
 * current, and m_existSmallGame is the mute flag applied whenever tracks start. Awake caches the
 * controllers and sources, so it must run before any play call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public sealed class GameBgmMusic : MonoBehaviour
{
	static GameBgmMusic s_instance = null;
	/// <summary>
	/// Adds the component to the root object named "runner" on first access and caches it. Returns
	/// null while that object does not exist.
	/// </summary>
	static public GameBgmMusic instance
	{
		get
		{
			if (GameBgmMusic.s_instance == null)
			{
				GameObject go = GameObject.Find ("/runner");
				if (null != go)
				{
					GameBgmMusic.s_instance = go.AddComponent<GameBgmMusic>();
				}
			}

			return GameBgmMusic.s_instance;
		}
	}
	

	/// <summary>
	/// Passed as the mute flag each time the main or secondary source is started or restarted.
	/// </summary>
	private bool				m_existSmallGame = false;
	private string 				m_mainBgmName = string.Empty;
	/*主背景音乐信息*/ private AudioManager.AudioCtrler m_mainBgmAudioCtrler;
	/*次背景音乐信息*/ private AudioManager.AudioCtrler m_secondaryBgmAudioCtrler;
	/*小游戏音乐信息*/ private AudioManager.AudioCtrler m_smallGameBgmAudioCtrler;
	/*主音乐*/ private AudioSource m_mainBgmAudio;
	/*子音乐*/ private AudioSource m_secondaryBgmAudio;
	/*小游戏音乐*/ private AudioSource m_smallGameBgmAudio;

	List<BgmType>				m_smallGameOrder = new List<BgmType>();


	void Awake()
	{
		AudioManager audioManager = AudioManager.instance;
		m_mainBgmAudioCtrler = audioManager.GetBgmAudioCtrlerByIndex(0);
		m_secondaryBgmAudioCtrler = audioManager.GetBgmAudioCtrlerByIndex(1);
		m_smallGameBgmAudioCtrler = audioManager.GetBgmAudioCtrlerByIndex (2);
		m_mainBgmAudio = m_mainBgmAudioCtrler.audioSource;
		m_secondaryBgmAudio = m_secondaryBgmAudioCtrler.audioSource;
		m_smallGameBgmAudio = m_smallGameBgmAudioCtrler.audioSource;
	}
		

	/// <summary>
	/// 播放音乐
	/// </summary>
	/// <param name="type">音乐枚举值</param>
	/// <param name="param">额外参数</param>
	public void			PlayGameBgm(BgmType type, params object[] param)
	{
		switch (type)
		{
		case BgmType.LoginPanel:
			_FreeAudio(m_mainBgmAudioCtrler);
			_FreeAudio(m_secondaryBgmAudioCtrler);
			// Clearing the name makes the next Lobby or named request load afresh instead of just
			// restarting the old clip.
			m_mainBgmName = string.Empty;
			break;
		case BgmType.Lobby:
			// If lobby music is already current it keeps playing untouched. BF_GamePlay always
			// goes through Play, so repeating it restarts the clip from the beginning.
			if(! m_mainBgmName.Equals("bgm_lobby.ogg"))
			{
				Play(type, "bgm_lobby.ogg", string.Empty);
			}
			break;
		case BgmType.BF_GamePlay:
			Play(type, "bgm_game.ogg", string.Empty);
			break;
		}
	}


	public void PlayGameBgm(string mainName, string secondName)
	{
		Play (BgmType.Game_NULL, mainName, secondName);
	}




	/// <summary>
	/// 计算播放哪个一个背景音乐
	/// </summary>
	/// <param name="type">音乐枚举值</param>
	/// <param name="mainName">音乐名字</param>
	/// <param name="secondName">音乐名字</param>
	private void		Play(BgmType type, string mainName, string secondName)
	{
		// A new main name triggers a load. The secondary track is loaded only when a name is
		// given; otherwise it is freed. The same main name skips loading and restarts the existing
		// clip from time 0.
		if(! m_mainBgmName.Equals(mainName))
		{
			m_mainBgmName = mainName;
			AudioManager.instance.LoadClipCallWhenSuccess(type, m_mainBgmName, true, OnLoadEndMianMusic);
			if(!string.IsNullOrEmpty(secondName))
			{
				AudioManager.instance.LoadClipCallWhenSuccess(type, secondName, true, OnLoadEndSecondMusic);
			}
			else
			{
				//释放子音乐信息
				_FreeAudio(m_secondaryBgmAudioCtrler);
			}
		}
		else
		{
			m_mainBgmName = mainName;
			_SetAudioMute(m_mainBgmAudio, m_existSmallGame);
			_SetAudioMute(m_secondaryBgmAudio, m_existSmallGame);
			m_mainBgmAudio.time = 0f; /*<再次播放时候，从开始位置播放>*/
			m_mainBgmAudio.Play();
		}
	}

	/// <summary>
	/// 小游戏场次
	/// </summary>
	/// <param name="type"></param>
	private void		CaseGame_Load(BgmType type, params object[] param)
	{
		string secondName = string.Empty;

		if(m_secondaryBgmAudio.clip != null && m_secondaryBgmAudio.clip.name == secondName)
		{
			_SetAudioMute(m_secondaryBgmAudio, false);
			//释放主音乐信息
			_FreeAudio(m_mainBgmAudioCtrler);
			m_mainBgmName = string.Empty;
		}
		else
		{
			AudioManager.instance.LoadClipCallWhenSuccess(type, secondName, true, OnLoadEndSecondMusic);
			//释放主音乐信息
			_FreeAudio(m_mainBgmAudioCtrler);
			m_mainBgmName = string.Empty;
		}
	}

	/// <summary>
	/// 加载完次音乐
	/// </summary>
	/// <param name="clip">加载到的声音片段</param>
	private void		OnLoadEndSecondMusic(bool isBgMusic, AudioParam param, AudioClip clip, AudioManager.AudioCfg cfg, BgmType type)
	{
		// There are three cases. With no clip yet, the new one plays. A different clip is freed
		// and then replaced. The same clip is only resumed if it has stopped.
		if(m_secondaryBgmAudio.clip == null)
		{
			AudioManager.instance.PlayBgClip(m_secondaryBgmAudioCtrler, param, cfg, clip);
		}
		else if(m_secondaryBgmAudio.clip.name != clip.name) 
		{
			_FreeAudio(m_secondaryBgmAudioCtrler);
			AudioManager.instance.PlayBgClip(m_secondaryBgmAudioCtrler, param, cfg, clip);
		}
		else if(!m_secondaryBgmAudio.isPlaying)
		{
			m_secondaryBgmAudio.Play();
		}

		_SetAudioMute(m_secondaryBgmAudio, m_existSmallGame);
	}

	/// <summary>
	/// 加载完主音乐
	/// </summary>
	/// <param name="clip">加载到的声音片段</param>
	private void OnLoadEndMianMusic(bool isBgMusic, AudioParam param, AudioClip clip, AudioManager.AudioCfg cfg, BgmType type)
	{
		float volume = 1f;
		float fadeInTime = 0.5f;
		
		// The swap is deferred into this callback so that the new clip starts only after the old
		// main track has faded out. The new clip then fades in over 0.5 seconds.
		OnAudioFadeOutCallback fadeOutCallBack = (audioName)=>{

			//释放当前的主音乐
			_FreeAudio (m_mainBgmAudioCtrler);
			
			//播放新音乐
			param.fadeTime = fadeInTime;
			AudioManager.instance.PlayBgClip(m_mainBgmAudioCtrler, param, cfg, clip);
			//设置音乐
			_SetAudioMute(m_mainBgmAudio, m_existSmallGame);
		};
		//先淡出旧的音乐
		if( string.IsNullOrEmpty(m_mainBgmAudioCtrler.audioName))
		{
			fadeOutCallBack.Invoke(string.Empty);
		}
		else
		{
			AudioManager.instance.StopAudio (m_mainBgmAudioCtrler.audioName,true, volume, fadeOutCallBack);
		}
	}

	/// <summary>
	/// 设置声音静音
	/// </summary>
	/// <param name="audio"></param>
	/// <param name="mute"></param>
	private void		_SetAudioMute(AudioSource audio, bool mute)
	{
		if(audio != null)
		{
			audio.mute = mute;

			// Setting mute does not stop playback, so the secondary source is also stopped or
			// started explicitly. The main source is only muted.
			if(audio == m_secondaryBgmAudio)
			{
				if(mute)
				{
					m_secondaryBgmAudio.Stop();
				}
				else
				{
					m_secondaryBgmAudio.Play();
				}
			}
		}
	}

	/// <summary>
	/// 释放片段资源
	/// </summary>
	/// <param name="ctrler"></param>
	private void		_FreeAudio(AudioManager.AudioCtrler ctrler)
	{
		// Playback is stopped before AudioManager is asked to free the clip by its name.
		ctrler.Stop();
		AudioManager.instance.FreeAudio(ctrler.audioName, true);
	}

}
