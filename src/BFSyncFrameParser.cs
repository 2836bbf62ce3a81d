/*
 * Turns one decoded server message, an SpObject tree, into a BFSyncFrame. GetFrameData reads the
 * frame number, then runs one parser per top-level key. Each parser returns quietly when its key
 * is absent or empty, so a message may carry any subset of sections. Per-entity records are routed
 * into the frame through GetOrAddEntityData, keyed by whichever refid the section names. Safe
 * areas, refresh, around tags, kill tips and unlocked skills go into frame-wide lists instead.
 * Integer positions, speeds and times are divided by a thousand through ProcessPoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFSyncFrameParser {
    /// <summary>
    /// Scale factor for ProcessPoint: integers on the wire carry three implied decimal places.
    /// </summary>
    const double kThousandTh = 0.001f;

    public static BFSyncFrame GetFrameData(SpObject args)
    {
        int frameId =  args["frameno"].AsInt();

        BFSyncFrame frame = new BFSyncFrame(frameId);
        // Units are parsed first, so a unit's own position is added to its moves before any entry
        // from the moves section parsed further down.
        ParseUnit(frame, args["units"]);
        ParseChildUnit(frame, args["unitchildren"]);
        ParseAround(frame, args["around_refids"]);
        ParseMoveData(frame, args["moves"]);
        ParseActions(frame, args["attacks"]);
        ParseAttribute(frame, args["attrs"]);
        ParseStatus(frame, args["status"]);
        ParseSynthesis(frame, args["synthesis"]);//合成
        ParseBuff(frame, args["buffs"]);
        ParseLvlUp(frame, args["levelups"]);
        ParseSafeArea(frame, args["safearea"]);
        ParseRefresh(frame, args["refresh"]);
        ParseAutoFight(frame, args["auto_combat"]);
        ParseKillTips(frame, args["killnotices"]);
        ParsePassiveSkill(frame, args["unlock_skills"]);

        return frame;
    }

    /************************** common ***************************/
    static List<SpObject> GetSpObjectArr(SpObject args)
    {
        // Returns null for a missing node or one whose AsArray result is null or empty, so callers
        // need only a single null check.
        if (args == null)
            return null;

        List<SpObject> list = args.AsArray();
        if (list == null || list.Count == 0)
            return null;

        return list;
    }

    static BFFloat ProcessPoint(int value)
    {
        // Converts a thousandths integer to BFFloat, e.g. 1500 becomes 1.5 and -250 becomes -0.25.
        double roundRet = value * kThousandTh;
        return (BFFloat)roundRet;
    }

    /************************** unit ***************************/
    static void ParseUnit(BFSyncFrame data, SpObject args)
    {
        // Each unit entry sets the entity's unit record, replacing any earlier one for the same
        // refid in this frame. It also contributes a move built from its own position fields.
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            int tagId = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tagId);

            BFSyncData.Unit unit = new BFSyncData.Unit();
            unit.subId = item["baseid"].AsInt();
            unit.teamId = item["team_id"].AsInt();
            unit.isDead = item["is_dead"].AsBoolean();
            // exist_time is read through the keyed AsInt overload with 0 as its default, and is
            // scaled like a position, so 2500 gives 2.5.
            unit.existTime = (float)ProcessPoint(item.AsInt("exist_time", 0, false));
            // 不要自己乱转换の~
            unit.type   = (BFEntityType)item["unit_type"].AsInt();

            // Only these entity types read a sub-object; for every other type groupInfo and
            // playerInfo stay unset.
            switch (unit.type)
            {
                case BFEntityType.FollowGroup:          //小鱼群
                    unit.groupInfo = ParseGroupInfo(item["fishgroupinfo"]);
                    break;
                case BFEntityType.KingFish:             //玩家本体
                case BFEntityType.Robot:                //机器人
                    unit.playerInfo = ParsePlayerInfo(item["playerinfo"]);
                    break;
            }
            ed.unit = unit;
            // ParseMove reads type, posx and posy from the unit entry itself, so unit entries are
            // expected to include position keys.
            ed.AddMove(ParseMove(item));
        }
    }

    static BFSyncData.GroupInfo ParseGroupInfo(SpObject args)
    {
        // A group unit without fishgroupinfo gets a null groupInfo here rather than an error.
        if (args == null)
            return null;

        BFSyncData.GroupInfo ret = new BFSyncData.GroupInfo()
        {
            kingTag = args["king_refid"].AsInt(),
            colorId = args.AsInt("color_id", 0, false),
        };
        return ret;
    }

    static BFSyncData.PlayerInfo ParsePlayerInfo(SpObject args)
    {
        if (args == null)
            return null;

        BFSyncData.PlayerInfo ret = new BFSyncData.PlayerInfo()
        {
            opnenId = args["openid"].AsString(),
            nickName = args["nickname"].AsString(),
            honorId = args.AsInt("honor_id", 0, false),
            colorId = args.AsInt("color_id", 0, false),
        };
        return ret;
    }

    /************************** unit children ***************************/
    static void ParseChildUnit(BFSyncFrame data, SpObject args)
    {
        // Child entries follow the same refid routing as units, and a later entry with the same
        // refid overwrites childUnit. Only the offsets are scaled by ProcessPoint; bornType, level
        // and the tags stay raw.
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            int tagId = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tagId);

            BFSyncData.UnitChildren childUnit = new BFSyncData.UnitChildren();
            childUnit.bornType  = item["type"].AsInt();
            childUnit.subId     = item["baseid"].AsInt();
            childUnit.groupTag  = item["group_refid"].AsInt();
            childUnit.level     = item["level"].AsInt();
            childUnit.isNew     = item.AsBoolean("is_new", false, false);
            childUnit.offsetX   = ProcessPoint(item["offsetx"].AsInt());
            childUnit.offsetY   = ProcessPoint(item["offsety"].AsInt());
            ed.childUnit = childUnit;
        }
    }

    /************************** action ***************************/
    static void ParseActions(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        // Each attack becomes a SkillAction; routing happens in ParseAction, not here.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            BFSyncData.SkillAction act = new BFSyncData.SkillAction();
            ParseAction(data, act, item);
        }
    }

    static void ParseAction(BFSyncFrame data, BFSyncData.SkillAction act, SpObject args)
    {
        act.servertag   = args["refid"].AsInt();
        // client_bullet_refid is read with 0 as its default, while trigger_type defaults to 1.
        act.clientTag   = args.AsInt("client_bullet_refid", 0, false);
        act.skillId     = args["skill_id"].AsInt();
        act.actId       = args["action_id"].AsInt();
        act.attacker    = args["attacker_refid"].AsInt();
        act.attacked    = args["attacked_refid"].AsInt();
        act.status      = args["status"].AsInt();
        act.triggerType = args.AsInt("trigger_type", 1, false);

        // The action is filed under the attacker's entity, not under its own refid, so consumers
        // find it through the entity that fired it.
        BFEntityFrameData ed = data.GetOrAddEntityData(act.attacker);
        ed.AddAction(act);
    }

    /************************** attribute ***************************/
    static void ParseAttribute(BFSyncFrame data, SpObject args)
    {
        // This overload walks the entities; the one below fills one Attribute from that entity's
        // nested attrs list.
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            int tagId = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tagId);
            BFSyncData.Attribute atr = new BFSyncData.Attribute();
            ParseAttribute(atr, item["attrs"]);
            ed.AddAttribute(atr);
        }
    }

    static void ParseAttribute(BFSyncData.Attribute atr, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            // Pairs missing either type or value are skipped; the rest go into kv keyed by
            // SyncAtrType.
            if (item["type"] != null && item["value"] != null)
            {
                SyncAtrType type = (SyncAtrType)item["type"].AsInt();
                int value = item["value"].AsInt();
                atr.kv.Add(type, value);
            }
        }
    }

    /************************** move ***************************/
    static void ParseMoveData(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        // Moves are appended to the entity's move list, after any move already added from its unit
        // entry.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            int tagId = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tagId);
            ed.AddMove(ParseMove(item));
        }
    }

    public static BFSyncData.Move ParseMove(SpObject args)
    {
        // Returns null for a null node. type falls back to 2 when absent. Velocity, speed and cost
        // time are read with 0 as their default, while posx and posy are read unconditionally.
        // ctime is kept as a raw long without scaling.
        if (args == null)
            return null;

        BFSyncData.Move mv = new BFSyncData.Move()
        {
            type = (BFSyncMoveType)(args["type"] != null ? args["type"].AsInt() : 2),
            pos = new BFVector2(ProcessPoint(args["posx"].AsInt()), ProcessPoint(args["posy"].AsInt())),
            vec = new BFVector2(ProcessPoint(args.AsInt("vecx", 0, false)), ProcessPoint(args.AsInt("vecy", 0, false))),
            speed = ProcessPoint(args.AsInt("speed", 0, false)),
            costTime = ProcessPoint(args.AsInt("cost_t", 0, false)),
			sTime = args.AsLong("ctime", 0, false),
        };
        return mv;
    }

    /************************** status ***************************/
    static void ParseStatus(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            SpObject item = list[i];
            int tagId = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tagId);
            BFSyncData.Status st = new BFSyncData.Status();
            st.type = item["status"].AsInt();
            // killer_refid falls back to -1 when absent.
            st.killerTag = item.AsInt("killer_refid", -1, false);

            ed.AddStatus(st);
        }
    }

    /************************** synthesis(refid is killed) ***************************/
    static void ParseSynthesis(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            // The record is stored under the entity of refid_c; refid_a and refid_b are kept only
            // as fields.
            BFSyncData.Synthesis info = new BFSyncData.Synthesis();
            SpObject item = list[i];
            info.tagA = item["refid_a"].AsInt();
            info.tagB = item["refid_b"].AsInt();
            info.tagC = item["refid_c"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(info.tagC);
            ed.AddSynthesis(info);
        }
    }

    /************************** buff ***************************/
    static void ParseBuff(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            BFSyncData.Buff buff = new BFSyncData.Buff();
            SpObject item = list[i];
            buff.buffId = item["buff_id"].AsInt();
            buff.status = (BFBuffStatus)item["status"].AsInt();
            // buff.tag comes from buff_refid, with -1 when missing, while the owning entity comes
            // from refid.
            buff.tag = item.AsInt("buff_refid", -1, false);

            int tag = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tag);
            ed.AddBuff(buff);
        }
    }


    /************************** level up ***************************/
    static void ParseLvlUp(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            BFSyncData.Level lvlUp = new BFSyncData.Level();
            SpObject item = list[i];
            // Only the level number is taken; it is added to the entity named by refid.
            lvlUp.level = item["level"].AsInt();

            int tag = item["refid"].AsInt();
            BFEntityFrameData ed = data.GetOrAddEntityData(tag);
            ed.AddLevel(lvlUp);
        }
    }

    /************************** safe area ***************************/
    static void ParseSafeArea(BFSyncFrame data, SpObject args)
    {
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null)
            return;

        // Safe area positions and sizes go into a Unity Vector2 without the ProcessPoint scaling
        // used for moves, so they stay in the unscaled integer units.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            BFSyncData.SafeArea area = new BFSyncData.SafeArea();
            SpObject item = list[i];
            area.tag = item["refid"].AsInt();
            area.pos = new Vector2(item["posx"].AsInt(), item["posy"].AsInt());
            area.size = new Vector2(item["width"].AsInt(), item["heigh"].AsInt());
            area.time = item.AsInt("time", 0, false);

            data.AppendSafeArea(area);
        }
    }

    /************************** refresh ***************************/
    static void ParseRefresh(BFSyncFrame data, SpObject args)
    {
        // refresh is a single object rather than an array, so a message yields at most one
        // NextRefresh. type and cd are read unconditionally, while baseid and the position have
        // defaults and the position is scaled.
        if (args == null)
            return;

        BFSyncData.NextRefresh info = new BFSyncData.NextRefresh();
        info.type = args["type"].AsInt();
        info.leftTime = args["cd"].AsInt();
        info.subId = args.AsInt("baseid", 0, false);
        info.pos = new BFVector2(ProcessPoint(args.AsInt("posx", 0, false)), ProcessPoint(args.AsInt("posy", 0, false)));
        data.AppendNextRefresh(info);
    }
	
	 /************************** around ***************************/
    static void ParseAround(BFSyncFrame data, SpObject args) {
        // An empty tag array becomes null through ParseIntArr, and AppendAround skips null lists,
        // so the frame's tag lists are only created when tags arrive.
        if (args == null)
            return;

        BFSyncData.Around around = new BFSyncData.Around();
        around.staticTags = ParseIntArr(args["static_refids"]);
        around.dynamicTags = ParseIntArr(args["dynamic_refids"]);
        data.AppendAround(around);
    }

    static List<int> ParseIntArr(SpObject args)
    {
        // Returns null instead of an empty list, so callers can detect "no tags" with a null test.
        List<SpObject> list = GetSpObjectArr(args);
        if (list != null && list.Count > 0)
        {
            List<int> retList = new List<int>();
            for (int i = 0, l = list.Count; i < l; i++)
                retList.Add(list[i].AsInt());

            return retList;
        }
        else
        {
            return null;
        }
    }

    /************************** auto fight ***************************/
    static void ParseAutoFight(BFSyncFrame data, SpObject args)
    {
        // The flag is not tied to any refid in the message. It is stored on the local player's
        // king entity, so BFLogicMgr's play controller must already have a local player when
        // messages arrive.
        if (args == null)
            return;

        BFSyncData.AutoFight info = new BFSyncData.AutoFight();
        info.autoFight = args.AsBoolean();

        BFEntityFrameData ed = data.GetOrAddEntityData(BFLogicMgr.instance.playCtrler.localPlayer.kingTagId);
        ed.AddAutoFight(info);
    }

    /************************** kill tips ***************************/
    static void ParseKillTips(BFSyncFrame data, SpObject args)
    {
        // Kill notices are frame-wide, not per entity. Each one carries nicknames, base ids and
        // the count that is passed to KillTips as combo.
        List<SpObject> list = GetSpObjectArr(args);
        if (list == null || list.Count == 0)
            return;

        for(int i = 0, l = list.Count; i < l; i++)
        {
            SpObject item = list[i];
            string killer = item["killer_nickname"].AsString();
            int killId = item["killer_baseid"].AsInt();
            string dead = item["dead_nickname"].AsString();
            int deadId = item["dead_baseid"].AsInt();
            int combo = item["count"].AsInt();
            BFSyncData.KillTips tips = new BFSyncData.KillTips(killer, killId, dead, deadId, combo);
            data.AppendKillTips(tips);
        }
    }

    /************************** skills ***************************/
    static void ParsePassiveSkill(BFSyncFrame data, SpObject args)
    {
        // Unlocked skills arrive as one object. The skill_ids array is copied into an int array,
        // and the whole record is dropped when that array is empty.
        if (args == null)
            return;

        List<SpObject> list = args["skill_ids"].AsArray();
        if (list == null || list.Count == 0)
            return;

        int[] skillIds = new int[list.Count];
        for (int i = 0, l = skillIds.Length; i < l; i++)
            skillIds[i] = list[i].AsInt();

        BFSyncData.UnlcokSkill skill = new BFSyncData.UnlcokSkill();
        skill.skillIds = skillIds;
        skill.tag = args["refid"].AsInt();
        skill.status = args["status"].AsInt();
        data.AppendUnlockSkill(skill);
    }
}
