/*
 * Runs BFColliderMgr one frame at a time and records the callbacks given to the food collider, so
 * the test can check their order as the king moves into and out of reach. The manager is a shared
 * instance, so the test clears it in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ColliderTests : EngineTest
    {
        /// <summary>BFColliderMgr on its physics step: circles touching exactly meet, a meeting is entered
        /// once and then stays, and moving apart exits it.</summary>
        [Fact]
        public void CollidersEnterOnceStayWhileTouchingAndExitWhenApart()
        {
            BFColliderMgr.Init();
            var food = new GameObject("food").transform;
            var king = new GameObject("king").transform;
            // Both radii are 1, so contact begins at a distance of 2 from the food at the origin:
            // (3,0) is apart, (0,2) touches exactly, and (2.1,0) is just out of reach.
            king.position = BFCommon.PlanePosToWorldPos(new Vector2(3, 0));
            var calls = new List<string>();
            BFColliderMgr.instance.AddCol(BFColLayerType.Food_King, true, 1, food, (BFFloat)1.0, false,
                c => calls.Add("stay " + c[0].tag), c => calls.Add("enter " + c[0].tag), c => calls.Add("exit " + c[0].tag));
            BFColliderMgr.instance.AddCol(BFColLayerType.Food_King, false, 2, king, (BFFloat)1.0, false);
            try
            {
                EngineLoop.Frame(0.02f);
                Assert.Empty(calls);
                king.position = BFCommon.PlanePosToWorldPos(new Vector2(0, 2));
                // The first frame after the touch enters and the second stays; after moving apart,
                // the first frame exits and the second adds nothing.
                EngineLoop.Frame(0.02f);
                EngineLoop.Frame(0.02f);
                king.position = BFCommon.PlanePosToWorldPos(new Vector2(2.1f, 0));
                EngineLoop.Frame(0.02f);
                EngineLoop.Frame(0.02f);
                Assert.Equal(new[] { "enter 2", "stay 2", "exit 2" }, calls);
            }
            finally { BFColliderMgr.instance.Clear(); }
        }
    }
}
