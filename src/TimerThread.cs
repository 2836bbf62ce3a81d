using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Loop timers on a background thread, by id; each tick counts up the timer's ticks.
/// </summary>
public class TimerThread
{
    private static TimerThread s_instance;

    private Dictionary<int, Timer> m_timers;
    private Dictionary<int, int> m_ticks;

    public static TimerThread instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new TimerThread();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Stops the timers of an earlier run.
    /// </summary>
    public void Initialize()
    {
        if (m_timers != null)
        {
            foreach (Timer t in m_timers.Values)
            {
                t.Dispose();
            }
        }
        m_timers = new Dictionary<int, Timer>();
        m_ticks = new Dictionary<int, int>();
    }

    /// <summary>
    /// Starts timer id, ticking every periodMs milliseconds; an id already running starts again.
    /// </summary>
    public void SetTimer_Loop(int id, int periodMs)
    {
        lock (m_ticks)
        {
            Timer old;
            if (m_timers.TryGetValue(id, out old))
            {
                old.Dispose();
            }
            m_ticks[id] = 0;
            m_timers[id] = new Timer(delegate(object state)
            {
                lock (m_ticks)
                {
                    m_ticks[id]++;
                }
            }, null, periodMs, periodMs);
        }
    }
}
