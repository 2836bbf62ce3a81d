using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named game events: listeners registered under a name receive every DispatchEvent of that name,
/// in the order they registered. A handler registered twice under one name is kept once.
/// </summary>
public class EventDispatcher
{
    private static EventDispatcher s_instance;

    private readonly Dictionary<string, List<MyEventHandler>> m_events = new Dictionary<string, List<MyEventHandler>>();

    public static EventDispatcher instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new EventDispatcher();
            }
            return s_instance;
        }
    }

    public void Regist(string eventName, MyEventHandler handler)
    {
        if (string.IsNullOrEmpty(eventName) || handler == null)
        {
            return;
        }
        List<MyEventHandler> list;
        if (!m_events.TryGetValue(eventName, out list))
        {
            list = new List<MyEventHandler>();
            m_events.Add(eventName, list);
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    /// <summary>
    /// Handlers are compared as delegates: the same method on the same target.
    /// </summary>
    public void UnRegist(string eventName, MyEventHandler handler)
    {
        List<MyEventHandler> list;
        if (eventName != null && handler != null && m_events.TryGetValue(eventName, out list))
        {
            list.Remove(handler);
        }
    }

    public void ClearEvents(string eventName)
    {
        if (eventName != null)
        {
            m_events.Remove(eventName);
        }
    }

    /// <summary>
    /// Listeners added or removed by a handler take effect from the next dispatch. A handler that
    /// throws is logged and the others still run.
    /// </summary>
    public void DispatchEvent(string eventName, params object[] objs)
    {
        List<MyEventHandler> list;
        if (eventName == null || !m_events.TryGetValue(eventName, out list) || list.Count == 0)
        {
            return;
        }
        foreach (MyEventHandler handler in list.ToArray())
        {
            try
            {
                handler(objs);
            }
            catch (Exception e)
            {
                GameLogger.LogError(string.Format("DispatchEvent {0}: {1}", eventName, e));
            }
        }
    }
}
