/*
 * Feeds BFSyncFrameParser.GetFrameData a room frame built with the T and A helpers and checks the
 * data it gives back, without the engine setup the other test classes use. Positions and speeds
 * come in thousandths, a unit's own position becomes its first move, and missing or empty sections
 * produce no data.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Sp;

namespace Game.Tests
{
    /// <summary>The room frame as BFSyncFrameParser reads it, before BFLogicMgr applies it.</summary>
    public class FrameParserTests
    {
        [Fact]
        public void UnitsAndMovesComeInThousandthsWithTheSpawnMoveFirstAndInfoByUnitType()
        {
            var frame = BFSyncFrameParser.GetFrameData(T("frameno", 7,
                "units", A(T("refid", 1, "baseid", 1, "team_id", 1, "is_dead", false, "unit_type", 1, "posx", 1500, "posy", -250,
                               "playerinfo", T("openid", "a", "nickname", "fin")),
                           T("refid", 2, "baseid", 1, "team_id", 0, "is_dead", false, "unit_type", 3, "posx", 0, "posy", 0,
                               "playerinfo", T("openid", "b", "nickname", "food"))),
                "moves", A(T("refid", 1, "type", 1, "posx", 2000, "posy", 0, "speed", 5000)),
                "killnotices", A(T("killer_nickname", "fin", "killer_baseid", 1, "dead_nickname", "x", "dead_baseid", 2, "count", 3))));

            Assert.Equal(7, frame.frameId);
            var king = frame.GetOrAddEntityData(1);
            // unit_type 1 is read as KingFish.
            Assert.Equal(BFEntityType.KingFish, king.unit.type);
            Assert.Equal("fin", king.unit.playerInfo.nickName);
            Assert.Equal(0f, (float)king.unit.existTime);
            Assert.Equal(2, king.moves.Count);
            // The spawn position (1500, -250) becomes (1.5, -0.25) as a Jump, ahead of the listed
            // move; the speed of 5000 becomes 5.
            Assert.Equal(new Vector2(1.5f, -0.25f), (Vector2)king.moves[0].pos);
            Assert.Equal(BFSyncMoveType.Jump, king.moves[0].type);
            Assert.Equal(new Vector2(2f, 0f), (Vector2)king.moves[1].pos);
            Assert.Equal(BFSyncMoveType.longMove, king.moves[1].type);
            Assert.Equal(5f, (float)king.moves[1].speed, 3);
            // Only kings and robots carry player info.
            Assert.Null(frame.GetOrAddEntityData(2).unit.playerInfo);
            Assert.Equal(3, frame.killTips[0].killCnt);
        }

        [Fact]
        public void EmptyAndMissingSectionsGiveNoData()
        {
            var frame = BFSyncFrameParser.GetFrameData(T("frameno", 1, "units", A(), "moves", A()));
            Assert.Empty(frame.entityDatas);
            // killnotices is absent from this frame, so the list may be either null or empty.
            Assert.True(frame.killTips == null || frame.killTips.Count == 0);
            // ParseMove on null returns null rather than throwing.
            Assert.Null(BFSyncFrameParser.ParseMove(null));
        }
    }
}
