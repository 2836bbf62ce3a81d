/*
 * Defines a skill action that shows a particle on its owner fish. ReadXml adds a particle id and a
 * flag that decides whether the effect is attached to the fish or left where it spawned. Each use
 * gets an ActBufferData that finds the fish once at construction and plays the particle in Run.
 */
using System.Xml;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActBuffer : ActionInfo
    {
        public int ownerParticle;
        public bool hangOnFish;

        public SkillActBuffer()
        {
            type = ActionType.Buffer;
        }

        public override float GetParam(int i, int lv)
        {
            return 0.0f;
        }

        public static ActionInfo Create()
        {
            return new SkillActBuffer();
        }

        public override bool ReadXml(XmlTextReader rd)
        {
            if (!base.ReadXml(rd))
            {
                return false;
            }
            this.ownerParticle = XmlConvert.ToInt32(rd.GetAttribute("owner_particle"));
            // Only the value 1 sets the flag; 0 or any other integer leaves the particle
            // unattached.
            hangOnFish = XmlConvert.ToInt32(rd.GetAttribute("hang_on_fish")) == 1;
            return true;
        }

        public override ActionData CreateActionData(ISkillOwner skillOwner, ISkill skill)
        {
            return new ActBufferData(this, skillOwner, skill);
        }

        public class ActBufferData : ActionData
        {
            private SkillActBuffer m_bufferInfo;
            private BFFish m_fish;
            public ActBufferData(SkillActBuffer info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
                this.m_bufferInfo = info;
                this.mDuration = info.duration;
                this.mDelay = info.delay;
                FishSkillOwner fishSO = this.mOwner as FishSkillOwner;
                if (fishSO != null)
                {
                    this.m_fish = fishSO.fishItf as BFFish;
                }
            }

            public override void Run(CEventInfo evInfo)
            {
                // Nothing plays when the owner is not a fish or the particle id is zero or
                // negative.
                if (this.m_fish == null || m_bufferInfo.ownerParticle <= 0)
                {
                    return;
                }
                GameObject ptcObj = ParticleManager.instance.PlayParticle(this.m_bufferInfo.ownerParticle, 2f);
                Transform ptcTrans = ptcObj.transform;
                ptcTrans.localScale = Vector3.one;
                if (m_bufferInfo.hangOnFish)
                {
                    // Parenting to the hips with a zero local offset makes the effect follow the
                    // fish; the else branch places it once at the current position, and it stays
                    // there as the fish moves.
                    ptcTrans.parent = this.m_fish.hips;
                    ptcTrans.localPosition = Vector3.zero;
                }
                else
                {
                    ptcTrans.position = this.m_fish.moveNow.pos;
                }

            }
        }
    }
}
