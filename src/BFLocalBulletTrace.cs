/*
 * Homing bullet that chases a target fish and reports a hit when it comes within the sum of both
 * radii. It gives up once it is attRange from its start point. If the target is missing or
 * destroyed, it keeps flying along its current facing. Passing Vector3.zero as the end point stops
 * the base Init from turning it. Every removal, hit or not, dispatches
 * "ON_LOCAL_TRACE_BULLET_BLAST" with the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFLocalBulletTrace : BFLocalBulletBase
{
    private BFFish m_target;
    /// <summary>
    /// Stored squared so that Update can compare it with sqrMagnitude without a square root.
    /// </summary>
    private float m_maxRangeSqrt;
    private float m_hitDistSqrt;

    public void Init(Vector3 startPos, Vector3 startRot, BFFish target, float speed, float attRange, BFBulletCfgItem bulletCfg, 
        int blastParticleId, HitedCallBack hitCallback, string blastAudio)
    {
        Init(startPos, Vector3.zero, speed, bulletCfg.radius, blastParticleId, 0, hitCallback, blastAudio);

        m_maxRangeSqrt = attRange * attRange;
        m_target = target;
        if (target != null)
        {
            // Example: a bullet radius of 0.5 and a target radius of 1.5 give a hit distance of 2,
            // stored as 4.
            m_hitDistSqrt = Mathf.Pow(bulletCfg.radius + target.radius, 2);
        }
    }

    void Update()
    {
        Vector3 curPos = m_trans.position;
        // Range is the straight-line distance from the start, not the length of the path flown.
        if ((curPos - m_startPos).sqrMagnitude >= m_maxRangeSqrt)
        {
            DestroySelf();
            return;
        }
        if (m_target == null || m_target.isDestroyed)
        {
            MoveForward();
        }
        else
        {
            FollowTarget();
        }
    }

    private void FollowTarget()
    {
        Vector3 target = m_target.moveNow.pos;
        Vector3 cur = m_trans.position;
        Vector3 dir = target - cur;
        // The hit check runs before the move, so the hit lands at the position reached on the
        // previous step.
        if (dir.sqrMagnitude <= m_hitDistSqrt)
        {
            HitCallback();
            DestroySelf();
        }
        else
        {
            m_trans.position += dir.normalized * m_speed * Time.deltaTime;
            // Turns to face the target, so MoveForward carries on in that direction if the target
            // disappears.
            m_trans.rotation = BFCommon.GetLookRotation(dir);
        }
    }

    private void MoveForward()
    {
        Vector3 dir = m_trans.forward;
        m_trans.position += dir * m_speed * Time.deltaTime;
    }

    private void HitCallback()
    {
        if (m_hitCallback != null)
        {
            int tag = 0;
            // As in GetHitTags, a follow fish is reported by its group's tag.
            if (m_target.type == BFEntityType.FollowFish)
            {
                BFFollowFish follow = m_target as BFFollowFish;
                tag = follow.group.tagId;
            }
            else
            {
                tag = m_target.tagId;
            }
            m_hitCallback(new List<int>() { tag });
        }
    }

    protected override void DestroySelf()
    {
        base.DestroySelf();
        // Dispatched after the base removal on every destruction, including when the range runs
        // out, with m_target, which may be null.
        EventDispatcher.instance.DispatchEvent("ON_LOCAL_TRACE_BULLET_BLAST", m_target);
    }
}
