/*
 * Swims to the edge of a target and plays the normal attack animation there.
 */
using UnityEngine;

public class BFMoveBite : BFMoveClientDrive
{
    public BFMoveBite(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.Bite;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish, param);
        Vector3 targetPos = (Vector3)param[0];
        float targetR = (float)param[1];

        // param[0] is the target position and param[1] its radius. When farther than both radii
        // combined, the destination stops at contact: a target 10 away with radii 2 and 1 gives a
        // point 7 along the line, and the attack plays when OnMoveStop fires on arrival. Otherwise
        // it stays put and attacks at once.
        Vector3 dirPos = targetPos - m_itf.moveNow.pos;
        float aimDist = targetR + m_itf.radius;
        if (dirPos.sqrMagnitude > aimDist * aimDist)
        {
            Vector3 aimTargetPos = targetPos - dirPos.normalized * aimDist;
            m_itf.moveTarget.pos = aimTargetPos;
        }
        else
        {
            m_itf.moveTarget.pos = m_itf.moveNow.pos;
            PlayAttAni();
        }
        m_itf.moveTarget.rot = dirPos;
    }

    protected override void OnMoveStop()
    {
        base.OnMoveStop();
        PlayAttAni();
    }

    private void PlayAttAni()
    {
        BFFish fish = m_itf as BFFish;
        fish.PlayNorAttAni();
    }
}
