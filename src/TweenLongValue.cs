/*
 * Tweens a long between from and to as a UITweener component, and publishes each sampled value to
 * onChange listeners. Begin sets delay and range; a duration of zero or less samples the end at
 * once and disables the component.
 */
using System.Collections.Generic;

public class TweenLongValue : UITweener
{
	public long from;
	public long to;

	protected long curValue ;

	[UnityEngine.HideInInspector]
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void SetOnChange(EventDelegate.Callback del)
	{
		EventDelegate.Set(onChange, del);
	}

	public long value { get { return curValue ; } set { curValue = value ; } }

	protected override void OnUpdate (float factor, bool isFinished) {
        // Blending in double keeps more of a large long's digits than float would; the cast then
        // truncates, so 0 to 3 at factor 0.5 gives 1.5, stored as 1.
        long newValue = (long)((double)from * (1 - factor) + ((double)to * factor));
        value = isFinished ? to : newValue;
		if (UITweener.current == null)
		{
			UITweener.current = this;
			// Listeners run only when no other tweener holds current, and they can read this
			// sender from it during the call.
			if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange);
			UITweener.current = null;
		}
	}


	static public TweenLongValue Begin ( UnityEngine.GameObject go, float duration, long to, long from = 0, float delay = 0 )
	{
		TweenLongValue comp = UITweener.Begin<TweenLongValue>(go, duration);
		comp.delay = delay;
		comp.value = from;
        comp.from = from;
		comp.to = to;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

}
