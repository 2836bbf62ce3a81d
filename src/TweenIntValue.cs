/*
 * Tweens an int between from and to as a UITweener component, and publishes each sampled value to
 * onChange listeners. Begin sets delay and range; a duration of zero or less samples the end at
 * once and disables the component.
 */
using System.Collections.Generic;

public class TweenIntValue : UITweener
{
	public int from;
	public int to;

	protected int curValue ;

	[UnityEngine.HideInInspector]
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void SetOnChange(EventDelegate.Callback del)
	{
		EventDelegate.Set(onChange, del);
	}

	public int value { get { return curValue ; } set { curValue = value ; } }

	protected override void OnUpdate (float factor, bool isFinished) { 
		// The cast truncates toward zero: 0 to 10 at factor 0.55 gives 5.5, stored as 5, and 0 to
		// -10 gives -5; the finishing sample uses to directly.
		value = isFinished ? to : (int)(from * (1f - factor) + to * factor);
		if (UITweener.current == null)
		{
			UITweener.current = this;
			if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange);
			UITweener.current = null;
		}
	}


	static public TweenIntValue Begin ( UnityEngine.GameObject go, float duration, int to, int from = 0, float delay = 0 )
	{
		TweenIntValue comp = UITweener.Begin<TweenIntValue>(go, duration);
		comp.delay = delay;
		comp.value = from;
		comp.from = comp.value;
		comp.to = to;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

}
