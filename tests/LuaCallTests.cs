using System;
using UnityEngine;
using Xunit;
using static Game.Tests.Sp;

namespace Game.Tests.Started
{
    /// <summary>The Lua functions that the C# code calls, each reached the way a player reaches it.</summary>
    [Collection("StartedGame")]
    public class LuaCallTests : StartedGameTest
    {
        public LuaCallTests(StartedGame game) : base(game) { }

        private static StandarDlgMaker Dialog()
        {
            var dialogs = UnityEngine.Object.FindObjectsOfType<StandarDlgMaker>();
            return dialogs.Length == 0 ? null : dialogs[dialogs.Length - 1];
        }

        private static string Text(StandarDlgMaker dlg, string path) { return dlg.transform.Find(path).GetComponent<UILabel>().text; }

        private static void Press(StandarDlgMaker dlg, string button)
        {
            UICamera.Click(dlg.transform.Find(button).gameObject);
            EngineTest.RunUntil(() => true);
        }

        [Fact]
        public void TheBackKeyAsksToQuitAndOkQuits()
        {
            Input.SetKey(KeyCode.Escape, true);
            Assert.True(EngineTest.RunUntil(() => Dialog() != null));
            Input.SetKey(KeyCode.Escape, false);
            var dlg = Dialog();
            Assert.Equal("OK", Text(dlg, "yellowBtn/lbl"));
            Press(dlg, "yellowBtn");
            Assert.True(EngineLoop.quitRequested);
            Assert.Null(Dialog());
        }

        [Fact]
        public void AKickShowsTheServersMessageAndSignsInAgain()
        {
            // After the sign-in that follows, the start asks to go back into the room.
            int asked = m_game.Count("EnterRoomRequest");
            ProtocolProcessor.Dispatch(Pushed("kick_user", T("reason", 1, "msg", "Signed in on another device")));
            var dlg = Dialog();
            Assert.EndsWith("Signed in on another device", Text(dlg, "content"));
            Assert.False(dlg.transform.Find("blueBtn").gameObject.activeSelf);
            Assert.True(EngineTest.RunUntil(() => m_game.Count("EnterRoomRequest") > asked, 10f));
            Press(dlg, "yellowBtn");
            Assert.Null(Dialog());
            Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f));
        }

        [Fact]
        public void AfterADropTheNoticeTakesThePlayerBackIntoTheRoomOrWithNoneToANewBattle()
        {
            int zone = BFLogicMgr.instance.zoneId;
            // The room stands while another player is in it.
            using (new OtherPlayer(m_game, "player-5"))
            {
                DropRoom();
                Press(Dialog(), "yellowBtn");
                Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f), string.Join("\n", m_game.Log));
                Assert.True(BFDataMgr.instance.isReconnect);
                Assert.Equal(zone, BFLogicMgr.instance.zoneId);
            }

            // Alone in it, the player's drop ends the room: the same button ends in a new battle.
            EngineTest.RunUntil(() => false, 0.5f);
            DropRoom();
            Press(Dialog(), "yellowBtn");
            Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f), string.Join("\n", m_game.Log));
            Assert.False(BFDataMgr.instance.isReconnect);
            Assert.NotEqual(zone, BFLogicMgr.instance.zoneId);
        }

        /// <summary>The room connection drops under the client, and the notice of it comes up.</summary>
        private static void DropRoom()
        {
            var room = (RemoteConnection)typeof(ClientNet).GetField("m_room", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ClientNet.instance);
            room.Disconnect();
            Assert.EndsWith(I18NS.GetStr(20064), Text(Dialog(), "content"));
        }

        [Fact]
        public void HoldingASkillButtonShowsItsDescription()
        {
            var btn = GlobalObjs.s_curMainPanel.transform.Find("skill/skill_1/btn").gameObject;
            Func<PrefabSlot[]> tips = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<PrefabSlot>(), s => s.name == "FlyTips(Clone)");
            int before = tips().Length;

            // Lifted before the delay: no tip.
            btn.SendMessage("OnPress", true);
            EngineTest.RunUntil(() => true);
            btn.SendMessage("OnPress", false);
            EngineTest.RunUntil(() => false, 1f);
            Assert.Equal(before, tips().Length);

            // Held: the skill's description (the shot's, in the skill table) shows.
            btn.SendMessage("OnPress", true);
            Assert.True(EngineTest.RunUntil(() => tips().Length > before));
            btn.SendMessage("OnPress", false);
            Assert.Equal("Fires a bullet straight ahead.", tips()[before].GetObj<UILabel>("txtLbl").text);
        }

        [Fact]
        public void LeavingShowsTheModePanelAndAHighLadderBattleAsksBeforeItIsLeft()
        {
            // A Freedom battle is left at once, and the mode panel asks for the next one.
            Assert.Equal(BFSceneType.Freedom, BFLogicMgr.instance.sceneType);
            Leave();
            Assert.True(EngineTest.RunUntil(() => !BFDataMgr.instance.inRoom && Dialog() != null, 10f));
            var modes = Dialog();
            Assert.Equal("Freedom", Text(modes, "blueBtn/lbl"));
            Press(modes, "yellowBtn");
            Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f));
            Assert.Equal(BFSceneType.HighLadder, BFLogicMgr.instance.sceneType);

            // A HighLadder battle asks first: Cancel stays, OK leaves.
            Leave();
            var ask = Dialog();
            Assert.Contains("5 minutes", Text(ask, "content"));
            Assert.Equal("Cancel", Text(ask, "blueBtn/lbl"));
            Press(ask, "blueBtn");
            Assert.True(BFDataMgr.instance.inRoom);
            Leave();
            Press(Dialog(), "yellowBtn");
            Assert.True(EngineTest.RunUntil(() => !BFDataMgr.instance.inRoom && Dialog() != null, 10f));

            // Back to a Freedom battle for the other tests.
            Press(Dialog(), "blueBtn");
            Assert.True(EngineTest.RunUntil(StartedGame.InBattle, 20f));
        }

        /// <summary>The back button (top left) opens the pause panel, and its exit button leaves.</summary>
        private static void Leave()
        {
            Assert.True(UICamera.Click(new Vector3(50, 670)));
            EngineTest.RunUntil(() => false, 0.2f);
            Assert.True(UICamera.Click(new Vector3(640, 160)));
            EngineTest.RunUntil(() => true);
        }
    }
}
