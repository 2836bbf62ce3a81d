/*
 * Moves the entity to param[0] at speed param[1] after waiting param[2] seconds. It faces the
 * target when the optional param[3] is true, and calls EmitOnFinish once within 0.1 units.
 * m_delayTime doubles as the phase: any value ≥ 0 means still waiting, -1 means moving.
 */
using UnityEngine;

public class BFMoveToPos : BFMoveClientDrive
{
    private Vector3 m_targetPos;
    private float m_moveSpd;
    private float m_delayTime;
    private bool m_rotToTarget;
    private float m_timer;

    public BFMoveToPos(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.MoveToPos;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        // Only onFinish is forwarded to the base; param is read here.
        base.Init(onFinish);
        m_targetPos = (Vector3)param[0];
        m_moveSpd = (float)param[1];
        m_delayTime = (float)param[2];
        if (param.Length > 3)
        {
            m_rotToTarget = (bool)param[3];
        }
    }

    public override void Update()
    {
        // A delay of 0 starts the move on the first Update.
        if (m_delayTime >= 0f)
        {
            m_timer += Time.deltaTime;
            if (m_timer >= m_delayTime)
            {
                m_delayTime = -1f;
                ToTarget();
                // base.Move is called here only on the frame the delay ends.
                base.Move();
            }
        }
        else
        {
            if ((m_targetPos - m_itf.moveNow.pos).sqrMagnitude < 0.01f)
            {
                EmitOnFinish();
            }
        }
    }

    public override void UpdateParam(params object[] param)
    {
        m_targetPos = (Vector3)param[0];
        // During the delay the new target is only stored; ToTarget applies it when the delay ends.
        if (m_delayTime < 0f)
        {
            ToTarget();
        }
    }

    private void ToTarget()
    {
        BFClientMoveData moveData = m_itf.moveTarget;
        moveData.pos = m_targetPos;
        if (m_rotToTarget)
        {
            // The facing is taken from the position at the moment of the call.
            moveData.rot = m_targetPos - m_itf.moveNow.pos;
        }
        m_itf.localSpeed = m_moveSpd;
    }
}
