/// <summary>
/// Holds the sproto schema text of the messages the server sends to the client unasked: the match
/// result, the room's frames, the attack results and a kick. The field names and types are the
/// ones the client's readers take (BFDataMgr, BFSyncFrameParser, LoginMgr); the package header is
/// the one c2s uses.
/// </summary>
public class s2c {
	/// <summary>
	/// Message numbers 1 to 4 and the field tags identify data on the wire, so they must match the
	/// server's schema. Readers take fields by these names, so spellings such as heigh stay as they
	/// are. A star marks an array, and a field the sender leaves out is not encoded, so readers
	/// must allow for its absence.
	/// </summary>
	public const string sproto = @"
.package {
	type 0 : integer
	session 1 : integer
}

.frameGroupInfo {
	king_refid 0 : integer
	color_id 1 : integer
}

.framePlayerInfo {
	openid 0 : string
	nickname 1 : string
	honor_id 2 : integer
	color_id 3 : integer
}

.frameUnit {
	refid 0 : integer
	baseid 1 : integer
	team_id 2 : integer
	is_dead 3 : boolean
	exist_time 4 : integer
	unit_type 5 : integer
	fishgroupinfo 6 : frameGroupInfo
	playerinfo 7 : framePlayerInfo
	type 8 : integer
	posx 9 : integer
	posy 10 : integer
	vecx 11 : integer
	vecy 12 : integer
	speed 13 : integer
	cost_t 14 : integer
	ctime 15 : integer
}

.frameUnitChild {
	refid 0 : integer
	type 1 : integer
	baseid 2 : integer
	group_refid 3 : integer
	level 4 : integer
	is_new 5 : boolean
	offsetx 6 : integer
	offsety 7 : integer
}

.frameAround {
	static_refids 0 : *integer
	dynamic_refids 1 : *integer
}

.frameMove {
	refid 0 : integer
	type 1 : integer
	posx 2 : integer
	posy 3 : integer
	vecx 4 : integer
	vecy 5 : integer
	speed 6 : integer
	cost_t 7 : integer
	ctime 8 : integer
}

.frameAction {
	refid 0 : integer
	client_bullet_refid 1 : integer
	skill_id 2 : integer
	action_id 3 : integer
	attacker_refid 4 : integer
	attacked_refid 5 : integer
	status 6 : integer
	trigger_type 7 : integer
}

.frameAttrValue {
	type 0 : integer
	value 1 : integer
}

.frameAttr {
	refid 0 : integer
	attrs 1 : *frameAttrValue
}

.frameStatus {
	refid 0 : integer
	status 1 : integer
	killer_refid 2 : integer
}

.frameSynthesis {
	refid_a 0 : integer
	refid_b 1 : integer
	refid_c 2 : integer
}

.frameBuff {
	refid 0 : integer
	buff_id 1 : integer
	status 2 : integer
	buff_refid 3 : integer
}

.frameLevelUp {
	refid 0 : integer
	level 1 : integer
}

.frameSafeArea {
	refid 0 : integer
	posx 1 : integer
	posy 2 : integer
	width 3 : integer
	heigh 4 : integer
	time 5 : integer
}

.frameRefresh {
	type 0 : integer
	cd 1 : integer
	baseid 2 : integer
	posx 3 : integer
	posy 4 : integer
}

.frameKillNotice {
	killer_nickname 0 : string
	killer_baseid 1 : integer
	dead_nickname 2 : string
	dead_baseid 3 : integer
	count 4 : integer
}

.frameUnlockSkills {
	refid 0 : integer
	status 1 : integer
	skill_ids 2 : *integer
}

kick_user 1 {
	request {
		reason 0 : integer
		msg 1 : string
	}
}

fcome_match_result 2 {
	request {
		error_code 0 : integer
		zone_refid 1 : integer
		node_ip 2 : string
		port 3 : integer
	}
}

fishcome_frame_update 3 {
	request {
		frameno 0 : integer
		units 1 : *frameUnit
		unitchildren 2 : *frameUnitChild
		around_refids 3 : frameAround
		moves 4 : *frameMove
		attacks 5 : *frameAction
		attrs 6 : *frameAttr
		status 7 : *frameStatus
		synthesis 8 : *frameSynthesis
		buffs 9 : *frameBuff
		levelups 10 : *frameLevelUp
		safearea 11 : *frameSafeArea
		refresh 12 : frameRefresh
		auto_combat 13 : boolean
		killnotices 14 : *frameKillNotice
		unlock_skills 15 : frameUnlockSkills
	}
}

fishcome_attack_start 4 {
	request {
		result 0 : integer
		refid 1 : integer
	}
}
";
}
