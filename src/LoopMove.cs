/*
 * Keeps an object swinging forever along x or y by adding an NGUI ping-pong position tween centred
 * on its current local position. Start applies the inspector fields, and any caller can use
 * Execute.
 */
using UnityEngine;

public class LoopMove : MonoBehaviour 
{
	public enum MoveType
	{
		Horizontal,
		Vertical,
	}
	
	public float delay = 0;

	public MoveType moveType = MoveType.Horizontal;

	public float distance = 5.0f;

	public float duration = 1.8f;

	void Start()
	{
		Execute (gameObject, moveType, duration, delay, distance);
	}

	public static void Execute(GameObject obj, MoveType moveType, float duration = 1.8f, float delay = 0, float distance = 5.0f)
	{
		TweenPosition tp = obj.AddComponent<TweenPosition>();
		Transform trans = obj.transform;
		tp.duration = duration;
		tp.style = UITweener.Style.PingPong;
		tp.delay = delay;
		switch (moveType)
		{
		case MoveType.Horizontal:
		{
			// Both ends are offset from the position at call time: localPosition (2,0,0) with
			// distance 5 swings between (-3,0,0) and (7,0,0).
			tp.from = trans.localPosition + new Vector3(-distance, 0, 0);
			tp.to = trans.localPosition + new Vector3(distance, 0, 0);
		}break;
		case MoveType.Vertical:
		{
			tp.from = trans.localPosition + new Vector3(0, -distance, 0);
			tp.to = trans.localPosition + new Vector3(0, distance, 0);
		}break;
		}
		tp.PlayForward();
	}
}
