/*
 * Shared behaviour for client-side bullets. Init places, scales and orients the object.
 * DestroySelf removes it and plays the blast effect and sound. GetHitTags turns collider hits into
 * entity tags for the hit callback. Subclasses move the bullet in their own Update and decide when
 * DestroySelf runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFLocalBulletBase : MonoBehaviour
{
    /// <summary>
    /// Receives the tags of the entities hit, already mapped by GetHitTags.
    /// </summary>
    public delegate void HitedCallBack(List<int> hitTags);
    protected HitedCallBack m_hitCallback;

    protected Transform m_trans;
    protected Vector3 m_startPos;
    protected Vector3 m_endPos;
    protected float m_speed;
    /// <summary>
    /// Subclasses use this as travel progress; what it measures depends on the subclass.
    /// </summary>
    protected float m_timer;
    protected int m_blastParticleId;
    protected GameObject m_blastParticleObj;
    protected float m_blastRadius;
    protected string m_blastAudio;

    public void Init(Vector3 startPos, Vector3 endPos, float speed, float bulletRadius, int blastParticleId, float blastRadius, HitedCallBack hitCallback, string blastAudio)
    {
        m_startPos = startPos;
        m_endPos = endPos;
        m_speed = speed;
        m_blastParticleId = blastParticleId;
        m_blastRadius = blastRadius;
        m_hitCallback = hitCallback;
        m_blastAudio = blastAudio;

        m_trans = transform;
        m_trans.position = m_startPos;
        m_trans.localScale = Vector3.one * bulletRadius;
        // A zero end point means no fixed destination, so the rotation is left as it is.
        if (endPos != Vector3.zero)
        {
            m_trans.rotation = BFCommon.GetLookRotation(endPos - startPos);
        }
    }

    protected virtual void DestroySelf()
    {
        // Unity removes the object at the end of the frame, so m_trans.position can still be read
        // for the effect below.
        Destroy(gameObject);
        //爆炸特效
        if (m_blastParticleId > 0)
        {
            m_blastParticleObj = ParticleManager.instance.PlayParticle(m_blastParticleId, m_trans.position, 2.0f);
            if (m_blastRadius > 0)
            {
                UnityUtils.ScaleParticleInChildren(m_blastParticleObj, m_blastRadius, false);
            }
        }
        //音效
        if (!string.IsNullOrEmpty(m_blastAudio))
        {
            AudioManager.instance.Play(m_blastAudio, false, false, 1, 1.0f, true);
        }
    }

    protected List<int> GetHitTags(List<BFColliderMgr.Collider> cols)
    {
        if (cols == null || cols.Count == 0)
        {
            return null;
        }

        List<int> tags = new List<int>();
        BFWorld world = BFLogicMgr.instance.world;
        for (int i = 0, max = cols.Count; i < max; i++)
        {
            BFColliderMgr.Collider col = cols[i];
            // Tags that no longer resolve to a living fish are skipped.
            BFFish fish = world.GetEntity(col.tag) as BFFish;
            if (fish != null && !fish.isDead)
            {
                // A follow fish is reported by its group's tag, so a hit on any member counts
                // against the group.
                if (fish.type == BFEntityType.FollowFish)
                {
                    BFFollowFish follow = fish as BFFollowFish;
                    tags.Add(follow.group.tagId);
                }
                else
                {
                    tags.Add(fish.tagId);
                }
            }
        }

        return tags;
    }
}
