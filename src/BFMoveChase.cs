/*
 * Chases a target fish with a skill: each frame it recomputes a point near the target and steps
 * toward it through the client-drive Move; in range it either finishes (Chase type) or attacks
 * once facing within 1 degree. Group members fan out at different angles.
 */
using CSkill;
using UnityEngine;

public class BFMoveChase : BFMoveClientDrive
{

    private BFFish m_targetFish;
    private float m_maxChaseDistSqrt;
    private SkillData m_skillData;
    private float m_attackDist;
    private ChaseType m_chaseType;
    private int m_groupIdx;

    private Vector3 m_chaseDirect;

    private bool m_stopMove;

    public BFMoveChase(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.Chase;
    }

    /// <summary>
    /// param holds target fish, SkillData, extra attack distance, ChaseType and group index in that
    /// order; the Chase type fires its skill here rather than on arrival.
    /// </summary>
    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish,param);
        m_targetFish = param[0] as BFFish;
        m_skillData = (SkillData)param[1];
        m_attackDist = (float)param[2];
        m_chaseType = (ChaseType)param[3];
        m_groupIdx = (int)param[4];

        //追击技能瞬间触发.....
        if(m_chaseType == ChaseType.Chase)
        {
            m_skillData.TriggerSkill();
        }
    }

    public override void Update()
    {
        if(m_targetFish == null || m_targetFish.isDead || m_targetFish.isDestroyed)
        {
            EmitOnFinish();
            return;
        }

        Vector3 myPos = m_itf.moveNow.pos;
        Vector3 targetPos = m_targetFish.moveNow.pos;

        Vector3 delta = myPos - targetPos;
        m_chaseDirect = delta.normalized;
        float dist = m_targetFish.radius + m_itf.radius + m_attackDist;

        //偏移角度计算  S = θr  =>> θ = S/r
        float deltaAngle = m_itf.radius *180.0f / (dist * Mathf.PI);

        int idx = m_groupIdx + 1;
        deltaAngle = (idx / 2) * (idx % 2 == 0 ? 1 : -1) * deltaAngle;
        if (deltaAngle != 0)
        {
            try
            {
                m_chaseDirect = Quaternion.Euler(deltaAngle % 360  , 0, 0) * m_chaseDirect;
            }catch
            {
                GameLogger.LogYellow("------------------------------------" + deltaAngle);
            }
        }

        // After a normal attack whose skill stops movement, the chase pauses until the skill is
        // Ready again.
        if (m_stopMove)
        {
            if (m_skillData.state == CSkillState.Ready)
            {
                m_stopMove = false;
            }
            else
            {
                return;
            }
        }

        // delta points from target to self. Out of range it aims at 0.9 of the range along the
        // offset direction so it ends up inside, facing its travel; in range it faces the target.
        bool inRange = true;
        if (delta.sqrMagnitude > dist * dist)
        {
            inRange = false;
            m_itf.moveTarget.pos = targetPos + m_chaseDirect * dist * 0.9f;
            m_itf.moveTarget.rot = m_itf.moveTarget.pos - myPos;
        }
        else
        {
            m_itf.moveTarget.rot = -delta;
        }

        base.Move();

        if (inRange)
        {
            if (m_chaseType != ChaseType.Chase)
            {
                if (Vector3.Angle(m_itf.moveNow.forward, m_itf.moveTarget.rot) < 1f)
                {
                    Attack();
                }
            }
            else
            {
                EmitOnFinish();
            }
        }
    }

    private void Attack()
    {
        bool success = m_skillData.TriggerSkill(m_targetFish.moveNow.pos, m_targetFish);
        if (success)
        {
            if (m_chaseType == ChaseType.NorAtt && m_skillData.info.stopMove)
            {
                m_stopMove = true;
            }
        }
    }
}
