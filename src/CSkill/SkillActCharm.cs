/*
 * Defines the charm skill action, which holds no data of its own beyond the base action: ReadXml
 * reads only the base attributes, and each use creates an ActCharmData that copies duration and
 * delay and inherits all other behavior.
 */
using System.Xml;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActCharm : ActionInfo
    {
        public float value;
        public LvUpInfo lpVal = new LvUpInfo();

        public SkillActCharm()
        {
            type = ActionType.Charm;
        }

        /// <summary>
        /// Returns value for any index and level; ReadXml here does not set it.
        /// </summary>
        public override float GetParam(int i, int lv)
        {
            return this.value;
        }

        public static ActionInfo Create()
        {
            return new SkillActCharm();
        }

        public override bool ReadXml(XmlTextReader rd)
        {
            if (!base.ReadXml(rd))
            {
                return false;
            }
            return true;
        }

        public override ActionData CreateActionData(ISkillOwner skillOwner, ISkill skill)
        {
            return new ActCharmData(this, skillOwner, skill);
        }

        public class ActCharmData : ActionData
        {
            private SkillActCharm mbufferInfo;
            public ActCharmData(SkillActCharm info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
                this.mbufferInfo = info;
                this.mDuration = info.duration;
                this.mDelay = info.delay;
            }
        }
    }
}
