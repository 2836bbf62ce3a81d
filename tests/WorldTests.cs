/*
 * Plays a started battle through simulated touches and injected room messages, then checks the
 * world's entities, effects, sounds and what a second connected client receives. All tests share
 * one started game through the StartedGame collection, so each works from the local king's current
 * position rather than fixed places. Room messages go in through ProtocolProcessor.Dispatch with
 * frames built by the statically imported helpers, and time moves only through StartedGame.Play,
 * which, given a condition, reports whether it came true in time. OtherPlayer opens another client
 * in the same room and is disposed to take it out.
 */
using System;
using UnityEngine;
using Xunit;
using static Game.Tests.Room;
using static Game.Tests.Sp;

namespace Game.Tests.Started
{
    /// <summary>The battle as a player plays it: steering, touches, the room's neutral units, two players, effects.</summary>
    [Collection("StartedGame")]
    public class WorldTests : StartedGameTest
    {
        /// <summary>
        /// xUnit passes in the shared started game, which the base class keeps for the tests as
        /// m_game.
        /// </summary>
        public WorldTests(StartedGame game) : base(game) { }

        /// <summary>
        /// The local player's king, read afresh on every call.
        /// </summary>
        private static BFKingFish LocalKing() { return BFLogicMgr.instance.playCtrler.localPlayer.kingFish; }

        /// <summary>The entity of the room's tag, once the world has made it.</summary>
        private static BFEntity Made(int refid)
        {
            // Gives the world up to 2 s of play to create the entity, failing the test otherwise.
            Assert.True(StartedGame.Play(2f, () => BFLogicMgr.instance.world.GetEntity(refid) != null));
            return BFLogicMgr.instance.world.GetEntity(refid);
        }

        /// <summary>
        /// Plane position to world, then through the battle camera to the screen pixels touches
        /// use.
        /// </summary>
        private static Vector2 ScreenPos(Vector2 planePos) { return BFCommon.cam.WorldToScreenPoint(BFCommon.PlanePosToWorldPos(planePos)); }

        /// <summary>A finger put down at a place, moved in steps to another, held there, and lifted.</summary>
        private static void Drag(Vector2 from, Vector2 to, float hold)
        {
            // Began, five Moved steps of a fifth of the way each, Stationary for the hold, then
            // Ended; each phase gets at least one frame so the input code sees it.
            Input.SetTouches(new Touch { fingerId = 1, position = from, phase = TouchPhase.Began });
            StartedGame.Play(1 / 30f);
            for (int i = 1; i <= 5; i++)
            {
                Input.SetTouches(new Touch { fingerId = 1, position = Vector2.Lerp(from, to, i / 5f), deltaPosition = (to - from) / 5, phase = TouchPhase.Moved });
                StartedGame.Play(1 / 30f);
            }
            Input.SetTouches(new Touch { fingerId = 1, position = to, phase = TouchPhase.Stationary });
            StartedGame.Play(hold);
            Input.SetTouches(new Touch { fingerId = 1, position = to, phase = TouchPhase.Ended });
            StartedGame.Play(1 / 30f);
            // Clearing the touches keeps the lifted finger out of later frames.
            Input.SetTouches();
        }

        [Fact]
        public void TheKingGoesWhereTheFingerPointsAndStaysThere()
        {
            var king = LocalKing();
            var start = king.planePos;
            // A 120 pixel drag upward must move the king more than one unit up in the plane.
            Drag(new Vector2(900, 300), new Vector2(900, 420), 0.5f);
            var up = king.planePos;
            Assert.True(up.y > start.y + 1, start + " to " + up);
            // Once the finger lifts, the king must stay within 0.3 units instead of drifting on.
            StartedGame.Play(1.5f);
            Assert.True((king.planePos - up).magnitude < 0.3f, up + " then " + king.planePos);

            Drag(new Vector2(900, 300), new Vector2(780, 300), 0.5f);
            var left = king.planePos;
            // A leftward drag must move it more than a unit left while its height changes by less
            // than half a unit.
            Assert.True(left.x < up.x - 1 && Mathf.Abs(left.y - up.y) < 0.5f, up + " to " + left);
            StartedGame.Play(1.5f);
            Assert.True((king.planePos - left).magnitude < 0.3f, left + " then " + king.planePos);
        }

        [Fact]
        public void ATapAboveTheKingWithNoOfferShowingReachesTheWater()
        {
            var above = ScreenPos(LocalKing().planePos) + new Vector2(0, 50);
            // No UI may lie under the point, or the tap would go to the UI instead of the water.
            Assert.False(UICamera.Raycast(above));
            Input.SetTouches(new Touch { fingerId = 1, position = above, phase = TouchPhase.Began });
            StartedGame.Play(1 / 30f);
            Input.SetTouches(new Touch { fingerId = 1, position = above, phase = TouchPhase.Ended });
            StartedGame.Play(1 / 30f);
            Input.SetTouches();
            // A tap on the water leaves an instantiated touch marker under the main panel.
            Assert.NotNull(GlobalObjs.s_curMainPanel.transform.Find("TouchPoint(Clone)"));
        }

        [Fact]
        public void AReefAVortexAndAWormholeOfTheRoomsDoWhatTheirClassesDo()
        {
            var king = LocalKing();
            var world = BFLogicMgr.instance.world;

            // A reef (radius 3) around the king: the king is in it, and, being the player's fish, is brought to the front.
            Arrives(7001, BFEntityType.Reef, 0, king.planePos, "baseid", 2);
            var reef = (BFReef)Made(7001);
            // The reef's scale equals its radius.
            Assert.Equal(3f, reef.trans.localScale.x, 3);
            // The king must be inside the reef and on layer 11 while the reef lives, and leave
            // both once it dies.
            Assert.True(StartedGame.Play(2f, () => BFLogicMgr.instance.reefCtrler.IsEntityInReef(king.tagId) && king.trans.gameObject.layer == 11));
            // A dead status for the reef's refid ends it.
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", 7001, "status", (int)BFEntityStatus.Dead))));
            Assert.True(StartedGame.Play(2f, () => !BFLogicMgr.instance.reefCtrler.IsEntityInReef(king.tagId) && king.trans.gameObject.layer != 11));

            // A vortex (radius 8) grows in and spins; when the room kills it, it shrinks away.
            var at = king.planePos + new Vector2(6, 0);
            Arrives(7002, BFEntityType.Vortex, 0, at, "baseid", 1);
            var vortex = (BFVortex)Made(7002);
            // The first child is the spinning part; its rotation is compared before and after
            // playing.
            var swirl = vortex.trans.GetChild(0);
            var turned = swirl.localRotation;
            // The scale grows to the radius of 8 within a second.
            Assert.True(StartedGame.Play(1f, () => vortex.trans.localScale.x > 7.99f));
            Assert.NotEqual(turned, swirl.localRotation);
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", 7002, "status", (int)BFEntityStatus.Dead))));
            // Within 0.3 s of its death it has started shrinking, and within 2 s more the world
            // has dropped it.
            Assert.True(StartedGame.Play(0.3f, () => vortex.trans.localScale.x < 7f));
            Assert.True(StartedGame.Play(2f, () => world.GetEntity(7002) == null));

            // A wormhole (radius 2).
            Arrives(7003, BFEntityType.Wormhole, 0, king.planePos + new Vector2(0, -6), "baseid", 3);
            Assert.Equal(2f, Made(7003).trans.localScale.x, 3);
            // m_game.Count counts logged lines holding the given text; none of these messages may
            // have logged it.
            Assert.Equal(0, m_game.Count("实体找不到"));
        }

        [Fact]
        public void TwoPlayersInOneRoomSeeEachOthersKingMove()
        {
            // A second player joins this room and steers its king up; this player steers to the right.
            using (var other = new OtherPlayer(m_game, "player-2"))
            {
                // The other player must be matched into this client's zone.
                Assert.Equal(BFLogicMgr.instance.zoneId, other.Match["zone_refid"].AsInt());
                int otherKing = other.King;

                // Each sees the other's king.
                var king = LocalKing();
                // other.Wait plays the game while pumping the other connection; each side must see
                // the other's king.
                Assert.True(other.Wait(() => BFLogicMgr.instance.world.GetEntity(otherKing) is BFKingFish));
                Assert.True(other.Wait(() => other.Frames.Exists(f => f["units"] != null && f["units"].AsArray().Exists(u => u["refid"].AsInt() == king.tagId))));

                // Each sees the other's king move as the other steers it (up, from away to this king's left).
                var seen = (BFKingFish)BFLogicMgr.instance.world.GetEntity(otherKing);
                var from = king.planePos + new Vector2(-15, 0);
                for (int k = 1; k <= 10; k++)
                {
                    // Positions travel in thousandths of a unit: each step moves the other king up
                    // by 500, half a unit, so ten steps take it 5 units.
                    var move = T("refid", otherKing, "posx", Mathf.RoundToInt(from.x * 1000), "posy", Mathf.RoundToInt(from.y * 1000) + 500 * k,
                        "vecx", 0, "vecy", 1000, "speed", 5000, "ctime", 0L);
                    other.Connection.Send("fishcome_frame_update", T("zone_refid", other.Match["zone_refid"].AsInt(), "frameno", k, "moves", A(move)));
                    // The condition always returns false, so each step plays the full 0.1 s while
                    // the other connection is pumped.
                    StartedGame.Play(0.1f, () => { other.Connection.Update(); return false; });
                }
                // More than 3 of those 5 units must show in this client's copy.
                Assert.True(other.Wait(() => seen.planePos.y > from.y + 3), from + " to " + seen.planePos);
                var mine = king.planePos;
                // Cleared so that only frames sent after the drag count.
                other.Frames.Clear();
                Drag(new Vector2(640, 300), new Vector2(760, 300), 0.5f);
                // The other side must get a FrameMove for this king more than 1000, one unit,
                // right of where it started.
                Assert.True(other.Wait(() => other.Frames.Exists(f => f["moves"] != null && f["moves"].AsArray().Exists(m =>
                    m["refid"].AsInt() == king.tagId && m["type"].AsInt() == (int)BFSyncMoveType.FrameMove && m["posx"].AsInt() > mine.x * 1000 + 1000))));
                Assert.Equal(0, m_game.Count("LogError"));
            }
        }

        [Fact]
        public void APlayerWhoLeavesOrDropsIsGoneFromTheOthersWorlds()
        {
            // Two more players join, with their kings and schools; one leaves the room, the other's connection drops.
            var world = BFLogicMgr.instance.world;
            // A player's school counts entities whose team is that player's king refid; each holds
            // three once joined.
            Func<OtherPlayer, int> school = p => world.GetEntityList().FindAll(e => e.teamId == p.King).Count;
            using (var leaving = new OtherPlayer(m_game, "player-3"))
            using (var dropping = new OtherPlayer(m_game, "player-4"))
            {
                Assert.True(dropping.Wait(() => school(leaving) == 3 && school(dropping) == 3));
                // This player leaves on purpose; the other's drop is exercised by Dispose below.
                leaving.Connection.Send("fishcome_leave_zone", T("zone_refid", BFLogicMgr.instance.zoneId));
                Assert.True(dropping.Wait(() => school(leaving) == 0));
                // The leaver's removal must leave the other school untouched.
                Assert.Equal(3, school(dropping));
                dropping.Dispose();
                // The drop gets up to 3 s to clear, and the local king must remain.
                Assert.True(StartedGame.Play(3f, () => school(dropping) == 0));
                Assert.NotNull(LocalKing());
            }
        }

        [Fact]
        public void AnEatenPowerUpSoundsAndASecondKillShowsItsTip()
        {
            var king = LocalKing();
            // A power-up placed one unit from the king.
            Arrives(7200, BFEntityType.BuffDrop, 0, king.planePos + new Vector2(1, 0));
            Made(7200);
            // Its death with the local king as killer counts as eaten, and the advanced eating
            // sound must then be playing.
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", 7200, "status", (int)BFEntityStatus.Dead, "killer_refid", king.tagId))));
            Assert.True(StartedGame.Play(1f, () => Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioSource>(),
                a => a.isPlaying && a.clip != null && a.clip.name == "eat_food_advanced")));

            // A kill notice with count 2 must show a tip whose label reads kill_2 within 5 s.
            ProtocolProcessor.Dispatch(Frame("killnotices", A(T("killer_nickname", "fin", "killer_baseid", 1, "dead_nickname", "gill", "dead_baseid", 1, "count", 2))));
            var killTips = GlobalObjs.s_curMainPanel.transform.Find("killTips");
            Assert.True(StartedGame.Play(5f, () => killTips.GetComponentInChildren<PrefabSlot>() != null
                && killTips.GetComponentInChildren<PrefabSlot>().GetObj<UILabel>("tipsLbl").text == "kill_2"));
            Assert.Equal(0, m_game.Count("LogError"));
        }

        [Fact]
        public void AParkedEffectShowsAgainAsTheShield()
        {
            var king = LocalKing();
            // The effect plays for a moment and is parked for reuse.
            var once = ParticleManager.instance.PlayParticle(35015, 0.2f);
            Assert.True(StartedGame.Play(1f, () => !once.activeSelf));
            // Starting buff 6 on the king must reuse that same parked object, active under the
            // king's transform.
            ProtocolProcessor.Dispatch(Frame("buffs", A(T("refid", king.tagId, "buff_id", 6, "status", (int)BFBuffStatus.Start, "buff_refid", 7100))));
            Assert.True(StartedGame.Play(1f, () => once.activeInHierarchy && once.transform.IsChildOf(king.trans)));
            // Still active after 0.5 s more, well past its first 0.2 s lifetime.
            StartedGame.Play(0.5f);
            Assert.True(once.activeInHierarchy);
            ProtocolProcessor.Dispatch(Frame("buffs", A(T("refid", king.tagId, "buff_id", 6, "status", (int)BFBuffStatus.End, "buff_refid", 7100))));
            // Ending the buff destroys the object; a destroyed Unity object compares equal to
            // null.
            Assert.True(StartedGame.Play(1f, () => once == null));
        }
    }
}
