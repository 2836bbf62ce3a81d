/*
 * Ranged attack whose bullets are BFLocalBulletCycle components. OnTrigger fires a local bullet
 * toward an optional target point, with no server tag yet. Run fires a bullet for a server event
 * of trigger type 0, and for other types attaches the server tag to an earlier local bullet. Its
 * ProcessHitMsg keeps the cache so a bullet can report more than one hit, and the cache entry is
 * removed only when the bullet is destroyed.
 */
using System.Collections.Generic;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActFarAttCycle : SkillActFarAttBase
    {
        public SkillActFarAttCycle()
        {
            type = ActionType.FarAttCycle;
        }

        public override float GetParam(int i, int lv)
        {
            return 0.0f;
        }

        public static ActionInfo Create()
        {
            return new SkillActFarAttCycle();
        }

        public override ActionData CreateActionData(ISkillOwner skillOwner, ISkill skill)
        {
            return new ActFarAttCycleData(this, skillOwner, skill);
        }

        public class ActFarAttCycleData : ActData
        {
            public ActFarAttCycleData(SkillActFarAttCycle info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
            }

            public override void OnTrigger(int localTag, params object[] param)
            {
                if (this.m_fish != null)
                {
                    m_fish.PlayFarAttAni();
                    Vector3 startPos = m_fish.moveNow.pos;
                    Vector3 forward = m_fish.moveNow.forward;

                    // With a target point in param[0], the bullet aims from the fish toward it;
                    // otherwise it fires straight ahead. Either way the range is the modified
                    // attackRange.
                    if (param != null && param.Length > 0)
                    {
                        Vector3 tarPos = (Vector3)param[0];
                        forward = (tarPos - startPos).normalized;
                    }

                    Vector3 endPos = startPos + forward * attackRange;
                    // Server tag -1 marks the bullet as waiting for its tag, so it gets a cache
                    // entry keyed by localTag.
                    CreateLocalBullet(startPos, endPos, -1, localTag);
                }
            }

            public override void Run(CEventInfo evInfo)
            {
                base.Run(evInfo);
                if (this.m_fish != null)
                {
                    this.m_fish.PlayFarAttAni();
                }

                if (evInfo.act != null)
                {
                    if (evInfo.act.triggerType == 0)
                    {
                        if (this.m_fish == null)
                        {
                            return;
                        }
                        Vector3 startPos = this.m_fish.moveNow.pos;
                        Vector3 endPos = startPos + this.m_fish.moveNow.forward * attackRange;
                        CreateLocalBullet(startPos, endPos, evInfo.act.servertag, evInfo.act.clientTag);
                    }
                    else
                    {
                        // Non-zero trigger types carry the server tag for a bullet cached under
                        // the same client tag.
                        SetBulletTag(evInfo.act.servertag, evInfo.act.clientTag);
                    }
                }
            }

            // 创建本地子弹
            private void CreateLocalBullet(Vector3 startPos, Vector3 endPos, int serverTag, int clientTag)
            {
                if (!IsFishAlive())
                {
                    return;
                }
                GameObject obj = CreateBulletObj();
                if (obj == null)
                {
                    return;
                }
                // Adds the fish's speed gain over its base speed: bulletSpd 15, syncSpeed 6 and
                // baseSpeed 5 give 16.
                float spd = this.bulletSpd + m_fish.syncSpeed - m_fish.baseSpeed;
                var bullet = obj.AddComponent<BFLocalBulletCycle>();
                bullet.Init(this.m_fish, startPos, endPos, spd, m_bulletCfg,
                    (List<int> hitTags) =>
                    {
                        OnBulletHit(serverTag, clientTag, hitTags);
                    }, OnBulletDestroy, m_info.blastAudio);
                // Only bullets still waiting for a server tag are cached.
                if (serverTag <= 0)
                {
                    this.m_bullets.Add(new BulletCache(serverTag, clientTag, bullet));
                }
            }

            /// <summary>
            /// Unlike the base, this leaves the cache in place so later hits from the same bullet
            /// can still be reported.
            /// </summary>
            protected override void ProcessHitMsg(int tagId, List<int> hitTags, BulletCache cache)
            {
                BFDataMgr.instance.SendBulletHitMsg(tagId, this.m_fish.tagId, hitTags.ToArray());
                ChaseTarget(hitTags);
            }


            /// <summary>
            /// Destroy callback passed to each bullet; in this class it is the only place where
            /// cached entries leave m_bullets.
            /// </summary>
            protected void OnBulletDestroy(BFLocalBulletBase bullet)
            {
                // Returns when the bullet is null.
                if (bullet == null)
                {
                    return;
                }
                BulletCache cache = this.m_bullets.Find(t => t.bullet == bullet);
                if (cache == null)
                {
                    return;
                }
                this.m_bullets.Remove(cache);
            }
        }
    }
}
