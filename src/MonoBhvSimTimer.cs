/*
 * Frame-driven countdown list. Invoke queues a callback with a delay in seconds, and each Update
 * subtracts the elapsed time, fires callbacks whose time has reached zero and then drops them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonoBhvSimTimer {
    private class TimerData
    {
        public string tag;
        public float time;
        public Action cb;
    }

    float m_dt;
    List<TimerData> m_list = new List<TimerData>();

    public int count
    {
        get { return m_list.Count; }
    }

    public void Invoke(System.Action cb, float time)
    {
        Invoke(null, cb, time);
    }

    public void Invoke(string tag, System.Action cb, float time)
    {
        if (cb == null)
        { return; }

        TimerData td = new TimerData();
        td.tag = tag;
        td.cb = cb;
        td.time = time;
        m_list.Add(td);
    }

    public void RemoveAll(string tag)
    {
        m_list.RemoveAll(data => data.tag == tag);
    }

    public void Clear()
    {
        m_list.Clear();
    }

    /// <summary>
    /// Example: Invoke(cb, 0.5f) with dt 0.2 leaves 0.3, then 0.1, then -0.1, so cb fires on the
    /// third Update and is removed. Because count is cached, a timer added by a callback first
    /// ticks on the next Update.
    /// </summary>
    public void Update(float dt)
    {
        int count = m_list.Count;

        m_dt = dt;
        if (count > 0)
        {
            TimerData obj = null;
            for (int i = 0; i < count; i++)
            {
                obj = m_list[i];
                UpdateData(obj);

                if (obj.time <= 0)
                {
                    m_list.RemoveAt(i);
                    i--;
                    count--;
                }
            }
        }
    }

    private void UpdateData(TimerData td)
    {
        td.time -= m_dt;
        if (td.time <= 0 && td.cb != null)
        {
            td.cb();
        }
    }

    static bool RemoveDataCdt(TimerData td)
    {
        return td.time < 0;
    }
}
