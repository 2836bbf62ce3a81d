/*
 * Base for client-computed movement: Move steps moveNow.pos toward moveTarget.pos at localSpeed,
 * turns toward moveTarget.rot, and raises MoveStart or MoveStop when the entity's move state
 * changes. Subclasses set moveTarget and then call Move.
 */
using UnityEngine;

public class BFMoveClientDrive : BFMove
{
    /// <summary>
    /// Cleared by UpdateParam when a parameter update arrives while the entity is away from its
    /// target, and set again on stop; BFMoveFollowKing recomputes its target only while it is true.
    /// </summary>
    public bool enaLocalDrive;

    public BFMoveClientDrive(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.ClientDrive;
        enaLocalDrive = true;
    }

    public override void UpdateParam(params object[] param)
    {
        if (m_itf.moveNow.pos != m_itf.moveTarget.pos)
        {
            enaLocalDrive = false;
        }
    }

    public override void Update()
    {
        Move();
    }

    protected virtual void Move()
    {
        BFClientMove now = m_itf.moveNow;
        BFClientMoveData target = m_itf.moveTarget;

        Vector3 myPos = now.pos;

        if (target.pos != myPos)
        {
            if (m_itf.moveState == BFMoveState.Stop)
            {
                m_itf.moveState = BFMoveState.Move;
                OnMoveStart();
            }

            float dTime = Time.deltaTime;
            Vector3 dirPos = target.pos - myPos;

            
            if (dirPos != Vector3.zero)
            {
                float speed = m_itf.localSpeed * dTime;
                // Snaps to the target when this frame's step would overshoot: speed 5 and a 0.02 s
                // frame give a step of 0.1, so a remaining 0.05 snaps while a remaining 0.3 moves
                // 0.1.
                if (speed * speed > dirPos.sqrMagnitude)
                {
                    myPos = target.pos;
                }
                else
                {
                    myPos += dirPos.normalized * speed;
                }
            }
            

            if (target.rot != Vector3.zero)
            {
                Quaternion lookRot = BFCommon.GetLookRotation(m_itf.trans, target.rot,dTime);
                now.rot = lookRot;
            }

            // A NaN position is logged and not written, leaving the entity where it was.
            if (!BFCommon.IsNaN(myPos))
            {
                now.pos = myPos;
            }
            else
            {
                GameLogger.LogError("pos is NaN!!!!!");
            }
        }
        else
        {
            // At the target it only turns, and only while the facing differs from target.rot.
            if(target.rot != Vector3.zero && target.rot != m_itf.trans.forward)
            {
                Quaternion lookRot = BFCommon.GetLookRotation(m_itf.trans, target.rot, Time.deltaTime);
                now.rot = lookRot;
            }

            if (m_itf.moveState != BFMoveState.Stop)
            {
                m_itf.moveState = BFMoveState.Stop;
                OnMoveStop();
            }
        }
    }

    protected override void OnMoveStop()
    {
        base.OnMoveStop();
        enaLocalDrive = true;
    }
}
