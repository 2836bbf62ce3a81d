/*
 * Runs a small named-state animation player over one Unity Animation component. StateMachine holds
 * a list of State objects and a current state. Play looks a state up by name, hands it the
 * Animation and starts its clip. Each Update advances that state; once it reports finished, the
 * machine plays the state named by its NextState, or clears the current state when that name is
 * null. State tracks its own normalized time from frame time, speed and clip length, and uses it
 * to fire timed AniEventItem callbacks and its onFinish callback. StateName holds the name strings
 * that states are matched by.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BFAni
{
    public class StateMachine
    {
        /// <summary>
        /// Null when nothing is playing: before any Play, after a failed name lookup, or after a
        /// finished state had no next state.
        /// </summary>
        protected State m_curState;
        protected List<State> m_stateList;
        protected Animation m_ani;

        public StateMachine(Animation ani)
        {
            m_ani = ani;
            m_stateList = new List<State>();
            m_curState = null;
        }

        public List<State> stateList { get { return m_stateList; } }

        public State curState { get { return m_curState; } }

        public void Update()
        {
            if (m_curState == null)
                return;
            m_curState.Update();
            // Finishing is checked after the state's own Update, so the frame that crosses the end
            // still fires its events and onFinish before the switch.
            if(m_curState.isFinish)
            {
                CurStateChangeToNextState();
            }
        }

        //如果stateName找不到state的话，就不会跑动画，而且m_curState = null
        public void Play(string stateName, string aniName = null)
        {
            State state = FindStateByName(stateName);
            if(state == null)
            {
                m_curState = null;
                GameLogger.LogError(string.Format("BFAni:StateMachine:Play: stateName \"{0}\" can not find", stateName));
                return;
            }
            m_curState = state;
            // A non-empty aniName is stored on the State itself, so it stays in effect on later
            // entries to this state that pass no name.
            if(!string.IsNullOrEmpty(aniName))
                m_curState.aniName = aniName;

            m_curState.Init(m_ani);
            // Entering Dead re-enables a disabled Animation component so the dead clip can still
            // play.
            if(m_curState.stateName == StateName.Dead)
            {
                if(m_ani != null && !m_ani.enabled)
                {
                    m_ani.enabled = true;
                }
            }
            m_curState.Play();

        }

        protected void CurStateChangeToNextState()
        {
            // Transitions go through Play, so a next-state name missing from the list logs an
            // error and leaves no current state.
            string nextState = m_curState.NextState();
            if (nextState == null)
            {
                m_curState = null;
                return;
            }
            Play(nextState);
        }


        public State FindStateByName(string stateName)
        {
            // Linear search by exact string match; with duplicate names the state added first
            // wins.
            for(int i = 0,icnt = m_stateList.Count;i<icnt;++i)
            {
                State s = m_stateList[i];
                if (s.stateName == stateName)
                    return s;
            }
            return null;
        }

    }

    public class AniEventItem
    {
        public int tag;
        /// <summary>
        /// Position in normalized clip time, compared against the State's running normalized time;
        /// 0 fires on the first frame that advances, and 1 also fires when a Once clip stops.
        /// </summary>
        public float time;
    }

    public class State
    {

        public string stateName;
        public string aniName;
        public WrapMode wrapMode = WrapMode.ClampForever;
        public float speed = 1f;
        public float crossFadeTime = 0.25f;

        public string nextStateName;
        public DelegateFunc onFinish;
        public List<AniEventItem> itemList;
        public AniEventCallback onAniEvent;

        protected Animation m_ani;
        protected AnimationState m_aniState;
        protected bool m_isAlreadyPlay;

        /// <summary>
        /// Normalized time reached on the previous Update; it is a running total that is not
        /// wrapped back at 1.
        /// </summary>
        protected float m_lastNTime;
        protected bool m_lastIsPlaying;

        protected bool m_isFinish;

        protected float m_aniStateLen;

        public AnimationState aniState { get { return m_aniState; } }

        protected List<AniEventItem> m_aniEventProcess = new List<AniEventItem>();

        public bool isFinish { get { return m_isFinish; } }

        public void Init(Animation ani)
        {
            m_ani = ani;
        }

        public virtual void Play()
        {
            if (m_ani == null)
            {
                m_aniState = null;
                return;
            }
            // A clip name the Animation does not contain leaves m_aniState null, which turns
            // Update, SetSpeed, SetWrapMode and SetPlayLength into no-ops.
            m_aniState = m_ani[aniName];
            if (m_aniState != null)
            {
                m_aniState.speed = speed;
                m_aniState.wrapMode = wrapMode;
                // Clip length is cached here, so Update divides by the length as it was when Play
                // ran.
                m_aniStateLen = m_aniState.length;
                m_aniState.normalizedTime = 0;

                // A zero cross-fade stops every clip on the component and starts this one at once;
                // otherwise the new clip blends in over crossFadeTime seconds.
                if (crossFadeTime == 0)
                {
                    m_ani.Stop();
                    m_ani.Play(aniName);
                }
                else
                {
                    m_ani.CrossFade(aniName, crossFadeTime);
                }
                m_isFinish = false;
                m_lastIsPlaying = true;
                m_lastNTime = 0;
            }

        }

        public  virtual void  Update()
        {
            if (m_isFinish || m_ani == null || m_aniState == null)
                return;
            // Normalized time advances by deltaTime times speed over clip length: a 2 s clip at
            // speed 1 with a 0.02 s frame moves from 0.30 to 0.31. A zero length jumps straight to
            // 1, and a speed of 0 holds nt still, which freezes events and finishing.
            float nt = m_aniStateLen == 0 ? 1 : m_lastNTime + (Time.deltaTime * speed) / m_aniStateLen;
            // isPlaying reflects the whole Animation component, not this clip alone.
            bool isPlaying = m_ani.isPlaying;
            CheckAniEvent(nt, isPlaying);
            CheckAniFinish(nt,isPlaying);
            m_lastIsPlaying = isPlaying;
            m_lastNTime = nt;
        }


        public virtual string NextState()
        {
            return nextStateName; 
        }


        public virtual void SetWrapMode(WrapMode wrapMode)
        {
            if (aniState != null)
            {
                this.wrapMode = wrapMode;
                aniState.wrapMode = wrapMode;
            }
        }

        protected bool AniExist(string aniName)
        {
            return m_ani != null && m_ani[aniName] != null;
        }

        /// <summary>
        /// Writes both the State's speed field, which Update uses for its time step and later Play
        /// calls reuse, and the live clip speed.
        /// </summary>
        public virtual void SetSpeed(float speed)
        {
            if (aniState != null)
            {
                this.speed = speed;
                aniState.speed = speed;
            }
        }

        /// <summary>
        /// Only shortens playback: a 0.5 s target on a 2 s clip gives speed 4, while a length of
        /// zero or less, or not below the clip length, changes nothing.
        /// </summary>
        public virtual void SetPlayLength(float length)
        {
            if (aniState != null)
            {
                float srcLength = aniState.length;
                if (length > 0 && length < srcLength)
                {
                    float speed = srcLength / length;
                    this.speed = speed;
                    aniState.speed = speed;
                }
            }
        }

        protected virtual void CheckAniEvent(float nt, bool isPlaying)
        {
            if (onAniEvent == null || itemList == null || itemList.Count == 0)
                return;

            // Matches are collected before any callback runs, so a callback that edits itemList
            // cannot change which items fire this frame.
            m_aniEventProcess.Clear();
            for (int i = 0, icnt = itemList.Count; i < icnt; ++i)
            {
                AniEventItem item = itemList[i];
                float time = item.time;
                // An item fires when its time lies in (last, nt]. A time of 0 can never pass last
                // < time, so it fires instead on the first frame that moves off 0. A time of 1
                // also fires when a Once clip that had started stops playing, even if nt never
                // reached 1.
                if (((m_lastNTime < time || (time == 0 && m_lastNTime == 0 && nt > 0)) && time <= nt) || (time == 1 && m_lastIsPlaying && !isPlaying && m_lastNTime > 0 && m_aniState.wrapMode == WrapMode.Once))
                {
                    m_aniEventProcess.Add(item);
                }
            
            }

            for (int i = 0, icnt = m_aniEventProcess.Count; i < icnt; i++)
            {
                EmitAniEvent(m_aniEventProcess[i]);
            }
        }

        protected virtual void CheckAniFinish(float nt,bool isPlaying)
        {
            WrapMode wrapMode = m_aniState.wrapMode;
            // Looping clips never finish, so a looping state's nextStateName is never reached.
            if (wrapMode == WrapMode.Loop)
                return;
            // Finishes on the frame nt crosses 1, or earlier when a Once clip was playing and the
            // component has stopped; m_isFinish then blocks Update, so this fires once per Play.
            if ((m_lastNTime < 1 && 1 <= nt) || (m_lastIsPlaying && !isPlaying && m_lastNTime > 0 && wrapMode == WrapMode.Once))
            {
                m_isFinish = true;
                EmitOnFinish();
            }
        }

        protected void EmitOnFinish()
        {
            if (onFinish != null)
                onFinish();
        }

        protected void EmitAniEvent(AniEventItem item)
        {
            if (onAniEvent != null && item != null)
                onAniEvent(stateName, aniName, item);
        }
    }


    public class StateName
    {
        public const string Idle = "Idle";
        public const string Dead = "Dead";
        public const string Hited = "Hited";

        public const string Attack = "Attack";
        public const string Eat = "Eat";
        public const string EatStart = "EatStart";
        public const string EatKeep = "EatKeep";
        public const string EatEnd = "EatEnd";
        public const string Cute = "Cute";
    }
}
