/*
 * Mutable record of one skill event: source and target entity types and objects plus an optional
 * sync action. It is filled in place through Set, so one instance can be reused for many events.
 */
namespace CSkill {
	public class CEventInfo {
		public CEvent eventType { get; private set; }
		public EntityType fromEntityType { get; private set; }
		public EntityType toEntityType { get; private set; }
		public object fromObj { get; private set; }
		public object toObj { get; private set; }
		public BFSyncData.SkillAction act { get; private set; }

		public CEventInfo() {
		}
		public void Set( CEvent eventType,
			EntityType fromEntityType, EntityType toEntityType,
			object fromObj, object toObj,
			BFSyncData.SkillAction act ) {
			this.eventType = eventType;
			this.fromEntityType = fromEntityType; this.toEntityType = toEntityType;
			this.fromObj = fromObj; this.toObj = toObj;
			this.act = act;
		}
	}
}
