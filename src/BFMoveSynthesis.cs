/*
 * Scripted gathering move around a centre point passed as param[0]. The entity first moves to a
 * point near the centre and then orbits it once. It then moves into the centre and finishes. State
 * steps MoveTogether → Rotate → TogetherAgain. MoveTogether sets the target pose and a speed that
 * covers the distance in 0.4 s; Rotate writes a new orbit point every frame for 0.8 s. Separately,
 * m_endTimer calls EmitOnFinish after 1.6 s whatever the state. Init turns local speed sync off.
 */
using UnityEngine;

public class BFMoveSynthesis : BFMoveClientDrive
{
    private enum State
    {
        MoveTogether,
        Rotate,
        TogetherAgain
    }

    private const float kTogetherTime = 0.4f;
    private const float kRoundTime = 0.8f;

    private Vector3 m_roundPos;
    private Vector3 m_targetPos;
    private Vector3 m_rotateAxis;
    private Vector3 m_vect;
    private float m_roundTimer;
    private State m_state;
    private float m_endTimer;

    public BFMoveSynthesis(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.Synthesis;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish, param);
        
        m_roundPos = (Vector3)param[0];
        Vector3 pos = m_itf.moveNow.pos;
        m_vect = pos - m_roundPos;
        // The offset is not normalised, so the orbit distance is the current distance times
        // radius. Example: distance 2 and radius 0.5 give an orbit point 1 from the centre. m_vect
        // is then recomputed as that orbit radius vector.
        Vector3 targetPos = m_roundPos + m_vect * m_itf.radius;
        m_targetPos = targetPos;
        m_vect = targetPos - m_roundPos;
        int flag = m_vect.z > 0f ? 1 : -1;
        m_rotateAxis = BFCommon.GetLookRotation(m_vect) * Vector3.up;
        // The orbit axis is the up vector of the look rotation along m_vect, tilted 20 degrees
        // about m_vect. The sign of m_vect.z picks the tilt direction.
        m_rotateAxis = Quaternion.AngleAxis(flag * 20, m_vect) * m_rotateAxis;

        MoveTogether();

        // 关闭本地同步速度
        ActiveLocalSpdSync(false);
    }

    public override void Update()
    {
        float delta = Time.deltaTime;
        if (m_state == State.Rotate)
        {
            m_roundTimer += delta;
            // The factor is normalised by kRoundTime, so the angle reaches 360 when the orbit
            // time is up.
            float angle = Mathf.Lerp(0f, 360f, m_roundTimer / kRoundTime);
            Vector3 target = Quaternion.AngleAxis(angle, m_rotateAxis) * m_vect + m_roundPos;
            // x is forced to fishPosDepth, keeping every orbit point on the fish plane even though
            // the tilted axis would lift it off.
            target.x = BFCommon.fishPosDepth;
            BFClientMoveData moveData = m_itf.moveTarget;
            moveData.pos = target;
            moveData.rot = target - m_itf.moveNow.pos;

            if (m_roundTimer >= kRoundTime)
            {
                // After a full turn the target becomes the centre itself, and MoveTogether
                // recomputes the speed for another 0.4 s.
                m_targetPos = m_roundPos;
                MoveTogether();
                m_state = State.TogetherAgain;
            }
            
            base.Move();
        }
        else
        {
            // The point counts as reached within 0.1 units, since 0.1² = 0.01.
            if ((m_targetPos - m_itf.moveNow.pos).sqrMagnitude < 0.01f)
            {
                if (m_state == State.MoveTogether)
                {
                    m_state = State.Rotate;
                }
                else
                {
                    EmitOnFinish();
                }
            }           
        }
        m_endTimer += delta;
        // 0.4 * 2 + 0.8 = 1.6 s covers both approaches and the orbit.
        if (m_endTimer >= kTogetherTime * 2 + kRoundTime)
        {
            EmitOnFinish();
        }
    }

    private void MoveTogether()
    {
        Vector3 offset = m_targetPos - m_itf.moveNow.pos;
        // Example: 2 units away gives speed 2 / 0.4 = 5 per second.
        float speed = offset.magnitude / kTogetherTime;

        BFClientMoveData moveData = m_itf.moveTarget;
        moveData.pos = m_targetPos;
        moveData.rot = m_targetPos - m_itf.moveNow.pos;
        m_itf.localSpeed = speed;
    }
}
