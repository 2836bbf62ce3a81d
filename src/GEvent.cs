/*
 * Holds one timer callback with its argument and schedule; period and delay count whole timer
 * ticks. runTime and delay are writable so the scheduler can count ticks since the last run and
 * drop the delay after the first run.
 */
using System;

public class GEvent{

	private Action<object> m_action ;

	/// <summary>
	/// 是否受scale time影响，逻辑相关的一般都需要使用scale time，全局的timescale一般面板都需要scale time，系统的消息一般不需要
	/// </summary>
	private bool m_isScaleTime ;

	/// <summary>
	/// 定时器间隔，以执行事件的周期，最小是1秒，如某秒执行次，{{2秒后首次执行后，每隔2秒执行}}
	/// </summary>
	private int m_period ;

	//延迟执行时间，也是以周期为单位，{{只要timer启动后，必须延迟主动执行的时间}}
	private int m_delay ;

	//事件执行次数
	private int m_runTime ;

	//执行时的参数
	private System.Object m_arg ;


	public GEvent(Action<object> action, bool isScaleTime, int period, int delay = 0, System.Object arg = null){
		this.m_action = action;
		this.m_arg = arg;
		this.m_isScaleTime = isScaleTime;
		this.m_period = period;
		this.m_delay = delay;
	}
	public Action<object> action {
		get { return m_action; }
	}
	public bool isScaleTime {
		get { return m_isScaleTime; }
	}
	public int period {
		get { return m_period; }
	}
	public int delay {
		get{ return m_delay ; }
		set{ m_delay = value ; }
	}
	public int runTime {
		get{ return m_runTime ; }
		set{ m_runTime = value ; }
	}
	public System.Object arg {
		get{ return m_arg ; }
	}

}
