/*
 * Makes the player's own fish sidestep incoming bullets. At construction, each ActDodgeData
 * registers a collider on the self-fish versus other-bullet layer, with a radius of the fish
 * radius plus dodge_range, and Dispose removes it. When bullets enter that collider,
 * OnCollisionEnterWithBullet picks the first one whose flight line passes close enough and asks
 * the skill to trigger. On success, RunNewAct pushes a Dodge movement across that bullet's path.
 * m_isDodge blocks further dodges until End removes the movement, and Run retries the dodge while
 * a bullet is stored.
 */
using System.Collections.Generic;
using System.Xml;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActDodge : ActionInfo
    {
        public float value;
        public float dodgeRange;
        public LvUpInfo lpVal = new LvUpInfo();

        public SkillActDodge()
        {
            type = ActionType.Dodge;
        }

        public override float GetParam(int i, int lv)
        {
            return this.value;
        }

        public static ActionInfo Create()
        {
            return new SkillActDodge();
        }

        public override bool ReadXml(XmlTextReader rd)
        {
            if (!base.ReadXml(rd))
            {
                return false;
            }
            this.dodgeRange = XmlConvert.ToSingle(rd.GetAttribute("dodge_range"));
            return true;
        }

        public override ActionData CreateActionData(ISkillOwner skillOwner, ISkill skill)
        {
            return new ActDodgeData(this, skillOwner, skill);
        }

        public class ActDodgeData : ActionData
        {
            private SkillActDodge m_dodgeInfo;
            /// <summary>
            /// Bullet chosen by the last qualifying collision; RunNewAct reads its direction and
            /// skips when it is null or destroyed.
            /// </summary>
            private BFBullet m_bullet;
            private BFFish m_fish;
            private bool m_isDodge;

            public ActDodgeData(SkillActDodge info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
                this.m_dodgeInfo = info;
                this.mDuration = info.duration;
                this.mDelay = info.delay;

                FishSkillOwner fishSO = this.mOwner as FishSkillOwner;
                if (fishSO != null)
                {
                    this.m_fish = fishSO.fishItf as BFFish;
                }
                AddCollisionWithBullet();
            }

            public override void Run(CEventInfo evInfo)
            {
                base.Run(evInfo);
                RunNewAct();
            }


            private void RunNewAct()
            {
                if (this.m_isDodge)
                {
                    return;
                }
                if (this.m_fish == null || this.m_bullet == null || this.m_bullet.isDestroyed)
                {
                    return;
                }
                Vector3 forward = m_bullet.moveNow.forward;
                // Turns the bullet's direction into a perpendicular one, (x,y,z) to (0,-z,y), so
                // the fish moves across the bullet's path.
                Vector3 newForward = new Vector3(0f, -forward.z, forward.y).normalized;
                // Flips the dodge direction so it agrees with where the fish already faces.
                // Example: bullet forward (0,1,0) gives (0,0,1); with fish forward (0,0,-1) the
                // dot product is -1, so the fish dodges along (0,0,-1).
                if (Vector3.Dot(newForward, this.m_fish.moveNow.forward) < 0)
                {
                    newForward = -newForward;
                }
                this.m_fish.moveCtrler.SetMovement(BFMoveType.Dodge, null, newForward);
                this.m_isDodge = true;
            }

            public override void End()
            {
                // Clearing m_isDodge after removing the movement lets the next bullet contact
                // start a new dodge.
                this.m_fish.moveCtrler.RemoveMovement(BFMoveType.Dodge);
                this.m_isDodge = false;
            }

            public override void Dispose()
            {
                base.Dispose();
                this.m_isDodge = false;
                RemoveCollisionWithBullet();
            }

            public void AddCollisionWithBullet()
            {
                if (this.m_fish == null || m_fish.isDestroyed)
                {
                    return;
                }
                // The collider is added only for the local player's fish, so other fish get no
                // collider from this action.
                if (!m_fish.isPlayerSelf)
                {
                    return;
                }
                // The radius is widened by dodge_range so that bullets are noticed before they
                // reach the fish body. Example: fish radius 1.5 and dodge_range 2 give a trigger
                // radius of 3.5.
                BFColliderMgr.instance.AddCol(BFColLayerType.SelfFish_OtherBullet,
                    true, m_fish.tagId, this.m_fish.trans, m_fish.radius + m_dodgeInfo.dodgeRange,
                    false, null, OnCollisionEnterWithBullet, null);
            }

            public void RemoveCollisionWithBullet()
            {
                if (this.m_fish == null || m_fish.isDestroyed)
                {
                    return;
                }
                BFColliderMgr.instance.RemoveCol(BFColLayerType.SelfFish_OtherBullet, true, this.m_fish.trans);
            }

            protected virtual void OnCollisionEnterWithBullet(List<BFColliderMgr.Collider> cols)
            {
                if (cols == null || cols.Count == 0)
                {
                    return;
                }

                // A fish under auto fight ignores bullet contacts here.
                if (this.m_fish == null || m_fish.isDestroyed || this.m_fish.isAutoFight)
                {
                    return;
                }

                int index = -1;
                Vector3 selfPos = m_fish.moveNow.pos;
                for (int i = 0, count = cols.Count; i < count; i++)
                {
                    var col = cols[i];
                    BFBullet bullet = BFLogicMgr.instance.world.GetEntity(col.tag) as BFBullet;
                    if (bullet != null)
                    {
                        Vector3 targetPos = bullet.moveNow.pos;
                        Vector3 targetForward = bullet.moveNow.forward;

                        Vector3 dirVec = selfPos - targetPos;
                        // Angle between the bullet's heading and the vector from the bullet to the
                        // fish; together with the distance, it gives how far the fish sits from
                        // the bullet's line.
                        float angle = Vector3.Angle(dirVec, targetForward);
                        float dist = Vector3.Distance(selfPos, targetPos);

                        // 求点到直线的距离
                        float sinVal = Mathf.Sin(angle * Mathf.Deg2Rad);
                        // Since sin(a) equals sin(180-a), this is the distance to the whole line,
                        // whether the fish is ahead of or behind the bullet. Example: 10 units
                        // away at 30 degrees gives 5.
                        float now2targetLineDist = sinVal * dist;

                        // The threshold is twice the summed radii: bullet radius 1 and fish radius
                        // 1.5 allow up to 5, so the example above just qualifies. The loop stops
                        // at the first qualifying bullet.
                        if (now2targetLineDist <= (bullet.radius + m_fish.radius) * 2)
                        {
                            index = i;
                            this.m_bullet = bullet;
                            break;
                        }
                    }
                }
                if (index < 0)
                {
                    return;
                }
                // The dodge happens only if the skill agrees to trigger now; otherwise the stored
                // bullet is kept and a later Run may still use it.
                if (this.mSkill.TriggerSkill())
                {
                    RunNewAct();
                }
            }
        }
    }
}
