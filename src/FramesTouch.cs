/*
 * Turns Unity touch input into press, click, long-tap and drag callbacks for up to two fingers.
 * Each Update rebuilds the finger slots from Input, reusing a Finger whose fingerId still touches,
 * so its start time, start position and gesture survive across frames. It then advances each
 * finger's gesture and fires the matching static delegate. TouchCtrler is not a MonoBehaviour, so
 * its owner must call Update every frame. The handlers are static, so they are shared by all
 * instances, and Destroy clears them for every instance.
 */
using UnityEngine;
using System.Collections.Generic;


/*
 * 手指手势处理类
 * 
 * 按下、单击、长按、拖放
 Touch.fingerId    当前触摸是第几个触摸，第0个触摸，就是第1个触摸，以此类推
 
 Touch.position    触摸的屏幕坐标
 Touch.deltaPosition    触摸在这一帧中移动过的距离
 Touch.deltaTime    这个触摸的移动经历的时间 
 
 TouchPhase 开始：began     移动：moved    停止移动：stationary   结束：ended   取消:cancelled
 Touch.phase    当前触摸处于的阶段
 
 * 
 * 
 * 
 * 
 * */


public class TouchCtrler
{
	public delegate void OnPress(int fingerIdx, bool pressed, Vector2 pos);
    public delegate void OnClick(int fingerIdx, Vector2 pos);
	public delegate void OnLongTap(int fingerIdx, Vector2 pos);
	public delegate void OnDragStart(int fingerIdx, Vector2 pos);
	public delegate void OnDrag(int fingerIdx, Vector2 startPos, Vector2 pos);
    public delegate void OnDragEnd(int fingerIdx, Vector2 pos);

    public static OnClick onClick;
    public static OnLongTap onLongTap;
	public static OnDragStart onDragStart;
	public static OnDrag onDrag;
    public static OnDragEnd onDragEnd;
	public static OnPress onPress;

	/// <summary>
	/// Touches after the first two reported by Input are ignored. Slot order follows Input.GetTouch
	/// order, not fingerId.
	/// </summary>
	const int kMaxTouchCnt = 2;
	/// <summary>
	/// Seconds of Time.realtimeSinceStartup a pressed finger must stay in Began before a Stationary
	/// frame makes it a LongTap. For example, pressed at 10.00 and still at 10.31, 0.31 &gt;= 0.3
	/// fires LongTap.
	/// </summary>
	const float kLongTapTime = 0.3f;

	Finger[] fingers = new Finger[kMaxTouchCnt];

	public TouchCtrler()
	{
	}

	public void Init()
	{

	}

	/// <summary>
	/// All press, click, long tap and drag handlers are cleared.
	/// </summary>
	public void Destroy()
	{
		onClick = null;
        onLongTap = null;
		onDrag = null;
		onPress = null;
		onDragStart = null;
		onDragEnd = null;
	}

	public void Update()
	{
		int cnt = Mathf.Min(GetTouchCount(true), kMaxTouchCnt);

		UpdateRealTouch(cnt);

		for (int i = 0; i < kMaxTouchCnt; i++)
		{
			if (fingers[i] != null)
			{
				ProcessEachTouch(i);
			}
		}
	}

	int GetTouchCount(bool realTouch)
	{
		int count = 0;

		if (realTouch)
		{
			count = Input.touchCount;
		}
		else
		{
			if (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0)) 
			{
				count = 1;
			}
		}

		return count;
	}

	void UpdateRealTouch(int touchCount)
	{
		// Old slots are copied before clearing so fingers still down can be found by fingerId. A
		// finger Input no longer reports is dropped without a release callback.
		Finger[] tempFingers = new Finger[kMaxTouchCnt];
		fingers.CopyTo (tempFingers, 0);
		ResetTouches ();

		for (int t = 0; t < touchCount; t++)
		{
			Touch touch = Input.GetTouch (t);

			// The search stops once slot t is filled, so the first old finger with a matching id
			// is reused.
			for (int i = 0; i < kMaxTouchCnt && fingers[t]==null; i++)
			{
				if (tempFingers[i] != null && tempFingers[i].fingerIdx == touch.fingerId)
				{
					fingers[t] = tempFingers[i];
				}
			}

			if (fingers[t] == null)
			{
				fingers[t] = new Finger();
				fingers[t].fingerIdx = touch.fingerId;
				fingers[t].gesture = GestureType.None;
				// A new finger starts in Began unless Unity already reports it ended or cancelled,
				// so the first frame never moves it.
				fingers[t].phase = (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) ? touch.phase : TouchPhase.Began;
				fingers[t].curPos = touch.position;
				fingers[t].startPos = touch.position;
				fingers[t].startTime = Time.realtimeSinceStartup;
			}
			else
			{
				fingers[t].phase = touch.phase;
			}

			fingers[t].curPos = touch.position;
		}
	}

	void UpdateMouseTouch(int touchCount)
	{
		for (int i = 0; i < touchCount; i++) 
		{
			fingers[i] = GetMouseTouch(i, fingers[i]);
		}
	}

	Finger GetMouseTouch(int fingerIndex, Finger myFinger) 
	{
		Finger finger;

		if (myFinger != null) 
		{
			finger = myFinger;
		} else 
		{
			finger = new Finger();
		}

		if (Input.GetMouseButton (0)) 
		{
			finger.fingerIdx = fingerIndex;

			if (Input.GetMouseButtonDown (0)) 
			{
				finger.lastPos = Input.mousePosition;
				finger.curPos = Input.mousePosition;
				finger.startPos = Input.mousePosition;
				finger.startTime = Time.realtimeSinceStartup;
				finger.phase = TouchPhase.Began;
				return finger;
			}

			finger.lastPos = finger.curPos;
			finger.curPos = Input.mousePosition;

			// Movement under one pixel counts as still. For example, a step of (0.6, 0.6) gives
			// 0.72 < 1, so Stationary.
			if ((finger.curPos - finger.lastPos).sqrMagnitude < 1f)
			{
				finger.phase = TouchPhase.Stationary;
			}
			else 
			{
				finger.phase = TouchPhase.Moved;
			}
			return finger;
		}

		if (Input.GetMouseButtonUp (0)) 
		{
			finger.fingerIdx = fingerIndex;
			finger.curPos = Input.mousePosition;
			finger.phase = TouchPhase.Ended;
			finger.lastPos = finger.curPos;
			return finger;
		}

		// Null when the button is neither held nor just released, which empties the caller's slot.
		return null;
	}

	void ResetTouches()
	{
		for (int i = 0; i < kMaxTouchCnt; i++)
		{
			fingers[i] = null;
		}
	}

	/// <summary>
	/// fingerIdx is the slot index. Callbacks receive f.fingerIdx, which holds Unity's fingerId.
	/// </summary>
	void ProcessEachTouch(int fingerIdx)
	{
		Finger f = fingers[fingerIdx];

		// A new finger fires press on its first processed frame, before its phase is examined.
		if (f.gesture == GestureType.None)
		{
			f.gesture = GestureType.Began;
			SendMsg (f);
		}

		if (f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled)
		{
			// A lift straight after press gives Click, and a lift during Drag gives DragEnd. A
			// lift from LongTap or DragStart sends only the release.
			if (f.gesture == GestureType.Began)
			{
				f.gesture = GestureType.Click;
				SendMsg (f);
			}
			else if (f.gesture == GestureType.Drag)
			{
				f.gesture = GestureType.DragEnd;
				SendMsg (f);
			}

			f.gesture = GestureType.Ended;
			SendMsg (f);

			fingers [fingerIdx] = null;
		}
		else if (f.phase == TouchPhase.Stationary) 
		{
			// Fires once, because the gesture leaves Began.
			if (f.gesture == GestureType.Began && (Time.realtimeSinceStartup - f.startTime) >= kLongTapTime) 
			{
				f.gesture = GestureType.LongTap;
                SendMsg(f);
			}
		}
		else if (f.phase == TouchPhase.Moved) 
		{
			// The first movement, even after a long tap, only starts the drag. onDrag fires from
			// the next Moved frame onward.
			if (f.gesture == GestureType.Began || f.gesture == GestureType.LongTap)
			{
				f.gesture = GestureType.DragStart;
				SendMsg (f);
			}
			else if (f.gesture == GestureType.DragStart || f.gesture == GestureType.Drag || f.gesture == GestureType.LongTap) 
			{
				f.gesture = GestureType.Drag;
				SendMsg (f);
			}	
		}
	}
		
	/// <summary>
	/// Press and release both go to onPress, told apart by the bool. onDrag gets the touch's first
	/// position together with the current one.
	/// </summary>
	void SendMsg(Finger finger)
	{
		if (finger == null)
		{
			return;
		}

		switch (finger.gesture)
		{
		case GestureType.Began:
			if (onPress != null)
			{
				onPress(finger.fingerIdx, true, finger.curPos);
			}
			break;


		case GestureType.Click:
			if (onClick != null)
			{
				onClick(finger.fingerIdx, finger.curPos);
			}
			break;

        case GestureType.LongTap:
            if (onLongTap != null)
            {
                onLongTap(finger.fingerIdx, finger.curPos);
            }
            break;

		case GestureType.DragStart:
			if (onDragStart != null)
			{
				onDragStart(finger.fingerIdx, finger.curPos);
			}
			break;

		case GestureType.Drag:
			if (onDrag != null)
			{
				onDrag(finger.fingerIdx, finger.startPos, finger.curPos);
			}
			break;
        case GestureType.DragEnd:
            if (onDragEnd != null)
            {
                onDragEnd(finger.fingerIdx, finger.curPos);
            }
            break;
		case GestureType.Ended:
			if (onPress != null)
			{
                onPress(finger.fingerIdx, false, finger.curPos);
			}
			break;
		}
	}



}

/// <summary>
/// Per-finger state carried between frames. lastPos is written only by the mouse path.
/// </summary>
public class Finger
{
	public int fingerIdx;
	public GestureType gesture;

	public TouchPhase phase;

	public Vector2 startPos;
	public Vector2 lastPos;
	public Vector2 curPos;

	public float startTime;

    public Finger()
    {
    }
}
