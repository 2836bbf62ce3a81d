/*
 * Checks how messages travel from ProtocolProcessor.Dispatch to EventDispatcher listeners and how
 * failures are handled. A failed match answer raises only its own event, a throwing listener does
 * not stop the rest, and an answer nobody waits for is logged and dropped. The last two tests run
 * UI tweens frame by frame through EngineLoop. Listeners registered on the shared dispatcher are
 * removed in finally blocks, so later tests see no leftovers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DispatchTests : EngineTest
    {
        [Fact]
        public void AFailedMatchReachesTheListenerOfItsEventAndNoOther()
        {
            var got = new List<object>();
            var other = new List<object>();
            MyEventHandler onEnter = objs => { got.Add(objs[0]); return null; };
            MyEventHandler onOther = objs => { other.Add(objs); return null; };
            EventDispatcher.instance.Regist("BF_ENTER_ROOM_REQ_SUC", onEnter);
            EventDispatcher.instance.Regist("BF_GAME_END", onOther);
            try
            {
                var mgr = BFDataMgr.instance;
                // The answer's error code, 3 here, arrives as the first argument of
                // BF_ENTER_ROOM_REQ_SUC.
                ProtocolProcessor.Dispatch(Sp.Answer("fishcome_match_players", new SpObject(SpObject.ArgType.Table, "error_code", 3)));
                Assert.Equal(new object[] { 3 }, got);
                Assert.Empty(other);

                EventDispatcher.instance.UnRegist("BF_ENTER_ROOM_REQ_SUC", onEnter);
                ProtocolProcessor.Dispatch(Sp.Answer("fishcome_match_players", new SpObject(SpObject.ArgType.Table, "error_code", 4)));
                Assert.Single(got);
            }
            finally
            {
                // Runs again even though the try block already unregisters it, so the listener
                // still goes away if an assertion fails first.
                EventDispatcher.instance.UnRegist("BF_ENTER_ROOM_REQ_SUC", onEnter);
                EventDispatcher.instance.UnRegist("BF_GAME_END", onOther);
            }
        }

        [Fact]
        public void AThrowingListenerIsLoggedAndTheOthersStillHearTheEvent()
        {
            int heard = 0;
            MyEventHandler bad = objs => { throw new System.InvalidOperationException("boom"); };
            MyEventHandler good = objs => { heard++; return null; };
            EventDispatcher.instance.Regist("TEST_EVENT", bad);
            EventDispatcher.instance.Regist("TEST_EVENT", good);
            // The same delegate is registered twice yet heard only once, and the exception from
            // bad is logged rather than passed up.
            EventDispatcher.instance.Regist("TEST_EVENT", good);
            try
            {
                EventDispatcher.instance.DispatchEvent("TEST_EVENT");
                Assert.Equal(1, heard);
                Assert.Contains(Log, l => l.Contains("boom"));
            }
            finally
            {
                EventDispatcher.instance.ClearEvents("TEST_EVENT");
            }
        }

        [Fact]
        public void AMessageNobodyWaitsForIsLoggedAndDropped()
        {
            ProtocolProcessor.Dispatch(Sp.Answer("fishcome_get_world_rank", new SpObject(SpObject.ArgType.Table)));
            Assert.Contains(Log, l => l.Contains("no callback for Response fishcome_get_world_rank"));
            // An unknown operation is logged by its session number.
            ProtocolProcessor.Dispatch(new SpRpcResult(SpRpcOp.Unknown, null, null, 9));
            Assert.Contains(Log, l => l.Contains("unknown message, session 9"));
        }

        [Fact]
        public void UiAppearDipsTheScaleAndEndsWhereItBegan()
        {
            var go = new GameObject("panel");
            UiAppear.Execute(go);
            float min = 1f;
            // Thirty frames of 1/30 s cover one second; the lowest y scale seen must lie between
            // 0.8 and 0.95, and by the end the scale must be back to one with no tween left.
            for (int i = 0; i < 30; i++)
            {
                EngineLoop.Frame(1f / 30f);
                min = Mathf.Min(min, go.transform.localScale.y);
            }
            Assert.InRange(min, 0.8f, 0.95f);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.False(Holoville.HOTween.HOTween.IsTweening(go.transform));
        }

        [Fact]
        public void NGUIUtilPanelAppearCallsBackOnceTheDelayedTweenEnds()
        {
            var go = new GameObject("panel");
            go.AddComponent<UIPanel>();
            bool called = false;
            NGUIUtil.PanelAppear(go, 0.5f, () => called = true);
            // Twenty frames, about 0.67 s, are not enough for the callback; thirty more, about
            // 1.67 s in all, are.
            EngineLoop.Run(20, 1f / 30f);
            Assert.False(called);
            EngineLoop.Run(30, 1f / 30f);
            Assert.True(called);
        }
    }
}
