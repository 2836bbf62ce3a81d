using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

/// <summary>
/// 定时器类，采用观察者模式回调函数，执行周期1秒
/// 如果需要达到毫秒级的更长时间的，或者震动啥的，
/// 可以使用包里的end time，来自己计算时间
/// 好处是，定时器可以坚挺手机恢复时间，然后马上执行异变
/// end time 则不能做，看起来定时器更方便点，end time要比定时器效率高
/// </summary>
public class GTimer : MonoBehaviour {

	private float m_unScalePassTime ;
	private float m_scalePassTime ;

	private static List<GEvent> s_unScaleTimeEvents ;
	private static List<GEvent> s_scaleTimeEvents ;

	private static GameObject s_obj = null;

	/// <summary>
	/// Must run before any AddEvent, because the event lists are created in Awake, which runs
	/// inside AddComponent.
	/// </summary>
	public static void Init(){
		if(s_obj == null){
			s_obj = new GameObject("GTimer");
			s_obj.AddComponent<GTimer>();
		}
	}

	//--------------- interface ------------//		
	
	//设置时间事件
	public static void AddEvent(GEvent evt){
		if(evt == null){
			return;
		}
        if(evt.action == null)
        {
            return;
        }
		// Adding the same event twice makes it fire twice per tick.
		List<GEvent> events = evt.isScaleTime ? s_scaleTimeEvents : s_unScaleTimeEvents;
		
		events.Add(evt);
	}
	
	//清除时间事件
	//PS: 因为匿名函数最好只添加一次，而且定义的时候需要flag
	public static void RemoveEvent(GEvent evt){
		if(evt == null){
			return;
		}
        List<GEvent> events = evt.isScaleTime ? s_scaleTimeEvents : s_unScaleTimeEvents;
		// Removes every copy of the event, compared by reference.
		if(events.Contains(evt)){
            events.RemoveAll(delegate(GEvent e)
            {
                return evt == e;
            });
		}
	}

	/// <summary>
	/// Remove the event.
	/// 非常恶心的代码  参数要匿名函数的指针
	/// </summary>
	/// <param name="action">Action.</param>
	public static void RemoveEvent(Action<object> action){
		if(action == null){
			return;
		}
        // A lambda passed here must be the same delegate instance that was registered; a newly
        // written lambda will not match.
        s_scaleTimeEvents.RemoveAll(delegate(GEvent e)
        {
            return e.action == action;
        });
        s_unScaleTimeEvents.RemoveAll(delegate(GEvent e)
        {
            return e.action == action;
        });

	}
	protected void Awake(){
		if (s_unScaleTimeEvents == null) {
			s_unScaleTimeEvents = new List<GEvent>();
			s_scaleTimeEvents = new List<GEvent>();
		} else {
            // A second GTimer finds the lists already set and logs instead of replacing them, so
            // registered events survive.
            GameLogger.LogError("GTimer ctor error");
		}
		this.m_unScalePassTime = 0.0f;
		this.m_scalePassTime = 0.0f;
	}

	protected void Update(){
		// The clock only advances while events exist, so the first tick comes a full second after
		// the list stops being empty.
		if (s_scaleTimeEvents.Count > 0) {
			this.m_scalePassTime += Time.deltaTime;
			if (this.m_scalePassTime >= 1.0f) {
				// Subtracting keeps the remainder for the next tick, but at most one tick runs per
				// frame even after a long pause.
				this.m_scalePassTime -= 1.0f;
				invokeCallback(s_scaleTimeEvents);
			}
		}

		if (s_unScaleTimeEvents.Count > 0) {
			this.m_unScalePassTime += Time.unscaledDeltaTime;
			if (this.m_unScalePassTime >= 1.0f) {
				this.m_unScalePassTime -= 1.0f;
				invokeCallback(s_unScaleTimeEvents);
			}
		}
	}
	
	//执行定时器回调函数******************
	private void invokeCallback(List<GEvent> list) {
        // compat with those flawed codes
        // remove null events
        list.RemoveAll(delegate(GEvent e)
        {
            return e == null;
        });
        // remove events whose action is null

        list.RemoveAll(delegate(GEvent e)
        {
            return e.action == null;
        });

        GEvent[] events = list.ToArray();
        for (int i = 0; i < events.Length; i++ )
        {
            GEvent evt = events[i];
            if (!list.Contains(evt))
            {
                continue;
            }
            // runTime counts ticks since the event was added or last ran.
            evt.runTime++;
            // After the first run delay becomes 0 and runTime restarts. With period 2
            // and delay 1, the first run is at tick 3 and it then runs every second tick.
            if (evt.runTime >= evt.period + evt.delay )
            {
                evt.delay = 0;
                evt.runTime = 0;
                evt.action(evt.arg);
            }
        }
    }
}
