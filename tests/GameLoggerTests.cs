/*
 * Checks GameLogger's output as captured in Log and LogTypes: the colour tags and prefixes it
 * adds, the per-type switches that drop messages, Assert's return value, and how null and empty
 * messages are treated. The switches are shared static state, so every test that turns one off
 * turns it back on in a finally block.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameLoggerTests : EngineTest
    {
        [Fact]
        public void ColoursTagTheMessageAndErrorsBecomeTaggedLogsOffTheWindowsEditor()
        {
            GameLogger.LogColor("hello", "ff8800");
            GameLogger.LogRed(12);
            GameLogger.LogError("boom");
            GameLogger.LogWarning("careful");
            GameLogger.LogFormat("{0}-{1}", 1, 2);
            // Braces in a plain Log call are written as they are, not read as a format.
            GameLogger.Log("{not a format}");

            Assert.Equal(new[] { "<color=#ff8800>hello</color>", "<color=#ff0000>12</color>", "<color=#ff0000>LogError: boom</color>",
                "<color=#ffff00>LogWarning: careful</color>", "1-2", "{not a format}" }, Log);
            // Every entry, errors and warnings included, reaches the log as LogType.Log here.
            Assert.All(LogTypes, t => Assert.Equal(LogType.Log, t));
        }

        [Fact]
        public void ASwitchedOffTypeIsDroppedAndOthersStillWrite()
        {
            try
            {
                GameLogger.SetDisabled(LogType.Warning);
                GameLogger.LogWarning("hidden");
                // The format variant is dropped by the same Warning switch.
                GameLogger.LogFormatWarning("hidden {0}", 1);
                GameLogger.Log("shown");
                Assert.False(GameLogger.IsEnabled(LogType.Warning));
                Assert.Equal(new[] { "shown" }, Log);

                GameLogger.SetEnabled(LogType.Warning);
                GameLogger.LogWarning("back");
                // Log[1] follows "shown", so re-enabling the switch brings warnings back.
                Assert.Equal("<color=#ffff00>LogWarning: back</color>", Log[1]);

                // A type past the switches can be neither set nor written.
                GameLogger.SetEnabled((LogType)9);
                Assert.False(GameLogger.IsEnabled((LogType)9));
            }
            finally
            {
                GameLogger.SetEnabled(LogType.Warning);
            }
        }

        [Fact]
        public void AssertWritesThroughTheErrorSwitchAndReturnsTheValue()
        {
            try
            {
                Assert.True(GameLogger.Assert(true, "never {0}", 1));
                // A false condition returns false and writes the formatted message, with an
                // "Assert fail" prefix, through the error path.
                Assert.False(GameLogger.Assert(false, "x={0}", 3));
                Assert.Equal(new[] { "<color=#ff0000>LogError: Assert fail x=3</color>" }, Log);

                GameLogger.SetDisabled(LogType.Error);
                // With Error off, Assert still returns false but writes nothing.
                Assert.False(GameLogger.Assert(false, "quiet"));
                Assert.Single(Log);
            }
            finally
            {
                GameLogger.SetEnabled(LogType.Error);
            }
        }

        [Fact]
        public void NullIsIgnoredAndAnEmptyMessageIsReportedEvenWhenSwitchedOff()
        {
            try
            {
                GameLogger.Log(null);
                // A null message writes nothing, whatever the level.
                GameLogger.LogError(null);
                Assert.Empty(Log);

                // Past the Error switch, but not past the message's own.
                GameLogger.SetDisabled(LogType.Error);
                GameLogger.Log("");
                // An empty message is reported as "WriteLog Error" with LogType.Error.
                Assert.Equal(new[] { "WriteLog Error" }, Log);
                Assert.Equal(LogType.Error, LogTypes[0]);
                GameLogger.SetDisabled(LogType.Log);
                GameLogger.Log("");
                Assert.Single(Log);
            }
            finally
            {
                GameLogger.SetEnabled(LogType.Error);
                GameLogger.SetEnabled(LogType.Log);
            }
        }
    }
}
