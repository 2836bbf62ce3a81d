/*
 * A singleton that plays short sound effects and background music from a named XML config.
 * AudioConfigTable turns the config into direct entries and random sets, and GetAudioCfg resolves
 * a name to an AudioCfg. AudioClipMgr then asks ResourceManager for the clip and, if one comes
 * back, calls the success callback before returning. That callback picks a channel: one of 128
 * effect channels or one of 4 music channels, all AudioCtrler components under one root
 * GameObject. Each channel counts down its play time and ramps its volume once per frame. Mute
 * flags and the music and sound factors live on the manager and are multiplied into the config
 * volume when playback starts and whenever they change. Initialize must run before any play, stop
 * or volume call, because the channel arrays only exist after AudioCtrlerContainer.Init.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AudioManager
{
    /// <summary>
    /// Receives the clip once it is obtained; isBgMusic and type are passed through unchanged from
    /// the caller of GetClipCallCbWhenSuccess.
    /// </summary>
    public delegate void OnAudioClipLoadSuccessCallback(bool isBgMusic, AudioParam param, AudioClip clip, AudioManager.AudioCfg cfg,BgmType type);

    /// <summary>
    /// Assigned once in the static constructor, which the runtime runs before the type is first
    /// used.
    /// </summary>
    private static readonly AudioManager s_instance;
    public float musicFactor { get { return m_musicFactor; } }
    public float soundFactor { get { return m_soundFactor; } }
    public static AudioManager instance { get { return s_instance; } }
    /// <summary>
    /// While set, music started or re-volumed gets a factor of 0, but m_musicFactor is kept so
    /// unmuting restores it.
    /// </summary>
    private bool m_isMusicMute;
    /// <summary>
    /// Same as the music flag, for effect channels.
    /// </summary>
    private bool m_isSoundMute;
    private static readonly byte[] c_staticLocker = new byte[0];

    static AudioManager()
    {
        if (s_instance == null)
        {
            lock (c_staticLocker)
            {
                if (s_instance == null)
                {
                    s_instance = new AudioManager();
                }
            }
        }
    }
    private AudioManager() { m_soundFactor = 1f; m_musicFactor = 1f; }


    public class AudioCfg
    {
        private string m_name;
        private int m_id;
        private float m_volume;
        private int m_mark;

        public AudioCfg(string name, int id, float volume, int mark = 0)
        {
            m_name = name;
            m_id = id;
            m_volume = volume;
            m_mark = mark;
        }

        public string name { get { return m_name; } }
        public int id { get { return m_id; } }
        public float volume{get { return m_volume; }}
        /// <summary>
        /// Only a mark of exactly 3 counts; entries without a mark attribute get 0.
        /// </summary>
        public bool isSmallGame { get { return m_mark == 3; } }
        public override string ToString()
        {
            return string.Format("AudioCfg{{ name = {0},id = {1}, volume = {2}, mark={3} }}",
                name, id, volume,m_mark);
        }
    }

    /// <summary>
    /// Holds two maps: audio entries keyed by name, and set names mapped to the list of member
    /// names one of which is picked at lookup time.
    /// </summary>
    public class AudioConfigTable
    {
        public Dictionary<string, AudioCfg> m_audioCfgMap = new Dictionary<string, AudioCfg>();
        public Dictionary<string, List<string>> m_setCfgMap = new Dictionary<string, List<string>>();

        public AudioConfigTable() { }

        /// <summary>
        /// Streams the reader forward once: each "audio" element becomes an entry, and each "set"
        /// element is consumed together with its children. Other element names are skipped. The
        /// method returns false only for a null reader; a bad attribute throws from the parse
        /// calls.
        /// </summary>
        public bool Initialize(XmlTextReader reader)
        {
            if (reader == null)
            {
                GameLogger.LogError("AudioManager:AudioConfigTable:Initialize XmlDocument doc == null.");
                return false;
            }
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.Name == "audio")
                {
                    SaveAudio(reader);
                }else if (reader.Name == "set")
                {
                    SetAudio(reader);
                }
            }
            return true;
        }

        /// <summary>
        /// The reader is positioned on an "audio" start tag. A missing id or volume attribute makes
        /// the parse throw, while a missing mark falls back to 0.
        /// </summary>
        private void SaveAudio(XmlTextReader reader)
        {
            string name = reader.GetAttribute("name");
            int id = XmlConvert.ToInt32(reader.GetAttribute("id"));
            float volume = float.Parse(reader.GetAttribute("volume"));
            int mark = 0;
            string markStr = reader.GetAttribute("mark");
            if (markStr != null)
            {
                mark = int.Parse(markStr);
            }
            // On a duplicate name the first entry is kept and the new one is only logged.
            AddAudioCfg(name, new AudioCfg(name,id, volume, mark));
        }

        /// <summary>
        /// Called with the reader on a "set" start tag. It reads forward, collecting the name
        /// attribute of each "ele" child, until the matching end tag.
        /// </summary>
        private void SetAudio(XmlTextReader reader)
        {
            string name = reader.GetAttribute("name");
            List<string> names = new List<string>();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "set")
                {
                    break;
                }
                else if (reader.NodeType != XmlNodeType.Element)
                    continue;
                
                if (reader.Name != "ele")
                {
                    // An element with another name ends the collection, and Initialize's next Read
                    // moves past it, so that element is not handled as an audio or set.
                    break;
                }
                string eName = reader.GetAttribute("name");
                names.Add(eName);
            }

            // Sets with no members are not stored. A repeated set name makes Dictionary.Add throw.
            if(names.Count > 0)
                m_setCfgMap.Add(name, names);
        }

        private bool AddAudioCfg(string name, AudioCfg cfg)
        {
            if (m_audioCfgMap.ContainsKey(name))
            {
                GameLogger.LogError(string.Format("AudioManager:AudioConfigTable:Add ERROR has same name={0}  id={1}", name, cfg.id));
                return false;
            }
            m_audioCfgMap.Add(name, cfg);
            return true;
        }

        /// <summary>
        /// A direct entry wins over a set of the same name. For a set, one member is chosen
        /// uniformly: Random.Range(int, int) excludes the upper bound, so with 3 members the index
        /// is 0, 1 or 2. The lookup recurses, so a member may itself be a set. An unknown name is
        /// logged and returns null.
        /// </summary>
        public AudioCfg GetAudioCfg(string name)
        {
            AudioCfg cfg = null;
            if (m_audioCfgMap.TryGetValue(name, out cfg))
            {
                return cfg;
            }
            List<string> cnames = null;
            if (m_setCfgMap.TryGetValue(name, out cnames))
            {
                int rIdx = UnityEngine.Random.Range(0, cnames.Count);
                return GetAudioCfg(cnames[rIdx]);
            }
            GameLogger.LogError(string.Format("AudioManager:AudioConfigTable:GetAudioCfg(): can't find the audio config name = {0}", name));
            return null;
        }
    }

    /// <summary>
    /// Keeps clips registered by resource id and a list of play requests still in flight, matched
    /// by AudioParam.name and state.
    /// </summary>
    private class AudioClipMgr
    {
        private Dictionary<int, AudioClip> m_audioClipMap = new Dictionary<int, AudioClip>();

        private List<AudioParam> mLoadingClipList = new List<AudioParam>();

        public AudioClipMgr()
        {
        }

        /// <summary>
        /// The first clip for a resource id is kept; later ones are only logged.
        /// </summary>
        public void AddAudioClip(int resid, AudioClip clip)
        {
            if (!m_audioClipMap.ContainsKey(resid))
                m_audioClipMap.Add(resid, clip);
            else
            {
                GameLogger.LogError("AudioManager:AudioClipMgr: error: Add the same resId, resId:" + resid);
            }
        }

        public AudioClip GetClip(int resid)
        {
            AudioClip ret = null;
            m_audioClipMap.TryGetValue(resid, out ret);
            return ret;
        }

        /// <summary>
        /// The resource is freed only if this manager had registered that id.
        /// </summary>
        public void RemoveClip(int resid)
        {
            if (m_audioClipMap.ContainsKey(resid))
            {
                m_audioClipMap.Remove(resid);
                ResourceManager.instance.FreeResource(resid);
            }
        }


        /// <summary>
        /// Asks ResourceManager to instantiate the clip for cfg.id and invokes cb before returning.
        /// When no clip comes back nothing is played and nothing is logged here.
        /// </summary>
        public void GetClipCallCbWhenSuccess(AudioParam param, AudioManager.AudioCfg cfg, bool isBgMusic, BgmType type, OnAudioClipLoadSuccessCallback cb)
        {
            AudioClip clip = ResourceManager.instance.Instantiate<AudioClip>(cfg.id);
            if (clip != null)
            {
                cb(isBgMusic, param, clip, cfg, type);
            }
        }

        /// <summary>
        /// Takes the request out of the in-flight list. If it was stopped or freed meanwhile, the
        /// clip registered under cfg.id is dropped and its resource freed, and false tells the
        /// caller not to play it.
        /// </summary>
        protected bool CheckLoadFinish(AudioManager.AudioCfg cfg, AudioParam param)
        {
            mLoadingClipList.Remove(param);
            if (param.state == AudioState.Stop ||
                param.state == AudioState.Free)
            {
                if (cfg != null && m_audioClipMap.ContainsKey(cfg.id))
                {
                    m_audioClipMap.Remove(cfg.id);
                    ResourceManager.instance.FreeResource(cfg.id);
                }
                return false;
            }
            return true;
        }

        public void RemoveLoadClipAndCleanFreeParamByName(string name)
        {
            for (int n = 0; n < mLoadingClipList.Count; ++n)
            {
                AudioParam tmpP = mLoadingClipList[n];
                if (tmpP.Equals(name) && tmpP.state == AudioState.Loading)
                {
                    tmpP.state = AudioState.Free;
                }
            }
            // Every in-flight entry whose state is Free is dropped from the list.
            mLoadingClipList.RemoveAll((AudioParam a) => { return a.state == AudioState.Free; });
        }

        /// <summary>
        /// Marks matching entries Stop whatever their state, so CheckLoadFinish discards them. They
        /// stay in the list.
        /// </summary>
        public void SetLoadingStop(string audioName)
        {
            for (int n = 0; n < mLoadingClipList.Count; ++n)
            {
                AudioParam tmpP = mLoadingClipList[n];
                if (tmpP.name == audioName)
                {
                    tmpP.state = AudioState.Stop;
                }
            }
        }

        /// <summary>
        /// Only entries still in Loading count, so a request marked Stop by SetLoadingStop is not
        /// reported.
        /// </summary>
        public bool IsLoading(string audioName)
        {
            for (int n = 0; n < mLoadingClipList.Count; ++n)
            {
                AudioParam tmpP = mLoadingClipList[n];
                if (tmpP.name == audioName && tmpP.state == AudioState.Loading)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// A fixed pool of channels: 128 for effects and 4 for music, each a child GameObject of one
    /// "audioContainer" root. Channels are reused, never destroyed.
    /// </summary>
    public class AudioCtrlerContainer
    {
        private GameObject m_audioContainer;

        private AudioCtrler[] m_ctlers;
        public const int kSoundObjCount = 128;

        //我们一共最多容器bgmcontrler个数是4个
        public const int kBgmAudioSourceCount = 4;
        private AudioCtrler[] m_bgmCtlers;
        public AudioCtrlerContainer()
        {
        }

        /// <summary>
        /// Builds a new root and new arrays on every call. Adding AudioCtrler runs its Awake, which
        /// adds the AudioSource the channel plays through.
        /// </summary>
        public void Init()
        {

            m_audioContainer = new GameObject("audioContainer");

            m_ctlers = new AudioCtrler[kSoundObjCount];

            Transform tar = m_audioContainer.transform;

            for (int n = 0; n < kSoundObjCount; ++n)
            {
                //声效容器控制器GameObject
                GameObject go = new GameObject("sound chn " + n);
                go.transform.SetParent(tar, false);
                
                m_ctlers[n] = go.AddComponent<AudioCtrler>();
            }

            //背景容器
            m_bgmCtlers = new AudioCtrler[kBgmAudioSourceCount];
            for (int n = 0; n < kBgmAudioSourceCount; ++n)
            {

                GameObject go = new GameObject("bgm sound chn " + n);
                go.transform.SetParent(tar, false);
                
                m_bgmCtlers[n] = go.AddComponent<AudioCtrler>();
            }
        }

        //获取一个空闲的ctrler,如果是空说明所有的chn都满了
        public AudioCtrler FindAFreeAudioCtler()
        {
            // Scans from index 0 and returns the first channel not playing, so lower indices are
            // reused first. A channel still fading out counts as playing. The result is null when
            // all 128 are busy, and the effect callback then drops the sound.
            for (int n =0;n < m_ctlers.Length;++n)
            {
                AudioCtrler tmpCtrler = m_ctlers[n];
                if (tmpCtrler == null)
                {
                    continue;
                }

                if (!tmpCtrler.isPlaying)
                {
                    return tmpCtrler;
                }
            }

            return null;
        }

        /// <summary>
        /// Stops immediately, without a fade, every busy effect channel carrying that name; several
        /// can share one name.
        /// </summary>
        public void StopSndCtrlerByName(string audioName)
        {
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }
            for (int n =0;n < m_ctlers.Length;++n)
            {
                AudioCtrler tmpCtrler = m_ctlers[n];
                if (tmpCtrler.isPlaying)
                {
                    if( tmpCtrler.audioName == audioName)
                    {
                        tmpCtrler.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Covers both the effect pool and the music pool.
        /// </summary>
        public void StopAllCtrlerByName(string audioName)
        {
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }
            StopSndCtrlerByName(audioName);
            for (int n = 0; n < m_bgmCtlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_bgmCtlers[n];
                if (tmpCtrler.isPlaying)
                {
                    if (tmpCtrler.audioName == audioName)
                    {
                        tmpCtrler.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// The index must be 0 to 3; anything else throws IndexOutOfRangeException rather than
        /// returning null.
        /// </summary>
        public AudioCtrler GetBgmAudio(int i) { return m_bgmCtlers[i]; }

        /// <summary>
        /// Returns the first effect channel with that name whether or not it is playing. Stop
        /// resets audioName to null, so stopped channels match only a null name.
        /// </summary>
        public AudioCtrler GetAudioCtrlerByName(string audioName)
        {
            for (int n = 0; n < m_ctlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_ctlers[n];
                if (tmpCtrler.audioName == audioName)
                {
                    return tmpCtrler;
                }
            }
            return null;
        }

        public AudioCtrler GetBgmAudioCtrlerByName(string audioName)
        {
            for (int n = 0; n < m_bgmCtlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_bgmCtlers[n];
                if (tmpCtrler.audioName == audioName)
                {
                    return tmpCtrler;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs a channel that both carries the name and is playing.
        /// </summary>
        public bool IsSndPlaying(string audioName)
        {
            for (int n = 0; n < m_ctlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_ctlers[n];
                if (tmpCtrler.audioName == audioName)
                {
                    if (tmpCtrler.isPlaying)
                        return true;
                }
            }
            return false;
        }

        public void ChangeSoundVolume(float soundFator)
        {
            // Channels that are idle, or whose request has affected false, keep their current
            // volume.
            for (int n = 0; n < m_ctlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_ctlers[n];
                if (!tmpCtrler.isPlaying)
                {
                    continue;
                }
                AudioParam affected =  tmpCtrler.param;
                if (!affected.affected)
                {
                    continue;
                }
                // Recomputed from the config volume, the factor and the per-play volumeFactor, as
                // Play sets it, so successive calls do not compound.
                tmpCtrler.audioSource.volume = tmpCtrler.cfg.volume * soundFator * affected.volumeFactor;
            }
        }
        /// <summary>
        /// Only busy music channels that still hold a clip are updated.
        /// </summary>
        public void ChangeBgmVolume(float soundFator)
        {
            for (int n = 0; n < m_bgmCtlers.Length; ++n)
            {
                AudioCtrler tmpCtrler = m_bgmCtlers[n];
                if (tmpCtrler.isPlaying && tmpCtrler.audioSource.clip != null)
                {
                    tmpCtrler.audioSource.volume = tmpCtrler.cfg.volume * soundFator;
                }
            }
        }
    }

    /// <summary>
    /// One playback channel. It owns an AudioSource and a small state machine that Update advances
    /// each frame while the component is enabled.
    /// </summary>
    public class AudioCtrler : MonoBehaviour
    {
        public enum State
        {
            Stop,
            Normal,
            FadeOut,
            FadeIn
        }

        /// <summary>
        /// param and cfg describe the latest play; Stop does not clear them, and ChangeSoundVolume
        /// reads them.
        /// </summary>
        public AudioParam param;
        public AudioCfg cfg;
        /// <summary>
        /// Length in seconds of the current fade; after a fade-in it is also taken off the
        /// remaining wait time.
        /// </summary>
        private float mFadeDuringTime = 1f;

        public bool isAutoStop { get { return mIsAutoStop; } }//是否自动停止
        private bool mIsAutoStop = false;
        public float waitTime { get { return mWaitTime; } }//播放剩余时间
        /// <summary>
        /// Seconds left before auto-stop, decremented by Time.deltaTime only in the Normal state.
        /// </summary>
        private float mWaitTime = 0f;

        public AudioSource audioSource;
        public bool fadeOutWhenTimeup = false; // fade out automatically if waitTime end.
        public bool isPlaying { get { return mIsPlaying; } }
        public string audioName;

        /// <summary>
        /// Fades are timed on Time.realtimeSinceStartup, which ignores Time.timeScale, while the
        /// wait countdown uses deltaTime, which is scaled.
        /// </summary>
        private float mFadeStartTime = 0f;
        private float mFadeFrom = 0f; //  start volume
        private float mFadeTo = 0f; // end volume
        private OnAudioFadeOutCallback mFadeOutCb;

        private State mState;
        private bool mIsPlaying;

        /// <summary>
        /// The countdown is frequency times the clip length: frequency 3 with a 2 s clip gives 6 s,
        /// and the channel stays busy for all of it. Volume is cfg.volume × soundFactor ×
        /// volumeFactor, e.g. 0.8 × 0.5 × 1 = 0.4.
        /// </summary>
        public void PlaySnd(AudioClip clip, AudioParam param, AudioCfg cfg, float soundFactor)
        {
            if (clip == null)
            {
                Debug.LogError("AudioCtrler PlaySnd clip is nil ");
                return;
            }

            Play(clip, param.frequency * clip.length, param.isLoop, true, (cfg.volume * soundFactor * param.volumeFactor));
            param.state = AudioState.Playing;
            
            // The name, param and cfg are assigned after Play, because Play may call Stop, which
            // clears audioName.
            audioName = param.name;
            this.param = param;
            this.cfg = cfg;
        }

        /// <summary>
        /// Passes isAutoStop false, so Play clears mIsAutoStop and no countdown runs: music,
        /// looping or not, stays busy until Stop or StopAndFadeOut.
        /// </summary>
        public void PlayBgm(AudioClip clip, AudioParam param, AudioCfg cfg, float soundFactor)
        {
            PlayWithFadeIn(clip, param.frequency * clip.length, param.isLoop, false, param.fadeTime, (cfg.volume * soundFactor * param.volumeFactor));
            
            param.state = AudioState.Playing;
            audioName = param.name;
            this.param = param;
            this.cfg = cfg;
        }

        /// <summary>
        /// A busy channel is stopped first. The component and source are re-enabled because the
        /// auto-stop and fade-out paths disable them. A looping clip never auto-stops. Clearing
        /// fadeOutWhenTimeup keeps a timed fade-out from a previous use from carrying over.
        /// </summary>
        private void Play(AudioClip clip, float durationTime, bool loop = true, bool isAutoStop = true, float volume = 1.0f)
        {
            if (mIsPlaying)
            {
                // if is playing, stop and startup new
                Stop();
            }
            this.enabled = true;
            this.audioSource.enabled = true;
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.loop = loop;
            audioSource.time = 0;
            mWaitTime = durationTime;
            mIsAutoStop = loop ? false : isAutoStop;
            audioSource.Play();
            mIsPlaying = true;
            mState = State.Normal;

            fadeOutWhenTimeup = false;
        }

        /// <summary>
        /// The countdown is paused during fade-in and reduced by the fade length afterwards. So a
        /// shorter countdown is stretched first: 0.5 s with a 1 s fade becomes 1.5 s, leaving 0.5 s
        /// after the fade. Fades under 0.01 s are skipped and the volume is set at once.
        /// </summary>
        private void PlayWithFadeIn(AudioClip clip, float time, bool loop = true, bool isAutoStop = true, float fadeInTime = 1f, float volume = 1f)
        {
            if (isAutoStop && time < fadeInTime)
            {
                time += fadeInTime;
            }
            Play(clip, time, loop, isAutoStop, volume);

            if (fadeInTime >= 0.01f)
            {
                mFadeDuringTime = fadeInTime;
                ChangeStateToFadeIn();
            }
            else
            {
                mFadeDuringTime = 0f;
            }
        }


        /// <summary>
        /// Stops at once. Does nothing if there is no AudioSource. The enabled flags, param, cfg
        /// and fade callback are left as they are.
        /// </summary>
        public void Stop()
        {
            if(audioSource != null)
            {
                audioSource.Stop();
                audioSource.clip = null;
                mState = State.Stop;
                mIsPlaying = false;
                audioName = null;
            }
        }

        /// <summary>
        /// With waitTime above 0 the Normal countdown runs first and then triggers the fade;
        /// otherwise the fade starts now from the current volume. Update does nothing on a channel
        /// that is not playing, so there the fade and cb never run.
        /// </summary>
        public void StopAndFadeOut(float waitTime = 0f, float fadeOutTime = 1f, OnAudioFadeOutCallback cb = null)
        {
            mWaitTime = waitTime;
            mIsAutoStop = true;
            fadeOutWhenTimeup = true;
            mFadeDuringTime = fadeOutTime;
            mFadeOutCb = cb;
            if (waitTime <= 0)
            {
                ChangeStateToFadeOut();
            }
        }

        /// <summary>
        /// The AudioSource is created here with playOnAwake off, so a channel stays silent until
        /// Play.
        /// </summary>
        private void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.Stop();
            audioSource.clip = null;
            mState = State.Stop;
        }

        /// <summary>
        /// The target is the volume Play just set; the source restarts from 0.
        /// </summary>
        private void ChangeStateToFadeIn()
        {
            mState = State.FadeIn;
            mFadeTo = audioSource.volume;
            audioSource.volume = 0f;
            mFadeFrom = 0f;
            mFadeStartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Fades from whatever the volume is now, including a level set by SetVolume or a volume
        /// change.
        /// </summary>
        private void ChangeStateToFadeOut()
        {
            mState = State.FadeOut;
            mFadeFrom = audioSource.volume;
            mFadeTo = 0f;
            mFadeStartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// The countdown only runs for auto-stopping plays. When it ends, the channel either starts
        /// a fade-out, if one was requested, or stops and disables itself, and Update is no longer
        /// called until Play re-enables it.
        /// </summary>
        private void UpdateNormal()
        {
            if (!mIsAutoStop)
                return;

            mWaitTime -= Time.deltaTime;
            if (mWaitTime <= 0f)
            {
                if (fadeOutWhenTimeup)
                {
                    ChangeStateToFadeOut();
                }
                else
                {
                    Stop();
                    this.enabled = false;
                    this.audioSource.enabled = false;
                }
            }
        }

        private void UpdateFadeOut()
        {
            // A linear ramp: from 0.6, half-way through a 1 s fade gives 0.3.
            float percent = (Time.realtimeSinceStartup - mFadeStartTime) / mFadeDuringTime;
            audioSource.volume = (mFadeTo - mFadeFrom) * percent + mFadeFrom;
            if (percent >= 1.0f)
            {
                // Kept for the callback, since Stop clears it.
                string stoppedName = audioName;
                // The source volume is then reset to the level the fade started from, and the
                // callback gets the name saved before Stop.
                Stop();
                this.enabled = false;
                this.audioSource.enabled = false;
                audioSource.volume = mFadeFrom;
                if (mFadeOutCb != null)
                    mFadeOutCb(stoppedName);
            }
        }

        private void UpdateFadeIn()
        {
            // Capped at 1, so the fade ends at its target rather than past it.
            float percent = Mathf.Min(1f, (Time.realtimeSinceStartup - mFadeStartTime) / mFadeDuringTime);
            // Target 0.4, a quarter of the way through a 1 s fade, gives 0.1.
            audioSource.volume = (mFadeTo - mFadeFrom) * percent + mFadeFrom;
            if (percent >= 1.0f)
            {
                // The fade length is subtracted because the Normal countdown did not run during
                // the fade.
                mState = State.Normal;
                mWaitTime -= mFadeDuringTime;
            }
        }

        /// <summary>
        /// Idle channels do nothing, and the Stop state has no per-frame work.
        /// </summary>
        private void Update()
        {
            if (!mIsPlaying)
                return;
            if (mState == State.Normal)
                UpdateNormal();
            else if (mState == State.FadeOut)
                UpdateFadeOut();
            else if (mState == State.FadeIn)
                UpdateFadeIn();
        }
    }

    /// <summary>
    /// Replaced by a fresh table in Initialize.
    /// </summary>
    private AudioConfigTable mCfgTab = new AudioConfigTable();
    
    private AudioCtrlerContainer mContainer = new AudioCtrlerContainer();

    private AudioClipMgr mClipMgr = new AudioClipMgr();

    private float m_musicFactor = 1f;
    private float m_soundFactor = 1f;

    /// <summary>
    /// Reads the "audioConfig" XML, builds a new table and a new channel container, and returns
    /// false if the reader is missing or parsing reports failure.
    /// </summary>
    public bool Initialize()
    {
        XmlTextReader reader = XMLUtil.GetEssentialXmlCfgByReader("audioConfig");
        if (reader == null)
        {
            GameLogger.LogError("can not find XmlDocument.");
            return false;
        }
        mCfgTab = new AudioConfigTable();
        if (!mCfgTab.Initialize(reader))
            return false;

        mContainer = new AudioCtrlerContainer();
        mContainer.Init();

        return true;
    }

    /// <summary>
    /// Returns -1 for an unknown name or a missing resource item. For a set name a random member is
    /// resolved, so the result may differ between calls.
    /// </summary>
    public int GetResourceID(string name)
    {
        AudioCfg cfg = mCfgTab.GetAudioCfg(name);
        if (cfg == null)
        {
            return -1;
        }
        ResourceConfigItem item = GetResourceItem(cfg);
        return item == null ? -1 : item.id;
    }

    private ResourceConfigItem GetResourceItem(AudioCfg cfg)
    {
        ResourceConfigItem item = ResourceManager.instance.GetResourceItem(cfg.id);
        if (item == null)
        {
            GameLogger.LogError(string.Format("Error-AudioManager-GetResourceItem(): can't find the audio cfg,audioResId, cfg = {0}--TL", cfg.ToString()));
        }
        return item;
    }

    public AudioCtrler GetBgmAudioCtrlerByIndex(int idx) { return mContainer.GetBgmAudio(idx);}


    /// <summary>
    /// Registers a clip by resource id; RemoveAudio later frees it through the config's id.
    /// </summary>
    public void SetAudio(int resid, AudioClip clip)
    {
        mClipMgr.AddAudioClip(resid, clip);
    }

    public void FreeAudio(string audioName, bool isBgMusic = false)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        // The order is: stop every channel with that name in both pools, drop in-flight entries
        // marked Free, then free the clip for the name's config.
        mContainer.StopAllCtrlerByName(audioName);
        mClipMgr.RemoveLoadClipAndCleanFreeParamByName(audioName);//彻底删除所有的名字对应的音效
        RemoveAudio(audioName);//这里是删除预先加载到内存的数据
    }

    /// <summary>
    /// Builds a one-shot request and always plays on music channel 3 through
    /// OnLoadClipSuccess_PlayAudio_Bgm, replacing whatever that channel played. An unknown name is
    /// logged by GetAudioCfg and nothing plays.
    /// </summary>
    public void PlayBg(string name, float fadeTime = 0.0f, bool isLoop = false)// fadeTime是渐入的持续时间
    {
        AudioParam param = new AudioParam();
        param.name = name; param.isLoop = isLoop; param.isCache = false; param.frequency = 1; param.volumeFactor = 1f; param.fadeTime = fadeTime;
        AudioCfg cfg = mCfgTab.GetAudioCfg(param.name);//要播放的音效配置表
        if (cfg != null)
        {
            mClipMgr.GetClipCallCbWhenSuccess(param, cfg, true, BgmType.Game_NULL, OnLoadClipSuccess_PlayAudio_Bgm);//这个函数主要是加载你要播放的音效，然后执行OnLoadClipSuccess_PlayAudio_Bgm函数做真正的播放操作
        }
    }


    /// <summary>
    /// Same lookup as PlayBg, but the clip goes to the caller's callback with isBgMusic true and
    /// the given type, so the caller picks the channel, e.g. through PlayBgClip.
    /// </summary>
    public void LoadClipCallWhenSuccess(BgmType type, string name, bool isLoop, OnAudioClipLoadSuccessCallback cb)
    {
        AudioParam param = new AudioParam();
        param.name = name; param.isLoop = isLoop; param.isCache = false; param.frequency = 1; param.volumeFactor = 1f; param.fadeTime = 0.0f;
        AudioCfg cfg = mCfgTab.GetAudioCfg(param.name);//要播放的音效配置表
        if (cfg != null)
        {
            mClipMgr.GetClipCallCbWhenSuccess(param, cfg, true, type, cb);//这个函数主要是加载你要播放的音效，然后执行cb
        }
    }

    public void PlayBgClip(int id,AudioParam param, AudioCfg cfg, AudioClip clip)
	{
        // The index must be 0 to 3; GetBgmAudio throws outside that range.
        AudioCtrler ctrl = mContainer.GetBgmAudio(id);
        if(ctrl == null)
        {
            return;
        }
        ctrl.PlayBgm(clip, param, cfg, m_isMusicMute ? 0f : m_musicFactor);
    }

    public void PlayBgClip(AudioCtrler ctrler, AudioParam param, AudioCfg cfg, AudioClip clip)
	{
        if(ctrler == null)
        {
            return;
        }
        ctrler.PlayBgm(clip, param, cfg, m_isMusicMute ? 0f : m_musicFactor);
    }

	/// <summary>
	/// Fades out the first music channel carrying the name. Pending loads of that name are marked
	/// Stop whether or not a channel was found.
	/// </summary>
	public void StopBg(string audioName, float fadeTime = 0.0f, OnAudioFadeOutCallback cb = null)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        AudioCtrler ctrl = mContainer.GetBgmAudioCtrlerByName(audioName);
        if (ctrl != null)
        {
            ctrl.StopAndFadeOut(0f, fadeTime, cb);
        }
        mClipMgr.SetLoadingStop(audioName);//把还没加载好的音效设置成停止状态
    }

    //所有不是背景音乐的声音都调用此方法播放
    public void Play(string name, bool isLoop = false, bool isCache = false, int frequency = 1, float volFactor = 1f, bool affected = true, bool isOpponent = false)
    {
        // A null name is rejected here because GetAudioCfg would throw on it. Requests built here
        // default affected to true, unlike a bare AudioParam.
        if(name == null)
        {
            GameLogger.LogError("ERROR:AudioManager:Play:name == null");
            return;
        }
        AudioParam param = new AudioParam();
        param.name = name; param.isLoop = isLoop; param.isCache = isCache; param.frequency = frequency; param.volumeFactor = volFactor; param.affected = affected; param.isOpponent = isOpponent;
        AudioCfg cfg = mCfgTab.GetAudioCfg(param.name);//要播放的音效配置表
        if (cfg != null)
        {
            mClipMgr.GetClipCallCbWhenSuccess(param, cfg, false, BgmType.Game_NULL, OnLoadClipSuccess_PlayAudio_Snd);//这个函数主要是加载你要播放的音效，然后执行OnLoadClipSuccess_PlayAudio_Snd函数做真正的播放操作
        }
    }

    /// <summary>
    /// The delayed call captures the arguments and looks up the config only when it fires, so a set
    /// member is chosen then.
    /// </summary>
    public void PlayWithDelay(float delay, string name,bool isOpponent, bool isLoop = false, bool isCache = false, int frequency = 1, float volFactor = 1f, bool affected = true)
    {
        if(delay <= 0f)
        {
            Play(name, isLoop, isCache, frequency, volFactor, affected, isOpponent);
        }else
        {
            DelayCallMgr.Call(() => { Play(name, isLoop, isCache, frequency, volFactor, affected, isOpponent); }, delay);
        }
    }
	
	public void StopAudio(string audioName, bool isBgMusic, float fadeTime = 0f, OnAudioFadeOutCallback cb = null)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        if (isBgMusic)
        {
            StopBg(audioName, fadeTime, cb);
        }
        else
        {
            // Effects stop at once; fadeTime and cb apply only to music.
            mContainer.StopSndCtrlerByName(audioName);
            mClipMgr.SetLoadingStop(audioName);
        }
    }

    public bool IsPlaying(string audioName, bool isBgMusic = false)
    {
        // A request still loading counts as playing. For music, only the first channel with that
        // name is checked.
        if(mClipMgr.IsLoading(audioName))
        {
            return true;
        }

        if (isBgMusic)
        {
            AudioCtrler ctrl = mContainer.GetBgmAudioCtrlerByName(audioName);
            return ctrl != null && ctrl.isPlaying;
        }
        return mContainer.IsSndPlaying(audioName);
    }
	
    public void SetMusicMute(bool isMute)
    {
        m_isMusicMute = isMute;
        // Playing music channels are re-volumed at once: 0 when muted, the stored factor when
        // unmuted.
        mContainer.ChangeBgmVolume(isMute ? 0f : m_musicFactor);
    }

    public void SetSoundMute(bool isMute)
    {
        m_isSoundMute = isMute;
        // Same as SetMusicMute, for effect channels whose request has affected set.
        mContainer.ChangeSoundVolume(isMute ? 0f : m_soundFactor);
    }

    public void ChangeMusicVolume(float musicFactor)
    {
        m_musicFactor = musicFactor;
        // While muted, the new factor is only stored, and music started meanwhile plays at 0;
        // unmuting applies it.
        if (!m_isMusicMute)
        {
            mContainer.ChangeBgmVolume(musicFactor);
        }
    }

    public void ChangeSoundVolume(float soundFator)
    {
        // While sound is muted the factor is only stored, as in ChangeMusicVolume.
        m_soundFactor = soundFator;
        if (!m_isSoundMute)
        {
            mContainer.ChangeSoundVolume(soundFator);
        }
    }

    /// <summary>
    /// Sets an absolute volume, ignoring factors and mute; the next volume change or mute toggle
    /// overwrites it. For effects, the first channel with the name is used even if it is not
    /// playing. Returns false for an empty name or no matching channel.
    /// </summary>
    public bool SetVolume(string audioName, float factor, bool isBgMusic)
    {
        if (!string.IsNullOrEmpty(audioName))
        {
            AudioCtrler ctrl = null;
            if (isBgMusic)
                ctrl = mContainer.GetBgmAudioCtrlerByName(audioName);
            else
                ctrl = mContainer.GetAudioCtrlerByName(audioName);

            if (ctrl != null)
            {
                ctrl.audioSource.volume = factor;
                return true;
            }
        }
        return false;
    }

    public void setOpponentVolumeFactor(float Factor)
    {
        // Only sounds started afterwards use the new factor.
        m_opponentVolumeFactor = Factor;
    }

    private float m_opponentVolumeFactor = 0.5f;

    //所有的声音都会调用此方法播放
    void OnLoadClipSuccess_PlayAudio_Snd(bool isBgMusic, AudioParam param, AudioClip clip, AudioCfg cfg,BgmType type_)
    {
        // Factor trace: muted gives 0; otherwise m_soundFactor if affected, else 1; an opponent
        // sound then multiplies by m_opponentVolumeFactor. E.g. 0.8 × 0.5 = 0.4, and PlaySnd then
        // applies cfg.volume and volumeFactor.
        AudioCtrler ctrl = mContainer.FindAFreeAudioCtler();
        if (ctrl == null)
        {
            return;
        }
        float factor = m_isSoundMute ? 0f : (param.affected ? m_soundFactor : 1.0f);
        factor = param.isOpponent ? factor* m_opponentVolumeFactor: factor;
        ctrl.PlaySnd(clip, param, cfg, factor);
    }

    //所有的背景音乐声音都会调用此方法播放
    void OnLoadClipSuccess_PlayAudio_Bgm(bool isBgMusic, AudioParam param, AudioClip clip, AudioCfg cfg, BgmType type_)
    {
        // PlayBg music always lands on the last music channel, leaving channels 0 to 2 to
        // PlayBgClip callers.
        const int bgmIdIdx = 3;
        AudioCtrler ctrl = mContainer.GetBgmAudio(bgmIdIdx);
        ctrl.PlayBgm(clip, param, cfg, m_isMusicMute ? 0f : m_musicFactor);
    }

    public void RemoveAudio(string name)
    {
        // For a set name only the randomly chosen member's clip is freed.
        AudioCfg cfg = mCfgTab.GetAudioCfg(name);
        if (cfg != null)
        {
            mClipMgr.RemoveClip(cfg.id);
        }
    }
};

/// <summary>
/// Options and state of one play request, shared by reference among the caller, the in-flight list
/// and the channel that plays it.
/// </summary>
public class AudioParam
{
    public string name;
    public bool isLoop;
    public bool isCache;
    public bool isOpponent;
    /// <summary>
    /// Multiplies the clip length to give the auto-stop countdown.
    /// </summary>
    public int frequency;
    /// <summary>
    /// Starts as None; a channel sets Playing, and the stop and free paths set Stop or Free.
    /// </summary>
    public AudioState state;
    public float fadeTime; //渐入的持续时间
    public float volumeFactor;
    public bool affected;//控制哪些音量是受总音量大小影响的
    public AudioParam()
    {
        name = string.Empty;
        isLoop = false;
        isCache = false;
        isOpponent = false;
        frequency = 1;
        fadeTime = 0f;
        state = AudioState.None;
        volumeFactor = 1f;
        affected = false;
    }
};
