/*
 * Runs the hot update end to end against a local update server started per test with
 * m_server.StartUpdate, and checks the version, files and logs it leaves behind. The constructor
 * gives each test a new device and waits until VersionMgr has read its version; Dispose stops the
 * updater and downloader before the base and resets the device again. The update tests cover a
 * newer version, an up-to-date one, and failures from connection, extraction and md5, while others
 * download a module through its panel and refuse an unsigned certificate.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hot update against the update server stand-in (the ports of serverconfig.xml and Data/Update).</summary>
    public class UpdateTests : ServerTest
    {
        /// <summary>
        /// The constructor blocks until the Initialize callback fires, so every test starts with
        /// version data loaded.
        /// </summary>
        public UpdateTests() : base(0)
        {
            Scene.NewDevice();
            bool read = false;
            VersionMgr.Initialize(() => read = true);
            Assert.True(RunUntil(() => read));
        }

        /// <summary>
        /// Disposed in this order: the updater and downloader first, then the base, then a new
        /// device as the constructor also makes.
        /// </summary>
        public override void Dispose()
        {
            Updater.Dispose();
            Downloader.Dispose();
            base.Dispose();
            Scene.NewDevice();
        }

        [Fact]
        public void ANewerVersionIsDownloadedExtractedAndSaved()
        {
            m_server.StartUpdate(7789, 7790);
            object done = null;
            Updater.Create().Startup(r => done = r);
            // Up to 10 s for check, download and extract together; on failure the message is the
            // whole collected log.
            Assert.True(RunUntil(() => done != null, 10f), string.Join("\n", Log));

            Assert.Equal("1.0.1.0", VersionMgr.data.resIdentifer);
            Assert.Contains("1.0.1.0", File.ReadAllText(Path.Combine(Application.persistentDataPath, "version.txt")));
            // The server log line shows 1.zip was fetched over HTTP, not only announced.
            Assert.Contains("http /1.zip", ServerLog);

            // Read back as the next start reads it: the installed version is newer, so its bundle is the one to load.
            VersionMgr.Initialize(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "version.txt")));
            Assert.True(VersionMgr.isInExternal);
            Assert.Equal("1.0.1.0", VersionMgr.data.resIdentifer);
            var bundle = AssetBundle.LoadFromFile(AssetBundleLoader.GetExternalUrl("assets/resources/res/config/essentialconfig.bundle"));
            Assert.NotNull(bundle.LoadAsset<TextAsset>("textConfig"));
        }

        [Fact]
        public void TheModulePanelDownloadsItsModuleAndShowsTheProgress()
        {
            m_server.StartUpdate(7789, 7790);
            Scene.Build();
            Scene.LoadConfig();
            ModuleDownloadCfg.instance.Init();
            // The module bundle lands under streamingAssets, so finally deletes it and later tests
            // again see the module as not downloaded.
            string saved = Path.Combine(Application.streamingAssetsPath, "towerdefense.bundle");
            try
            {
                Assert.False(ModuleDownloadMgr.instance.CheckIfModuleHasDownload((int)DownloadMoudle.TowerDefense));
                ModuleDownloadMgr.instance.ShowDownloadPanel(GlobalObjs.s_gamePanel);
                var slot = GlobalObjs.s_gamePanel.GetComponentInChildren<PrefabSlot>();
                var slider = slot.GetObj<UISlider>("game0Slider");
                UICamera.Click(slot.GetObj<UIButtonEx>("game0Btn").gameObject);
                // The slider hiding marks the end of the download, with up to 5 s allowed.
                Assert.True(RunUntil(() => !slider.gameObject.activeSelf, 5f));

                Assert.Contains("http /towerdefense.bundle", ServerLog);
                Assert.True(ModuleDownloadMgr.instance.CheckIfModuleHasDownload((int)DownloadMoudle.TowerDefense));
                // The progress label must read a whole percentage, such as 100%.
                Assert.Matches(@"^\d+%$", slot.GetObj<UILabel>("game0ProgressLbl").text);
            }
            finally
            {
                if (File.Exists(saved)) File.Delete(saved);
            }
        }

        [Fact]
        public void AnUpToDateVersionDownloadsNothing()
        {
            m_server.StartUpdate(7789, 7790);
            // Setting the local identifier to the server's newest version leaves the check nothing
            // to download.
            VersionMgr.data.resIdentifer = "1.0.1.0";
            object done = null;
            Updater.Create().Startup(r => done = r);
            // The caller is told to go on.
            Assert.True(RunUntil(() => done != null));
            Assert.Contains("dont need update.", Log);
            // Runs 0.3 s more on a condition that never holds, so a late download would have time
            // to reach the server log.
            RunUntil(() => false, 0.3f);
            Assert.DoesNotContain("http /1.zip", ServerLog);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "1.zip")));
        }

        [Fact]
        public void AServerCertificateNoTrustedRootSignsIsRefused()
        {
            // A self-signed certificate valid from a day ago to a day ahead: its chain cannot
            // build, and the callback must return false for it with RemoteCertificateChainErrors.
            using var key = System.Security.Cryptography.RSA.Create(2048);
            var request = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=127.0.0.1", key,
                System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
            using var cert = request.CreateSelfSigned(System.DateTimeOffset.Now.AddDays(-1), System.DateTimeOffset.Now.AddDays(1));
            using var chain = new System.Security.Cryptography.X509Certificates.X509Chain();
            Assert.False(chain.Build(cert));
            Assert.False(new CWWW(null).MyRemoteCertificateValidationCallback(null, cert, chain,
                System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
        }

        [Fact]
        public void ABadPackageAWrongMd5AndAnUnreachableUpdateServerLeaveTheVersion()
        {
            // No update server listening: the check fails to connect, and the caller is told to go on.
            object done = null;
            // StartUpdate has not been called yet, so nothing listens for the check.
            Updater.Create().Startup(r => done = r);
            Assert.True(RunUntil(() => done != null));
            Assert.Contains(Log, l => l.Contains("UpdateChecker NetState.ConnectFail"));
            Updater.Dispose();

            // A package whose bytes are no zip: downloaded, but not extracted, and the version stays; the
            // caller is told to go on.
            string folder = Path.Combine(Path.GetTempPath(), "update-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                byte[] bad = System.Text.Encoding.ASCII.GetBytes("not a zip");
                File.WriteAllBytes(Path.Combine(folder, "1.zip"), bad);
                // The md5 is the lowercase hex of the bad bytes, so the download passes its check
                // and the failure comes only from extraction.
                string md5 = System.BitConverter.ToString(System.Security.Cryptography.MD5.HashData(bad)).Replace("-", "").ToLowerInvariant();
                // update.json points the one package at port 7790 with its true size, for version
                // 1.0.1.0.
                File.WriteAllText(Path.Combine(folder, "update.json"), "{\"update_type\":1,\"package_type\":1,\"newest_version\":\"1.0.1.0\"," +
                    "\"package_infos\":[{\"url\":\"http://127.0.0.1:7790/1.zip\",\"md5\":\"" + md5 + "\",\"size\":" + bad.Length + "}]}");
                m_server.updateFolder = folder;
                m_server.StartUpdate(7789, 7790);
                done = null;
                Updater.Create().Startup(r => done = r);
                Assert.True(RunUntil(() => done != null, 10f));
                Assert.Contains(Log, l => l.Contains("extract failed."));
                Assert.Equal("1.0.0.0", VersionMgr.data.resIdentifer);
                Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "version.txt")));
                Updater.Dispose();

                // A package that never matches its md5: tried three times, then the download ends.
                File.WriteAllText(Path.Combine(folder, "update.json"), File.ReadAllText(Path.Combine(folder, "update.json")).Replace(md5, new string('0', 32)));
                Updater.Create().Startup(r => { });
                Assert.True(RunUntil(() => Log.Contains("download thread stop"), 10f));
                // Another 0.5 s gives any extra retry time to show, and Log is locked because the
                // download thread writes to it.
                RunUntil(() => false, 0.5f);
                lock (Log) Assert.Equal(3, Log.FindAll(l => l.StartsWith("server md5: ")).Count);
            }
            finally
            {
                // The temp folder is removed whether the asserts pass or fail.
                Directory.Delete(folder, true);
            }
        }
    }
}
