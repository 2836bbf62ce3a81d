using System.Collections.Generic;
using System.IO;
using System.Xml;
using CSkill;
using Xunit;

namespace Game.Tests
{
    public class SkillCondTests : EngineTest
    {
        /// <summary>A cond element of the skill table, read by the kind that its cond_type names.</summary>
        private static CondInfo Read(string attrs)
        {
            var rd = new XmlTextReader(new StringReader("<cond " + attrs + "/>"));
            rd.Read();
            return CondInfoFactory.instance.ReadXml(XmlConvert.ToInt32(rd.GetAttribute("cond_type")), rd);
        }

        private static SkillInfo Skill(params CondInfo[] conds)
        {
            return new SkillInfo { id = 1, fillNum = 1, triggerEvent = CEvent.kBeAtted, acts = new List<ActionInfo>(), conds = new List<CondInfo>(conds) };
        }

        /// <summary>Each cond_type reads its own kind, and an unknown one reads nothing. The description shows a
        /// condition's values by their index. The checks, as written, let a skill with no condition (or the
        /// base one) through on its own event only, and hold back one with any condition of the four kinds.</summary>
        [Fact]
        public void ConditionsReadTheirKindShowTheirValuesAndHoldBackAnEventSkill()
        {
            var hp = Read("cond_type='1' compare='1' value_type='1' value='30'");
            var chance = Read("cond_type='2' compare='1' value_type='1' value='50'");
            var chasing = Read("cond_type='3'");
            var around = Read("cond_type='4' range='8.5' num='3'");
            Assert.Equal(new[] { CondType.kSelfKingHp, CondType.kProbability, CondType.kIsChasing, CondType.kAroundEnemyNum },
                new[] { hp.type, chance.type, chasing.type, around.type });
            Assert.Null(Read("cond_type='9'"));

            var info = Skill(around, hp);
            info.description = "{0} {1} {2} {3}";
            info.descParam = new[] { new DescParamInfo(DescParamInfo.Type.kCond1, 0, null, -1), new DescParamInfo(DescParamInfo.Type.kCond2, 0, null, -1),
                new DescParamInfo(DescParamInfo.Type.kCond3, 0, null, -1), new DescParamInfo(DescParamInfo.Type.kCond1, 1, "F1", -1) };
            Assert.Equal("8.5 3 0 30.0", info.GetDesc(1));

            var hit = new CEventInfo();
            hit.Set(CEvent.kBeAtted, EntityType.kFish, EntityType.kFish, null, null, null);
            var other = new CEventInfo();
            other.Set(CEvent.kHpDec, EntityType.kFish, EntityType.kFish, null, null, null);
            var free = new SkillData(Skill(), 1, null);
            Assert.True(free.IsTrigger(hit));
            Assert.False(free.IsTrigger(other));
            Assert.True(new SkillData(Skill(new CondInfo()), 1, null).IsTrigger(hit));
            foreach (var cond in new[] { hp, chance, chasing, around })
                Assert.False(new SkillData(Skill(cond), 1, null).IsTrigger(hit));
        }
    }
}
