/*
 * Holds one fish's AI: a root Parallel node driven by start, per-frame update and stop calls, an
 * event manager that routes integer commands to registered triggers, and a string-keyed variable
 * table that nodes share through the BFAIVar keys. InitStart, Update, AddNode, OnFishDestory and
 * StopStateMahine each pass straight to the root, so a root must be set, by a constructor or
 * SetRootNode, before any of them runs.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleFishAI;

public class BFAIVar
{
    public const string FLIP_ANI = "FLIP_ANI";//转向时是否使用翻转动画
    public const string CHASE_TARGET = "CHASE_TARGET";
    public const string TOUCH_TARGET = "TOUCH_TARGET";
    /// <summary>
    /// The stored key text differs from the constant's name, so reads and writes must go through
    /// this constant.
    /// </summary>
    public const string SEARCH_TARGET = "TEMPORARY_TARGET";
    public const string CUR_ATT_TARGET_INFO = "CUR_ATT_TARGET_INFO";
}

public class BFFishAI : IBFFishNodeOwner
{
    protected IBFFish m_itf;

    protected Parallel mParallel;
    protected EventTriggerMgr mEventCenter;
    protected Dictionary<string, object> mVarTab = new Dictionary<string, object>();

    public BFFishAI(IBFFish itf)
    {
        m_itf = itf;
        mParallel = new Parallel();
        // Built with no event descriptions, so every emitted event reaches every trigger
        // registered for its type.
        mEventCenter = new EventTriggerMgr(null);
    }

    public BFFishAI(IBFFish itf, Parallel startNode)
    {
        m_itf = itf;
        mParallel = startNode;
        mEventCenter = new EventTriggerMgr(null);
    }

    public void SetRootNode(Parallel startNode)
    {
        mParallel = startNode;
    }

    /// <summary>
    /// A missing key or a null value reads false, a stored bool reads as itself, and any other
    /// value reads true; for example a stored BFFish reads true.
    /// </summary>
    public bool GetVarAsBool(string name)
    {
        object obj = null;
        mVarTab.TryGetValue(name, out obj);
        if (obj == null)
        {
            return false;
        }

        if (obj.GetType() == typeof(bool))
        {
            return (bool)obj;
        }

        return true;
    }

    public void SetVar(string name, object obj)
    {
        mVarTab[name] = obj;
    }

    public object GetVar(string name)
    {
        object obj = null;
        mVarTab.TryGetValue(name, out obj);
        return obj;
    }

    public void OnFishDestory()
    {
        mParallel.OnStop();
    }

    public void AddNode(Node node)
    {
        mParallel.Add(node);
    }

    public void InitStart()
    {
        mParallel.OnStart();
    }

    public void Update()
    {
        mParallel.OnUpdate();
    }

    public void StopStateMahine()
    {
        mParallel.StopStateMahine();
    }

    public void SendEvent(int cmd, object param=null)
    {
        mEventCenter.EmitEvent(cmd, param);
    }

    public void RegisterEventTrigger(EventTrigger trigger)
    {
        mEventCenter.RegisterEventTrigger(trigger);
    }

    public void UnregisterEventTrigger(EventTrigger trigger)
    {
        mEventCenter.UnregisterEventTrigger(trigger);
    }
    #region IBFFishNodeOwner 实现

    public int passEventType
    {
        get;
        set;
    }

    public object passParam
    {
        get;
        set;
    }

    public object ans
    {
        get;
        set;
    }
    public IBFFish fishItf
    {
        get { return m_itf; }
    }
    #endregion IBFFishNodeOwner 实现

}
