/*
 * Drives a fish's animation through a BFAni StateMachine built over the Animation found in the
 * fish's children. InitStart must run first: it registers the named states and their follow-up
 * chains, then starts Idle. Hited, Attack and EatEnd fall back to Idle, Eat goes to EatEnd, and
 * EatStart hands over to EatKeep, which keeps re-entering itself. Update advances the machine only
 * while not paused, and PlayAni, Stop, ReStart and Pause steer it from outside. Pausing sets the
 * current state's and clip's speed to 0 and records their previous speeds in two name-keyed
 * dictionaries, which unpausing writes back and clears.
 */
using System.Collections.Generic;
using BFAni;
using UnityEngine;

public class BFFishAniCtrler
{
    protected StateMachine m_stateMh;

    protected BFFishAniStateIdle m_stateIdle;

    protected Animation m_ani;

    private bool m_paused;

    /// <summary>
    /// Speeds saved before pausing, keyed by clip name and by state name; entries already present
    /// are not overwritten, so a second pause keeps the real speed rather than 0.
    /// </summary>
    private Dictionary<string, float> m_pauseAnis = new Dictionary<string, float>();
    private Dictionary<string, float> m_pauseStates = new Dictionary<string, float>();

    public BFFishAniCtrler(Transform trans)
    {
        m_ani = trans.GetComponentInChildren<Animation>();
        m_stateMh = new StateMachine(m_ani);
    }

    public void SpeedChange(int acc,object aniSpeed)
    {
        // The idle variant is switched only while Idle is the current state, compared by
        // reference.
        if(m_ani != null && m_stateMh.curState == m_stateIdle)
        {
            m_stateIdle.SpeedChange(acc, aniSpeed);            
        }
    }
    //fish初始化调用，开始播放动画
    public void InitStart()
    {
        InitState();
        m_stateMh.Play("Idle");
    }

    private void InitState()
    {
        IdleState();
        HitedState();
        DeadState();
        SpecialState();
    }

    private void IdleState()
    {
        // Idle loops and picks its clip from aniMin, aniNor or aniAcc at each Play, so it has no
        // fixed aniName.
        m_stateIdle = new BFFishAniStateIdle
        {
            stateName = StateName.Idle,
            wrapMode = WrapMode.Loop,
            aniMin = "idleA",
            aniNor = "idleA",
            aniAcc = "idleB",
            nextStateName = StateName.Idle
        };

        m_stateIdle.Init(m_ani);
        m_stateMh.stateList.Add(m_stateIdle);
    }

    private void HitedState()
    {
        var state = new State
                        {
                            stateName = StateName.Hited,
                            nextStateName = StateName.Idle,
                            aniName = "hited",
                            crossFadeTime = 0,
                        };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);
    }

    private void DeadState()
    {
        // Dead has no nextStateName, so once its ClampForever clip ends the machine has no current
        // state, and the Dead checks in PlayAni and Pause no longer see it.
        var state = new State
        {
            stateName = StateName.Dead,
            aniName = "dead",
            crossFadeTime = 0,
        };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);
    }

    private void SpecialState()
    {
        //每一个动画状态单独的State
        var state = new State
                        {
                            stateName = StateName.Attack,
                            nextStateName = StateName.Idle,
                        };
        // Attack has no clip of its own; callers supply one through PlayAni's aniName, which then
        // stays stored on the state.
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);

        state = new State
        {
            stateName = StateName.Eat,
            nextStateName = StateName.EatEnd,
            aniName = "eatA",
        };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);

        state = new State
                    {
                        stateName = StateName.EatStart,
                        nextStateName = StateName.EatKeep,
                        aniName = "eatA"
                    };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);

        // EatKeep names itself as its next state, so with the default ClampForever each pass
        // through eatA1 finishes and restarts it until another state is played.
        state = new State
        {
            stateName = StateName.EatKeep,
            nextStateName = StateName.EatKeep,
            aniName = "eatA1"
        };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);

        state = new State
        {
            stateName = StateName.EatEnd,
            nextStateName = StateName.Idle,
            aniName = "eatA2"
        };
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);

        state = new State
        {
            stateName = StateName.Cute,
        };
        // Idle's follow-up becomes Cute; this only takes effect when Idle has been given a
        // non-loop wrap mode, for example by PlayAni without isLoop.
        m_stateIdle.nextStateName = StateName.Cute;
        state.Init(m_ani);
        m_stateMh.stateList.Add(state);
    }

    public void Update()
    {
        if(!m_paused)
            m_stateMh.Update();
    }

    /// <summary>
    /// Once Dead is the current state, every request is ignored, even another Dead.
    /// </summary>
    public void PlayAni(string aniStateName, string aniName = null, DelegateFunc onAniFinish = null, bool isLoop = false, float speed = -1)
    {
        //Dead优先级高，不相应动画命令
        if (curState != null && curState.stateName == StateName.Dead)
            return;

        m_stateMh.Play(aniStateName, aniName);
        State state = m_stateMh.curState;
        if(state != null && state.aniState != null)
        {
            // While paused, the new state is started and then frozen at speed 0. The requested
            // speed, or 1, is recorded as the value to restore, and an existing record is replaced
            // only when a speed was given.
            if(m_paused && aniStateName != StateName.Dead)
            {
                //1.播放动画的时候，显示静止的帧  2.如果之后pause就会生效
                string curAniName = state.aniState.name;
                if (!string.IsNullOrEmpty(curAniName))
                {

                    if (m_pauseAnis.ContainsKey(curAniName))
                    {
                        if(speed > 0)
                            m_pauseAnis[curAniName] = speed;
                    }
                    else
                    {
                        m_pauseAnis.Add(curAniName, speed > 0 ? speed : 1);
                    }
                    if(m_pauseStates.ContainsKey(aniStateName))
                    {
                        if(speed > 0)
                            m_pauseStates[aniStateName] = speed;
                    }
                    else
                    {
                        m_pauseStates.Add(aniStateName, speed > 0 ? speed : 1);
                    }
                    state.SetSpeed(0);
                    
                }

            }
            else if (speed > 0)
            {
                state.SetSpeed(speed);
            }
            // Every call sets the wrap mode to Loop or ClampForever, replacing the state's
            // configured one. Because SetWrapMode and SetSpeed also write the State's fields, the
            // change carries over to later entries into that state, including automatic ones.
            state.SetWrapMode(isLoop ? WrapMode.Loop : WrapMode.ClampForever);
            // Assigning replaces any earlier callback, and passing null clears it.
            state.onFinish = onAniFinish;
        }
        else 
        {
            // With no state or no clip, the callback is called at once, so a waiting caller still
            // gets its finish.
            if(onAniFinish != null)
                onAniFinish();
        }
    }

    public void Stop()
    {
        State state = m_stateMh.curState;
        // Stops the clips only; the machine keeps its current state.
        if(state != null  && m_ani != null)
        {
            m_ani.Stop();
        }
    }

    public void ReStart()
    {
        // Unlike PlayAni this does not check for Dead, so it also brings a dead fish back to Idle.
        if (m_ani != null) m_ani.Stop() ;
        m_stateMh.Play(StateName.Idle);
    }

    public void Pause(bool pause)
    {
        // The flag alone stops Update from advancing the machine; speeds are changed only when the
        // current state is not Dead.
        m_paused = pause;
        //判断死了没有，死了就不需要pause了
        if(curState != null && curState.stateName != StateName.Dead)
            PauseCurState(pause);
    }

    private void PauseAllState(bool pause)
    {
        if(pause)
        {
            foreach (AnimationState animationState in m_ani)
            {
                string animName = animationState.name;
                if(!m_pauseAnis.ContainsKey(animName))
                {
                    m_pauseAnis.Add(animName, m_ani[animName].speed);
                }
                m_ani[animName].speed = 0;
            }
            for (int i = 0,iCnt = m_stateMh.stateList.Count;i < iCnt;++i)
            {
                State s = m_stateMh.stateList[i];
                if (!string.IsNullOrEmpty(s.stateName) && !m_pauseStates.ContainsKey(s.stateName))
                    m_pauseStates.Add(s.stateName, s.speed);
                s.speed = 0;
            }
        }
        else
        {
            foreach (string animName in m_pauseAnis.Keys)
            {
                if (m_ani[animName] != null && m_pauseAnis.ContainsKey(animName))
                {
                    m_ani[animName].speed = m_pauseAnis[animName];
                }
            }
            m_pauseAnis.Clear();
            for(int i =0,iCnt= m_stateMh.stateList.Count;i < iCnt;++i)
            {
                State s = m_stateMh.stateList[i];
                if(s.stateName != null && m_pauseStates.ContainsKey(s.stateName))
                {
                    s.speed = m_pauseStates[s.stateName];
                }
            }
            m_pauseStates.Clear();
        }
    }

    private void PauseCurState(bool pause)
    {
        if(pause)
        {

            if (curState != null)
            {
                // Example: Idle at speed 1.6 records Idle as 1.6 along with its clip's speed, then
                // both are set to 0; a repeated pause finds the keys already present and keeps
                // 1.6.
                string curStateName = curState.stateName;
                //state pause
                if (!string.IsNullOrEmpty(curStateName) && !m_pauseStates.ContainsKey(curStateName))
                {
                    m_pauseStates.Add(curStateName, curState.speed);
                }
                curState.speed = 0;
                //ani pause
                AnimationState aniState = curState.aniState;
                if (aniState != null)
                {
                    string curAniName = curState.aniState.name;
                    if(!m_pauseAnis.ContainsKey(curAniName))
                    {
                        m_pauseAnis.Add(curAniName, aniState.speed);
                    }
                    aniState.speed = 0;
                }
            }
        }
        else
        {
            // Restores every recorded state by name, including ones PlayAni recorded while paused,
            // not only the current one, then clears the records.
            foreach (string curStateName in m_pauseStates.Keys)
            {
                State state = m_stateMh.FindStateByName(curStateName);
                if (state != null)
                {
                    state.speed = m_pauseStates[curStateName];
                }
            }
            m_pauseStates.Clear();

            foreach(string curAniName in m_pauseAnis.Keys)
            {
                if(m_ani[curAniName] != null)
                {
                    m_ani[curAniName].speed = m_pauseAnis[curAniName];
                }
            }
            m_pauseAnis.Clear();
        }
    }


    /// <summary>
    /// Reports no state when the fish has no Animation component, even though the machine still
    /// holds its states.
    /// </summary>
    public State curState { get { if (m_ani == null) return null;  return m_stateMh.curState; } }

    //外部包装方案
    public bool AniExist(string aniName)
    {
        return m_ani != null && m_ani[aniName] != null;
    }

    /// <summary>
    /// Returns 0 when there is no Animation or no clip of that name.
    /// </summary>
    public float GetAniLength(string aniName)
    {
        if (m_ani != null && m_ani[aniName] != null)
            return m_ani[aniName].length;
        return 0;
    }

    public string curStateName { get { if (m_ani == null) return null; State s = m_stateMh.curState; return s == null ? null : s.stateName;} }

    public bool IsPlaying()
    {
        if (m_ani == null)
            return false;
        return m_ani.isPlaying;
    }
}
