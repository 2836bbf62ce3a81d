/*
 * Defines a skill action that moves a fish to a new spot and marks both ends with particles.
 * ReadXml loads the reach and two particle ids from attributes, and CreateActionData builds an
 * ActBlinkData for each use. That data object finds the owning fish once in its constructor and
 * records the fish position in OnTrigger. In End it plays one particle at the recorded start and
 * one at the fish's position at that later moment, while Run adds nothing beyond the base.
 */
using System.Xml;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActBlink : ActionInfo
    {
        /// <summary>
        /// Read from the "radius" attribute, and returned by GetParam whatever index or level is
        /// asked.
        /// </summary>
        public float range;
        public int startParticle;
        public int endParticle;

        public SkillActBlink()
        {
            type = ActionType.Blink;
        }

        public override float GetParam(int i, int lv)
        {
            return this.range;
        }

        public static ActionInfo Create()
        {
            return new SkillActBlink();
        }

        public override bool ReadXml(XmlTextReader rd)
        {
            if (!base.ReadXml(rd))
            {
                return false;
            }
            // Each XmlConvert call throws on a missing or malformed attribute instead of letting
            // ReadXml return false.
            this.range = XmlConvert.ToSingle(rd.GetAttribute("radius"));
            this.startParticle = XmlConvert.ToInt32(rd.GetAttribute("start_particle"));
            this.endParticle = XmlConvert.ToInt32(rd.GetAttribute("end_particle"));
            return true;
        }

        public override ActionData CreateActionData(ISkillOwner skillOwner, ISkill skill)
        {
            return new ActBlinkData(this, skillOwner, skill);
        }

        public class ActBlinkData : ActionData
        {
            private SkillActBlink mbufferInfo;
            private BFFish m_fish;
            private Vector3 m_startPos;
            public ActBlinkData(SkillActBlink info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
                this.mbufferInfo = info;
                this.mDuration = info.duration;
                this.mDelay = info.delay;
                FishSkillOwner fishSO = this.mOwner as FishSkillOwner;
                if (fishSO != null)
                {
                    this.m_fish = fishSO.fishItf as BFFish;
                }
            }

            /// <summary>
            /// Must run before the fish moves, since End uses this stored value as the start point;
            /// without a trigger it stays at Vector3.zero.
            /// </summary>
            public override void OnTrigger(int localTag, params object[] param)
            {
                if (this.m_fish != null)
                {
                    this.m_startPos = this.m_fish.moveNow.pos;
                }
            }

            public override void Run(CEventInfo evInfo)
            {
                base.Run(evInfo);
            }

            public override void End()
            {
                if (m_fish != null)
                {
                    // Both particles play 0.01 seconds later, so the end particle reads the fish
                    // position when the delayed call runs, not when End is called.
                    DelayCallMgr.Call(() =>
                    {
                        ShowPositionParticle(mbufferInfo.startParticle, m_startPos);
                        ShowPositionParticle(mbufferInfo.endParticle, m_fish.moveNow.pos);
                    }, 0.01f);
                }
            }

            private void ShowPositionParticle(int particleId, Vector3 pos)
            {
                GameObject ptcObj = ParticleManager.instance.PlayParticle(particleId, 2.5f);
                ptcObj.transform.position = pos;
            }
        }
    }
}
