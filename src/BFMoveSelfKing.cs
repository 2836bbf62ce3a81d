/*
 * Moves the locally controlled king fish. When enaLocalDrive is set, each Move copies the joystick
 * target pose straight onto the current pose; otherwise it falls back to the client-drive base
 * movement.
 */
using UnityEngine;

public class BFMoveSelfKing : BFMoveClientDrive
{
    public BFMoveSelfKing(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.SelfKing;
    }

    protected override void Move()
    {
        if (enaLocalDrive)
        {
            LocalKingMove();
        }
        else
        {
            base.Move();
        }
    }

    protected void LocalKingMove()
    {
        // 本地玩家走本地摇杆
        BFClientMove clientMove = m_itf.moveNow;
        BFClientMoveData moveData = m_itf.moveTarget;
        // The comparison runs before the copy, so equal positions mean no movement this update.
        // OnMoveStop or OnMoveStart fires only when the state actually changes.
        if (clientMove.pos == moveData.pos)
        {
            if (m_itf.moveState != BFMoveState.Stop)
            {
                m_itf.moveState = BFMoveState.Stop;
                OnMoveStop();
            }
        }
        else
        {
            if (m_itf.moveState != BFMoveState.Move)
            {
                m_itf.moveState = BFMoveState.Move;
                OnMoveStart();
            }
        }
        clientMove.pos = moveData.pos;
        // A zero rot vector has no direction, so the current facing is kept.
        if (moveData.rot != Vector3.zero)
        {
            clientMove.rot = BFCommon.GetLookRotation(moveData.rot);
        }
    }
}
