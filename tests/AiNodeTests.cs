using BattleFishAI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AiNodeTests : EngineTest
    {
        /// <summary>The AI tree's containers: a sequence runs its children one after another, a parallel runs
        /// them together and finishes with the last of them; an empty parallel finishes at once.</summary>
        [Fact]
        public void ASequenceRunsItsChildrenInTurnAndAParallelEndsWithItsLastChild()
        {
            var first = new BFNodeWaitTime(0.1f);
            var second = new BFNodeWaitTime(0.1f);
            var sequence = new Sequence();
            sequence.Add(first);
            sequence.Add(second);
            var apart = new BFNodeWaitTime(0.15f);
            var root = new Parallel();
            root.Add(sequence);
            root.Add(apart);
            root.OnStart();
            Assert.Equal(NodeRunState.Running, first.runState);
            Assert.NotEqual(NodeRunState.Running, second.runState);
            for (int i = 0; i < 3; i++) { EngineLoop.Frame(0.04f); root.OnUpdate(); }
            // 0.12 s: the first wait is over and the second has begun.
            Assert.Equal(NodeRunState.Finish, first.runState);
            Assert.Equal(NodeRunState.Running, second.runState);
            for (int i = 0; i < 2; i++) { EngineLoop.Frame(0.04f); root.OnUpdate(); }
            // 0.2 s: the lone wait is over, the sequence is not, so the parallel runs on.
            Assert.Equal(NodeRunState.Finish, apart.runState);
            Assert.Equal(NodeRunState.Running, root.runState);
            for (int i = 0; i < 3; i++) { EngineLoop.Frame(0.04f); root.OnUpdate(); }
            Assert.Equal(NodeRunState.Finish, sequence.runState);
            Assert.Equal(NodeRunState.Finish, root.runState);

            var empty = new Parallel();
            empty.OnStart();
            Assert.Equal(NodeRunState.Finish, empty.runState);
        }
    }
}
