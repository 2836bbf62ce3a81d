/*
 * Loads the shipped configuration through Scene.LoadConfig and checks what the game reads back
 * from it. This covers table values in BFCfgMgr, texts from I18NS, prefab and font copies from
 * ResourceManager, audio ids and the preloader's step queue. It also covers unknown ids, bundles
 * and tables, which are answered by a log line rather than an exception. Log holds the lines
 * written during the test, so failures that are only reported can still be asserted.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests : EngineTest
    {
        [Fact]
        public void BFCfgMgrReadsTheShippedTablesThroughXMLUtil()
        {
            Scene.LoadConfig();
            // Init runs after LoadConfig, so the manager reads the tables that were just loaded.
            BFCfgMgr.instance.Init();

            var cfg = BFCfgMgr.instance;
            Assert.Equal(1.2f, cfg.fishLevelCfg.GetCfg(1, 2).radius);
            Assert.Equal(new Vector2(100f, 60f), cfg.mapCfg.GetMapCfg(1).size);
            Assert.Equal(720f, cfg.mapCfg.GetMapCfg(1).gameTime);
            // overlay_rule 1 reads as Add: the enum of GameEnums.cs is the one built.
            Assert.Equal(BuffOverlayRule.Add, cfg.buffCfg.GetCfg(1).rule);
            Assert.Equal(100, BFParamCfg.HpPerSegment);
        }

        [Fact]
        public void TextsComeFromTheTextTableAndAMissingOneIsEmpty()
        {
            Scene.LoadConfig();
            // A known id returns its row's text, while an unknown one returns an empty string and
            // writes a "no text" line instead of throwing.
            Assert.Equal("Entering the room...", I18NS.GetStr(20001u));
            Assert.Equal("12.34W", ConvertManager.TranslateNum(123456, false));
            Assert.Equal("Attack", I18NS.instance.GetSeparateResString(20057, 2, ';', ':'));
            Assert.Equal(string.Empty, I18NS.GetStr(99999u));
            Assert.Contains(Log, l => l.Contains("no text 99999"));
        }

        [Fact]
        public void APrefabComesBackAsACopyWithItsSlotEntriesInTheCopy()
        {
            Scene.LoadConfig();
            // Two calls with the same path must give two distinct objects, and the slot lookups on
            // the first copy must resolve to children of that copy.
            var a = ResourceManager.instance.Instantiate<GameObject>("UIPrefab/PreloadingPanel.prefab");
            var b = ResourceManager.instance.Instantiate<GameObject>("UIPrefab/PreloadingPanel.prefab");
            Assert.NotSame(a, b);
            var slider = a.GetComponent<PrefabSlot>().GetObj("progressSlider") as UISlider;
            Assert.NotNull(slider);
            Assert.True(slider.transform.IsChildOf(a.transform));
            Assert.True(slider.foregroundWidget.transform.IsChildOf(slider.transform));
            Assert.Equal(100, a.GetComponent<UIPanel>().depth);

            // A resource id goes through the resource table; the font row is cached, so it is loaded once.
            var font = ResourceManager.instance.Instantiate<UIFont>(GameResDef.FONT_ZHUN_YUAN);
            Assert.Equal(32, font.defaultSize);
            Assert.Equal(50003, AudioManagerId("bgm_battle.ogg"));
        }

        /// <summary>
        /// Calls Initialize before looking up the id; the test then expects the file name to map to
        /// 50003.
        /// </summary>
        private static int AudioManagerId(string name)
        {
            AudioManager.instance.Initialize();
            return AudioManager.instance.GetResourceID(name);
        }

        [Fact]
        public void ThePreloaderRunsItsStepsInOrderThenGoesAway()
        {
            Scene.Build();
            Scene.LoadConfig();
            var order = new System.Collections.Generic.List<string>();
            var loader = GamePreloader.CreatePreloaderPanel(true, false);
            System.Action later = null;
            loader.EnqueueActionUnit(() => order.Add("sync"), 0.01f);
            // This step receives a completion callback, and the queue must wait for it: ten frames
            // later "last" has still not run. Only after the stored callback is called does "last"
            // run and the loader get destroyed, which Unity's bool conversion reports as false.
            loader.EnqueueActionUnit(done => { order.Add("async"); later = done; }, 0.01f);
            loader.EnqueueActionUnit(() => order.Add("last"), 0.01f);
            loader.CoStartActions();
            var label = loader.GetComponentInChildren<UILabel>();
            EngineLoop.Run(10);
            Assert.Equal(new[] { "sync", "async" }, order);
            later();
            EngineLoop.Run(10);
            Assert.Equal(new[] { "sync", "async", "last" }, order);
            Assert.False(loader);
        }

        [Fact]
        public void UnknownIdsAndMissingBundlesAreReportedNotThrown()
        {
            Scene.LoadConfig();
            // Each failure path returns null or an empty reader and leaves a log line; none of
            // them throws.
            Assert.Null(ResourceManager.instance.Instantiate<GameObject>(123456));
            Assert.Contains(Log, l => l.Contains("unknown resource id 123456"));
            Assert.Null(ResourceManager.instance.GetResourceItem(123456));

            var loader = new AssetBundleLoader("config/none.bundle", AssetBundleLoader.GetInternalUrl("config/none.bundle"));
            loader.Load();
            Assert.Null(loader.mainAsset);
            Assert.Contains(Log, l => l.Contains("main ab == null"));

            var rd = XMLUtil.GetUnessentialXmlCfgByReader("noSuchTable");
            // Passes when the reader yields nothing, or only elements that filterElement skips.
            Assert.False(rd.Read() && !XMLUtil.filterElement(rd));
            Assert.Contains(Log, l => l.Contains("no config noSuchTable"));
        }
    }
}
