/*
 * Tweens a float between from and to as a UITweener component, and publishes each sampled value to
 * onChange listeners. Begin sets delay and range on the component from UITweener.Begin; a duration
 * of zero or less samples the end at once and disables the component.
 */
using System.Collections.Generic;

public class TweenFloatValue : UITweener
{
	public float from;
	public float to;

	protected float curValue ;

	[UnityEngine.HideInInspector]
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void SetOnChange(EventDelegate.Callback del)
	{
		EventDelegate.Set(onChange, del);
	}

	public float value { get { return curValue ; } set { curValue = value ; } }

	protected override void OnUpdate (float factor, bool isFinished) { 
		// The finishing sample writes to exactly, which keeps blend rounding out of the final
		// value; factor 0.25 between 0 and 8 gives 2.
		value = isFinished ? to : from * (1f - factor) + to * factor;
		// current is taken only when no tweener already holds it, so listeners can read the sender
		// from it; if it is already set, onChange does not fire for this sample.
		if (UITweener.current == null)
		{
			UITweener.current = this;
			if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange);
			UITweener.current = null;
		}
	}


	static public TweenFloatValue Begin ( UnityEngine.GameObject go, float duration, float to, float from = 0, float delay = 0 )
	{
		TweenFloatValue comp = UITweener.Begin<TweenFloatValue>(go, duration);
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
