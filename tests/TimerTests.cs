/*
 * Drives GTimer and DelayCallMgr through EngineLoop with fixed frame lengths and counts how often
 * their callbacks run. Each test switches Time.timeScale to show that scaled work pauses while the
 * clock is stopped and unscaled work keeps going in real time. Both are used through static calls,
 * so the first test removes its events in a finally block before another test can see them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TimerTests : EngineTest
    {
        [Fact]
        public void GTimerTicksEachSecondAndScaledEventsStopWithTheClock()
        {
            // Init comes before AddEvent; the asserts below show true as scaled time, false as
            // unscaled, and 1 as a one-second interval.
            GTimer.Init();
            int scaled = 0, unscaled = 0;
            var a = new GEvent(o => scaled++, true, 1);
            var b = new GEvent(o => unscaled++, false, 1);
            GTimer.AddEvent(a);
            GTimer.AddEvent(b);
            try
            {
                // 91 frames of 1/30 s take the clock just past 3 s, so both events have fired
                // three times.
                EngineLoop.Run(91, 1f / 30f);
                Assert.Equal(3, scaled);
                Assert.Equal(3, unscaled);

                // With the clock stopped, 60 frames are 2 s of real time: only the unscaled event
                // adds two ticks (3 to 5).
                Time.timeScale = 0f;
                EngineLoop.Run(60, 1f / 30f);
                Assert.Equal(3, scaled);
                Assert.Equal(5, unscaled);

                // Removing b by its action stops it, so the next 2 s at normal speed add two ticks
                // to a alone.
                GTimer.RemoveEvent(b.action);
                Time.timeScale = 1f;
                EngineLoop.Run(60, 1f / 30f);
                Assert.Equal(5, scaled);
                Assert.Equal(5, unscaled);
            }
            finally
            {
                GTimer.RemoveEvent(a);
                GTimer.RemoveEvent(b);
            }
        }

        [Fact]
        public void DelayCallMgrCallsOnceAfterTheDelayAndCancelsByTag()
        {
            var calls = new List<string>();
            // A zero delay runs the action inside Call, before any frame is played.
            DelayCallMgr.Call(() => calls.Add("now"), 0f);
            Assert.Equal(new[] { "now" }, calls);

            DelayCallMgr.Call(() => calls.Add("half"), 0.5f);
            DelayCallMgr.Call("t", () => calls.Add("tagged"), 0.5f, true);
            // Cancelling by tag drops only the tagged call; the untagged half-second call is still
            // pending.
            DelayCallMgr.Cancel("t");
            EngineLoop.Run(1, 0.25f);
            Assert.Single(calls);
            // 0.25 s and then 0.75 s more: the half-second call runs once and the cancelled one
            // never runs.
            EngineLoop.Run(3, 0.25f);
            Assert.Equal(new[] { "now", "half" }, calls);
        }

        [Fact]
        public void DelayCallMgrScaledCallsWaitWhileTimeIsStopped()
        {
            var calls = new List<string>();
            Time.timeScale = 0f;
            DelayCallMgr.Call(() => calls.Add("scaled"), 0.1f, true);
            DelayCallMgr.Call(() => calls.Add("real"), 0.1f, false);
            // Five frames of 0.05 s are 0.25 s of real time, past the 0.1 s delay, but no scaled
            // time at all.
            EngineLoop.Run(5, 0.05f);
            Assert.Equal(new[] { "real" }, calls);
            Time.timeScale = 1f;
            EngineLoop.Run(5, 0.05f);
            Assert.Equal(new[] { "real", "scaled" }, calls);
        }
    }
}
