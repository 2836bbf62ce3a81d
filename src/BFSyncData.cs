/*
 * Data classes nested in BFSyncData that carry the fields of synced game state, one class per kind
 * of record. They hold values only and, apart from Move.Copy and the KillTips constructor, have no
 * behaviour. SafeArea records are read by BFSafeAreaCtrler: tag selects the area, and BFSafeArea
 * converts pos to world space and uses time as the move duration.
 */
using System.Collections.Generic;
using UnityEngine;
public class BFSyncData
{
    //单体生物信息
    public class Unit
    {
        public int subId;
        public BFEntityType type;
        public bool isDead;
        public PlayerInfo playerInfo;
        public GroupInfo groupInfo;
        public float existTime;
        public int teamId;
    }

    //玩家信息
    public class PlayerInfo
    {
        /// <summary>
        /// The field is named opnenId, and code reading it must use that name.
        /// </summary>
        public string opnenId;
        public string nickName;
        public int honorId;
        public int colorId;
    }

    //阵
    public class GroupInfo
    {
        public int kingTag;
        public int colorId;
    }

    //运动状态
    public class Move
    {
        public BFSyncMoveType type;
        public BFVector2 pos;
        public BFVector2 vec;
        public BFFloat speed;
        public BFFloat costTime;
        public long sTime;

        /// <summary>
        /// Builds a new Move with each field assigned from the given one; move must not be null.
        /// </summary>
        public static Move Copy(Move move)
        {
            Move res = new Move();
            res.type = move.type;
            res.pos = move.pos;
            res.vec = move.vec;
            res.speed = move.speed;
            res.costTime = move.costTime;
            res.sTime = move.sTime;
            return res;
        }
    }

    //创建子节点相关
    public class UnitChildren
    {
        public int bornType;
        public int subId; //子节点类型
        public int groupTag;
        public int level;
        public bool isNew; //是否在出生时创建（因位置计算方式不同）
        public BFFloat offsetX;
        public BFFloat offsetY;
    }

    //状态信息，周边信息
    public class Around
    {
        public List<int> staticTags;
        public List<int> dynamicTags;
    }

    //技能行为&受击行为
    public class SkillAction
    {
        public int servertag;
        public int clientTag;
        public int skillId;
        public int actId;
        public int attacker;
        public int attacked;
        public int status;
        public int triggerType;
    }

    //属性行为
    public class Attribute
    {
        /// <summary>
        /// kv starts empty, so entries can be added without a null check.
        /// </summary>
        public Dictionary<SyncAtrType, int> kv = new Dictionary<SyncAtrType, int>();
    }

    //Status状态行为
    public class Status
    {
        public int type;
        public int killerTag;
    }

    //合成
    public class Synthesis
    {
        public int tagA;
        public int tagB;
        public int tagC;
    }

    //BUFF同步
    public class Buff
    {
        public int buffId;
        public BFBuffStatus status;
        public int tag;
    }

    //玩家等级同步
    public class Level
    {
        public int level;
    }

    //安全区
    public class SafeArea
    {
        public int tag;
        public Vector2 pos;
        public Vector2 size;
        /// <summary>
        /// A value of zero or less makes BFSafeArea jump straight to the target. Otherwise it is
        /// the duration measured against unscaled frame time.
        /// </summary>
        public int time;
    }

    public class NextRefresh
    {
        public int type;
        public int leftTime;
        public int subId;
        public BFVector2 pos;
    }

    public class AutoFight
    {
        public bool autoFight;
    }

    public class KillTips
    {
        public string killerNick;
        public int killerFishId;
        public string deadNick;
        public int deadFishId;
        public int killCnt;

        /// <summary>
        /// Every field is set here.
        /// </summary>
        public KillTips(string killerNick, int killerFishId, string deadNick, int deadFishId, int killCnt)
        {
            this.killerNick = killerNick;
            this.killerFishId = killerFishId;
            this.deadNick = deadNick;
            this.deadFishId = deadFishId;
            this.killCnt = killCnt;
        }
    }

    public class UnlcokSkill
    {
        public int tag;
        public int status;
        public int[] skillIds;
    }
}
