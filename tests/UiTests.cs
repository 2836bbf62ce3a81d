/*
 * Runs UI pieces inside the engine loop and checks what a player would see on screen. The GM panel
 * and head icon tests start a server from the aliased server assembly and stop it in finally, so a
 * failing assert does not leave it listening. Other tests build their own objects: a clipped
 * scroll view with a wrap grid, a standard dialog under the game panel, and a float tween on a
 * bare object. Small helpers search the scene by object name or label text, and Sorted lets sets
 * of indices be compared without depending on dictionary order.
 */
extern alias server;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UiTests : EngineTest
    {
        /// <summary>
        /// Searches inactive children too; returns the first transform with that name that also
        /// carries a T, or null.
        /// </summary>
        private static T Find<T>(GameObject root, string name) where T : Component
        {
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
                if (t.name == name && t.GetComponent<T>() != null) return t.GetComponent<T>();
            return null;
        }

        [Fact]
        public void TheGmPanelOpensSendsItsCommandShowsTheAnswerAndCloses()
        {
            // The empty log delegate keeps server output out of the test; port 0 is passed and the
            // port in use is read back from srv.port.
            var srv = new server::GameServer.Server { log = s => { } };
            srv.Start(0);
            try
            {
                Scene.Build();
                Scene.LoadConfig();
                GlobalFont.Init();
                ClientNet.Initialize();
                ClientNet.instance.Connect("127.0.0.1", srv.port, false);
                // RunUntil pumps frames until the condition holds, because the connection
                // completes asynchronously.
                Assert.True(RunUntil(() => ClientNet.instance.isConnect));

                var panel = PanelMgr.instance.ShowPanel<GMPanel>(GamePanelDef.GM);
                EngineLoop.Run(2);
                Assert.Same(panel, PanelMgr.instance.getPanel(GamePanelDef.GM));
                Assert.True(panel.IsOnShow());
                var input = panel.GetComponentInChildren<UIInput>();
                // The input starts with help as its default command, which is replaced before
                // sending.
                Assert.Equal("help", input.value);
                input.value = "addexp 5";

                // Clicking send sends the input's text; the answer is then looked up as a label
                // anywhere in the scene.
                UICamera.Click(Find<UIButtonEx>(panel.gameObject, "send").gameObject);
                Assert.True(RunUntil(() => FindLabel("gm addexp 5 done") != null));

                // Hiding takes effect over the next frames; afterwards no active UIInput remains
                // under the panel.
                PanelMgr.instance.hidePanel(GamePanelDef.GM);
                EngineLoop.Run(2);
                Assert.False(panel.IsOnShow());
                Assert.Null(panel.GetComponentInChildren<UIInput>());
            }
            finally
            {
                srv.Stop();
            }
        }

        [Fact]
        public void AHeadIconShowsFromAnHttpAddressAndOneWithNothingThereKeepsTheDefault()
        {
            var srv = new server::GameServer.Server { log = s => { } };
            // A fresh temporary folder per run holds the file the update server serves.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "heads-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            // Only head.png is written; none.png is requested to get a missing file.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "head.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            srv.updateFolder = folder;
            // The second port is the HTTP one that the head addresses below use.
            srv.StartUpdate(7789, 7790);
            try
            {
                Scene.Build();
                Scene.LoadConfig();
                // The tag in the query string makes each run's addresses differ.
                string tag = System.Guid.NewGuid().ToString("N");
                foreach (var name in new[] { "head.png", "none.png" })
                {
                    var head = CommonUi.CreatePlayerHead(GlobalObjs.s_gamePanel, "http://127.0.0.1:7790/" + name + "?" + tag);
                    int ended = 0;
                    head.GetComponent<PlayerHeadCreater>().onLoadHeadCompleted = () => ended++;
                    // Waits for the first completion, then plays 0.2 s more so the count proves
                    // the callback fires exactly once, on success and failure alike.
                    Assert.True(RunUntil(() => ended > 0));
                    RunUntil(() => false, 0.2f);
                    Assert.Equal(1, ended);
                    var slot = head.GetComponentInChildren<PrefabSlot>();
                    bool shown = name == "head.png";
                    // A loaded icon fills iconTex and hides the default; a missing one leaves the
                    // texture empty and the default icon active.
                    Assert.Equal(shown, slot.GetObj<UITexture>("iconTex").mainTexture != null);
                    Assert.Equal(!shown, ((GameObject)slot.GetObj("defaultIconObj")).activeSelf);
                }
                // The failed load is logged together with its address.
                Assert.Contains(Log, l => l.Contains("load headIcon error") && l.Contains("none.png"));
            }
            finally
            {
                srv.Stop();
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AWrapGridRebindsItsItemsToTheRowsAScrollBringsIn()
        {
            var view = new GameObject("view");
            var panel = view.AddComponent<UIPanel>();
            // A soft clip 100 wide and 300 high, centred at the origin, has room for three rows of
            // 100.
            panel.clipping = UIDrawCall.Clipping.SoftClip;
            panel.baseClipRegion = new Vector4(0f, 0f, 100f, 300f);
            var scroll = view.AddComponent<UIScrollView>();
            scroll.movement = UIScrollView.Movement.Vertical;
            var gridGo = new GameObject("grid");
            gridGo.transform.SetParent(view.transform, false);
            // The grid's five children are the reusable items; maxIndex 19 lets data indices go
            // well past them.
            for (int i = 0; i < 5; i++) new GameObject("item" + i).transform.SetParent(gridGo.transform, false);
            var grid = gridGo.AddComponent<UIWrapGrid>();
            grid.itemHeight = 100;
            grid.rowCount = 3;
            grid.maxIndex = 19;
            var shown = new Dictionary<GameObject, int>();
            // Records which data index each item object holds; a rebind overwrites that object's
            // entry.
            grid.onInitializeItem = (go, wrap, real) => shown[go] = real;

            EngineLoop.Frame(1f / 30f);
            // After the first frame the five items carry indices 0 to 4.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Sorted(shown.Values));

            // A drag of three rows: the clip region's centre stays where it is and the content moves up.
            scroll.Drag(new Vector3(0f, 300f, 0f));
            EngineLoop.Frame(1f / 30f);
            GameObject centre = null;
            // The view sits at the origin, so the item with the smallest absolute y is the one
            // nearest the clip centre.
            foreach (var go in shown.Keys)
                if (centre == null || Mathf.Abs(go.transform.position.y) < Mathf.Abs(centre.transform.position.y)) centre = go;
            // Three rows of 100 have scrolled past, so index 3 is centred, and index 0 has left
            // while 5 has come in.
            Assert.Equal(3, shown[centre]);
            Assert.Contains(5, shown.Values);
            Assert.DoesNotContain(0, shown.Values);
        }

        [Fact]
        public void AStandardDialogCallsTheCallbackOfTheButtonPressedAndGoesAway()
        {
            Scene.Build();
            Scene.LoadConfig();
            var pressed = new List<string>();
            // The 2 and the two label and callback pairs set up the buttons; the Yes pair lands on
            // the yellow button, as the label assert shows, and the trailing nulls fill unused
            // slots.
            var dlg = CommonUi.CreateNewStandardDlg(GlobalObjs.s_gamePanel, Vector3.zero, "Title", "Sure?", false, false, 2,
                "No", go => pressed.Add("blue"), "Yes", go => pressed.Add("yellow"), null, null);
            var maker = dlg.GetComponent<StandarDlgMaker>();
            // The content label shows the text behind a fixed bracketed prefix.
            Assert.Equal("[165986]Sure?", maker.contentLbl.text);
            Assert.Equal("Yes", maker.yellowBtnLbl.text);
            Assert.True(dlg.transform.IsChildOf(GlobalObjs.s_gamePanel.transform));

            UICamera.Click(maker.yellowBtn);
            // One frame lets the dialog destroy itself; a destroyed Unity object converts to
            // false.
            EngineLoop.Frame(1f / 30f);
            Assert.Equal(new[] { "yellow" }, pressed);
            Assert.False(dlg);
        }

        [Fact]
        public void AValueTweenRunsItsChangeHandlerUpToTheEndValue()
        {
            var go = new GameObject("score");
            var values = new List<float>();
            // The asserts read 20 as the start value and 100 as the end, reached over 0.5 s.
            var tween = TweenFloatValue.Begin(go, 0.5f, 100f, 20f);
            // UITweener.current is the tween whose handler is running, so the value read is this
            // tween's.
            tween.SetOnChange(() => values.Add(((TweenFloatValue)UITweener.current).value));
            bool finished = false;
            tween.AddOnFinished(() => finished = true);
            // Ten frames of 0.1 s are twice the duration, so the tween ends and reports finished.
            EngineLoop.Run(10, 0.1f);
            Assert.True(finished);
            Assert.Equal(100f, values[values.Count - 1]);
            // At 0.1 s a frame, a 0.5 s tween gets at least five updates, and the values must
            // never fall.
            Assert.True(values.Count >= 5);
            for (int i = 1; i < values.Count; i++) Assert.True(values[i] >= values[i - 1]);
            // After 0.1 s a linear tween would be at 20 + 0.2 × 80 = 36, inside the accepted
            // range.
            Assert.InRange(values[0], 20f, 40f);
        }

        private static List<int> Sorted(IEnumerable<int> v)
        {
            // Copies before sorting, leaving the source sequence untouched.
            var l = new List<int>(v);
            l.Sort();
            return l;
        }

        private static UILabel FindLabel(string text)
        {
            // FindObjectsOfType sees only active labels; the first whose text matches exactly is
            // returned.
            foreach (var l in Object.FindObjectsOfType<UILabel>()) if (l.text == text) return l;
            return null;
        }
    }
}
