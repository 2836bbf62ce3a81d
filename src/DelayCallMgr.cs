/*
 * Runs callbacks after a delay, counted in either scaled or unscaled time, through one lazily
 * created component. Call runs a callback at once when the delay is zero or less; otherwise it
 * queues the callback on one of two timers and enables the component. Update advances both timers
 * each frame and disables the component once both are empty, so Update stops running until the
 * next queued call. Cancel and Clear reach the same instance.
 */
using UnityEngine;
using System;

public class DelayCallMgr : MonoBehaviour
{
	#region public_functions
	public static void Call(string tag, Action func, float delayTime, bool isScaledTime)
	{
		if(func == null) return;

		// A delay of 0 or less runs func synchronously inside this call and never creates or
		// touches the instance.
		if(delayTime <= 0)
		{
			func();
			return;
		}

		DelayCallMgr mgr = GetInstance();
		// Re-enabling is required because Update disables the component whenever both timers are
		// empty.
		mgr.enabled = true;

		if(isScaledTime)
		{
			mgr.m_invoke_timer.Invoke(tag, func, delayTime);
		}
		else
		{
			mgr.m_invoke_timer_unscaled.Invoke(tag, func, delayTime);
		}
	}

	public static void Call(Action func, float delayTime, bool isScaledTime)
	{
		Call(null, func, delayTime, isScaledTime);
	}

	public static void Call(Action func, float delayTime)
	{
		Call(func, delayTime, true);
	}

	public static void Cancel(string tag)
	{
		DelayCallMgr mgr = GetInstance();
		// The tag is removed from both timers, since Cancel is not told which time base the call
		// used.
		mgr.m_invoke_timer.RemoveAll(tag);
		mgr.m_invoke_timer_unscaled.RemoveAll(tag);
	}

	public static void Clear()
	{
		DelayCallMgr mgr = GetInstance();
		mgr.m_invoke_timer.Clear();
		mgr.m_invoke_timer_unscaled.Clear();
		mgr.enabled = false;
	}
	#endregion

	#region private_members
	private static DelayCallMgr s_instance = null;

	private MonoBhvSimTimer m_invoke_timer          = new MonoBhvSimTimer();
	private MonoBhvSimTimer m_invoke_timer_unscaled = new MonoBhvSimTimer();
	#endregion


	#region private_functions
	private static DelayCallMgr GetInstance()
	{
		if(s_instance == null)
		{
			GameObject go = new GameObject("DelayCallMgr");
			s_instance = go.AddComponent<DelayCallMgr>();
		}
		return s_instance;
	}

	private void Update()
	{
		m_invoke_timer.Update(Time.deltaTime);
		m_invoke_timer_unscaled.Update(Time.unscaledDeltaTime);

		if(m_invoke_timer.count <= 0 && m_invoke_timer_unscaled.count <= 0)
		{
			enabled = false;
		}
	}
	#endregion
}
