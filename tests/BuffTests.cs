using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class BuffTests : EngineTest
    {
        private class Probe : Buff
        {
            private readonly List<string> m_log;
            public bool removeOnUpdate;
            public Probe(BuffCtrler ctrler, BuffOverlayRule rule, int tag, List<string> log)
                : base(ctrler, new BFBuffCfg.Item(1, "", "", BuffType.MoveSpeed, 5, 0, rule, SyncAtrType.Hp, 0, 0, 0, 0), tag) { m_log = log; }
            public override void OnStart() { base.OnStart(); m_log.Add("start " + tagId); }
            public override void OnUpdate() { m_log.Add("update " + tagId); if (removeOnUpdate) RemoveSelf(); }
            public override void OnStop() { base.OnStop(); m_log.Add("stop " + tagId); }
        }

        /// <summary>A second buff of the same type and rule follows the rule: Add keeps both, Replace stops the
        /// first, NotReplace and RefreshTime keep only the first, AddTime lengthens the first.</summary>
        [Fact]
        public void ASecondBuffOfTheSameTypeFollowsItsOverlayRule()
        {
            var expected = new Dictionary<BuffOverlayRule, string>
            {
                { BuffOverlayRule.Add, "start 1,start 2" },
                { BuffOverlayRule.Replace, "start 1,stop 1,start 2" },
                { BuffOverlayRule.NotReplace, "start 1" },
                { BuffOverlayRule.RefreshTime, "start 1" },
                { BuffOverlayRule.AddTime, "start 1" },
            };
            foreach (var rule in expected)
            {
                var log = new List<string>();
                var ctrler = new BuffCtrler(null);
                var first = new Probe(ctrler, rule.Key, 1, log);
                ctrler.Add(first);
                ctrler.Add(new Probe(ctrler, rule.Key, 2, log));
                Assert.Equal(rule.Value, string.Join(",", log));
                Assert.Equal(rule.Key == BuffOverlayRule.AddTime ? 10f : 5f, first.GetDuration());
            }
            // Under another rule the same type is a buff of its own.
            var apart = new List<string>();
            var both = new BuffCtrler(null);
            both.Add(new Probe(both, BuffOverlayRule.NotReplace, 1, apart));
            both.Add(new Probe(both, BuffOverlayRule.Add, 2, apart));
            Assert.Equal("start 1,start 2", string.Join(",", apart));
        }

        /// <summary>A buff that removes itself while the buffs update stops after every buff has updated; the
        /// room's end removes a buff by its tag.</summary>
        [Fact]
        public void RemovalDuringTheUpdateWaitsForTheEndOfThePassAndTheRoomsEndRemovesByTag()
        {
            var log = new List<string>();
            var ctrler = new BuffCtrler(null);
            ctrler.Add(new Probe(ctrler, BuffOverlayRule.Add, 1, log) { removeOnUpdate = true });
            ctrler.Add(new Probe(ctrler, BuffOverlayRule.Add, 2, log));
            log.Clear();
            ctrler.OnUpdate();
            Assert.Equal("update 1,update 2,stop 1", string.Join(",", log));
            log.Clear();
            ctrler.Remove(2);
            ctrler.OnUpdate();
            Assert.Equal("stop 2", string.Join(",", log));
        }
    }
}
