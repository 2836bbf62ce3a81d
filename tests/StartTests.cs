using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>The program's start, run as its own process the way the README runs it.</summary>
    public class StartTests : ServerTest
    {
        private readonly string m_persistent = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));

        // The game's Lua entry signs in at the server stand-in's port on this machine.
        public StartTests() : base(7788) { }

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(m_persistent)) Directory.Delete(m_persistent, true);
        }

        [Fact]
        public void ThePlayerLoadsSignsInAndPlaysABattle()
        {
            var dir = AppContext.BaseDirectory;
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Player.dll") + "\" 300")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = dir,
            };
            info.Environment["GAME_PERSISTENT"] = m_persistent;
            string output;
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                output += err.Result;
                Assert.Equal(0, p.ExitCode);
            }

            // Each step of the start, in order: the loading queue, Lua, the sign-in, the battle.
            int at = 0;
            foreach (var step in new[] { "CfgBundleLoader.LoadFinished", "ResourceManager: ", "Version: appVer", "ConnectSuccess",
                "Game: signed in", "BFMatchPlayersResponse", "room network state:ConnectSuccess", "LoginRoomResponse", "Game: room entered" })
            {
                int i = output.IndexOf(step, at, StringComparison.Ordinal);
                Assert.True(i >= 0, step + " missing after " + at + ":\n" + output);
                at = i;
            }
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("LogError", output);
            lock (ServerLog)
            {
                Assert.Contains("recv fishcome_login_zone", ServerLog);
                Assert.Contains("recv fishcome_frame_update", ServerLog);
            }
        }
    }
}
