/*
 * Keeps a follower at an offset from its king: FollowKing rotates m_posToKing by the king's
 * transform, adds the king's position and clamps the result into the map zone by the follower's
 * radius before Move steps toward it.
 */
using UnityEngine;

public class BFMoveFollowKing : BFMoveClientDrive
{
    private IBFFish m_kingItf;
    private Vector3 m_posToKing;
    private float m_distToKing;
    private bool m_followRot;

    public BFMoveFollowKing(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.FollowKing;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish);
        m_kingItf = param[0] as IBFFish;
        m_posToKing = (Vector3)param[1];
        m_distToKing = m_posToKing.sqrMagnitude;
    }

    public override void Update()
    {
        // While enaLocalDrive is false it keeps moving to the existing target without recomputing
        // it until arrival stops the move and sets the flag again. With local drive on, nothing
        // moves while the king is missing or destroyed.
        if (enaLocalDrive)
        {
            if (m_kingItf != null && !m_kingItf.isDestroyed)
            {
                FollowKing();
                base.Move();
            }
        }
        else
        {
            base.Move();
        }
    }

    public void ResetOffsetPos(Vector3 offsetPos)
    {
        m_posToKing = offsetPos;
        m_distToKing = m_posToKing.sqrMagnitude;
    }

    private void FollowKing()
    {
        Vector3 myPos = m_itf.moveNow.pos;
        Vector3 kingPos = m_kingItf.moveNow.pos;

        BFClientMoveData target = m_itf.moveTarget;

        Vector3 dirToRot = Quaternion.Euler(m_kingItf.trans.eulerAngles) * m_posToKing + kingPos;
        dirToRot = BFCommon.MakePosInMapZone(dirToRot, m_itf.radius);

        target.pos = dirToRot;

        Vector3 deltaPos = dirToRot - myPos;

        if (m_followRot)
        {
            target.rot = m_kingItf.moveNow.forward;
        }
        else
        {
            // Without m_followRot the facing is redirected only when it is more than 1 degree off
            // the slot direction.
            if (Vector3.Angle(target.rot, deltaPos) > 1f)
            {
                target.rot = deltaPos;
            }
        }
    }

    public void SetFollowRot(bool followRot)
    {
        m_followRot = followRot;
    }
}
