using UnityEngine;

/// <summary>
/// Receives the animation events of its object's clips (AniMsgInt, AniMsgStr, SetAniSpeed) and
/// hands them to the handlers that scripts set.
/// </summary>
public class AnimationEventReceive : MonoBehaviour
{
    public delegate void EventInt(int value);
    public delegate void EventFloat(float value);
    public delegate void EventStr(string value);

    public EventInt event_int;
    public EventFloat event_float;
    public EventStr event_str;
    public EventFloat setAniSpeedEvent;

    public void AniMsgInt(int value)
    {
        if (event_int != null)
        {
            event_int(value);
        }
    }

    public void AniMsgStr(string value)
    {
        if (event_str != null)
        {
            event_str(value);
        }
    }

    public void SetAniSpeed(float speed)
    {
        if (setAniSpeedEvent != null)
        {
            setAniSpeedEvent(speed);
        }
    }
}
