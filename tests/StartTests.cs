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

        // The game's Lua entry signs in at the server stand-in's port on this machine, after the update server's check.
        public StartTests() : base(7788) { }

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(m_persistent)) Directory.Delete(m_persistent, true);
        }

        /// <summary>Runs the Player for that many frames, as the README runs it, and gives back what it printed.</summary>
        private string Run(int frames)
        {
            var dir = AppContext.BaseDirectory;
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Player.dll") + "\" " + frames)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = dir,
            };
            info.Environment["GAME_PERSISTENT"] = m_persistent;
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                return output + err.Result;
            }
        }

        /// <summary>Each step in order.</summary>
        private static void InOrder(string output, params string[] steps)
        {
            int at = 0;
            foreach (var step in steps)
            {
                int i = output.IndexOf(step, at, StringComparison.Ordinal);
                Assert.True(i >= 0, step + " missing after " + at + ":\n" + output);
                at = i;
            }
        }

        [Fact]
        public void ThePlayerUpdatesSignsInAndPlaysABattleAndStartsAgainFromTheUpdate()
        {
            m_server.StartUpdate(7789, 7790);
            string output = Run(300);

            // Each step of the start, in order: the loading queue, Lua, the update, the sign-in, the battle.
            InOrder(output, "CfgBundleLoader.LoadFinished", "ResourceManager: ", "Version: appVer: 1.0.0.0, resVer: 1.0.0.0",
                "init server conf", "update server ip: 127.0.0.1 port: 7789", "res_version = \"1.0.0.0\"", "download finish",
                "extractPath", "network state:ConnectStart, param:127.0.0.1:7788", "ConnectSuccess",
                "Game: signed in", "BFMatchPlayersResponse", "room network state:ConnectSuccess", "LoginRoomResponse", "Game: room entered");
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("LogError", output);
            Assert.Contains("\"aResIdentifer\": \"1.0.1.0\"", File.ReadAllText(Path.Combine(m_persistent, "version.txt")));
            lock (ServerLog)
            {
                Assert.Contains("http /1.zip", ServerLog);
                Assert.Contains("recv fishcome_login_zone", ServerLog);
                Assert.Contains("recv fishcome_frame_update", ServerLog);
                ServerLog.Clear();
            }

            // The next start reads the config tables of the installed package, and downloads nothing.
            output = Run(300);
            InOrder(output, "finish load," + Path.Combine(m_persistent, "res/assets/resources/res/config/essentialconfig.bundle"),
                "Version: appVer: 1.0.0.0, resVer: 1.0.1.0", "dont need update.", "Game: signed in", "Game: room entered");
            Assert.DoesNotContain("Exception", output);
            lock (ServerLog) Assert.DoesNotContain("http /1.zip", ServerLog);
        }
    }
}
