/*
 * Defines the skill system's vocabulary: action and trigger kinds, combat events, skill states,
 * trigger conditions and comparisons, and entity kinds. It also declares two interfaces, one for
 * firing a skill and one for an owner that requests, adds, removes and looks up skills and emits
 * events to another entity.
 */
namespace CSkill {
	/// <summary>
	/// Values come in blocks of 10000 per kind, and the four far-attack variants share the 30001 to
	/// 30004 block.
	/// </summary>
	public enum ActionType {
		NorAtt = 10001,
		Buffer = 20001,
		FarAtt = 30001,
		FarAttTrace = 30002,
		FarAttPoint = 30003,
		FarAttCycle = 30004,
		Dodge = 40001,
		MultiSkill = 50001,
		Halo = 60001,
		Charm = 70001,
		Blink = 80001,
	}

	public enum CEvent {
		kNone = 0,
		kHpDec = 1,
		kHpAdd = 2,
		kSelfKingDie = 3,
		kBeAtted = 4,
		kDebuff = 5,
		kFarAtt = 6,
		kFarAttHit = 7,
		kNorAtt = 8,
		kNorAttHit = 9,
		kBeNorAtted = 10,
		kFocusTarget = 11,
	}

	public delegate void CEventCallback(CEvent event_, object param);

	public enum CSkillState {
		Ready = 0,
		Trigger = 1,
		Playing = 2,
	}

	public enum CondType {
		kSelfKingHp = 1,
		kProbability = 2,
		kIsChasing = 3,
		kAroundEnemyNum = 4,
	}

	public enum EntityType {
		kNone = 0,
		kPlayer = 1,
		kFish = 2,
		kBullet = 3,
	}

	public interface ISkill {
		bool TriggerSkill(params object[] param);
	}

	public interface ISkillOwner {
		void ReqSkill(int skillId, int localTag, params object[] param);
		SkillData AddSkill(int skillId, int lv);
		void Remove(int skillId);
		SkillData GetSkillData(int skillId);
		void EmitEvent(CEvent eventType, EntityType toType, object toObj);
	}

	public enum TriggerType {
		None = 0,
		Event = 1,
		Timer = 2,
	}

	public enum ValueCompareType {
		Less = 1,
		Equal = 2,
		Greater = 3,
	}

	public enum ValueType {
		Ptcg = 1,
		Chg = 2,
	}
}
