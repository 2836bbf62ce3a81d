/*
 * Runs repeating callbacks from a MonoBehaviour singleton that creates itself on first use.
 * AddEvent entries are timed against real time in Update, while AddFixEvent entries are timed by
 * summing fixedDeltaTime in FixedUpdate. Both kinds first fire after delay plus period and then
 * every period. They are removed by passing the same delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BFTimer : MonoBehaviour
{
    private static BFTimer s_instance;

    private List<BFTimeEvent> m_list;
    private List<BFTimeEvent> m_fixedList;

    void Awake()
    {
        m_list = new List<BFTimeEvent>();
        m_fixedList = new List<BFTimeEvent>();
    }

    public void AddEvent(Action action, float period, float delay = 0)
    {
        if (action == null)
            return;

        BFTimeEvent e = new BFTimeEvent(action, period, delay, Time.realtimeSinceStartup);
        m_list.Add(e);
    }

    public void AddFixEvent(Action action, float period, float delay = 0)
    {
        if (action == null)
            return;

        BFTimeEvent e = new BFTimeEvent(action, period, delay, 0f);
        m_fixedList.Add(e);
    }

    public void RemoveEvent(Action action)
    {
        if (action == null)
            return;

        m_list.RemoveAll((e) => { return e.action == action; });
    }

    public void RemoveFixEvent(Action action)
    {
        if (action == null)
            return;

        m_fixedList.RemoveAll((e) => { return e.action == action; });
    }

    void Update()
    {
        m_list.RemoveAll((e) => { return e == null; });
        if (m_list.Count > 0)
        {
            float realtimeSinceStartup = Time.realtimeSinceStartup;
            for (int i = 0; i < m_list.Count; i++)
            {
                BFTimeEvent e = m_list[i];
                float target = e.period + e.delay;
                // timer holds the last due time, not the current time, so a late frame does not
                // shift the schedule. With period 1 and delay 2 added at 10, the first call comes
                // at 13 or later, timer becomes 13, and the next call is due at 14. A stalled
                // frame fires the event once, and later frames catch up.
                if (realtimeSinceStartup - e.timer >= target)
                {
                    e.timer += target;
                    e.delay = 0f;
                    e.action();
                }
            }
        }
    }

    void FixedUpdate()
    {
        m_fixedList.RemoveAll((e) => { return e == null; });
        if (m_fixedList.Count > 0)
        {
            float fixedDeltaTime = Time.fixedDeltaTime;
            for (int i = 0; i < m_fixedList.Count; i++)
            {
                BFTimeEvent e = m_fixedList[i];
                e.timer += fixedDeltaTime;
                float target = e.period + e.delay;
                if (e.timer >= target)
                {
                    // Subtracting keeps the overshoot: with fixed steps of 0.02 and period 0.05,
                    // the event fires at 0.06 and carries 0.01 forward.
                    e.timer -= target;
                    e.delay = 0f;
                    e.action();
                }
            }
        }
    }

    public static BFTimer instance
    {
        get 
        {
            if (s_instance == null)
            {
                // Awake runs during AddComponent, so the lists exist before the first AddEvent.
                s_instance = new GameObject("BFTimer").AddComponent<BFTimer>();
            }
            return s_instance;
        }
    }
}

public class BFTimeEvent
{
    public Action action;
    public float period;
    public float delay;
    public float timer;

    public BFTimeEvent(Action action, float period, float delay, float timer)
    {
        this.action = action;
        this.period = period;
        this.delay = delay;
        this.timer = timer;
    }
}
