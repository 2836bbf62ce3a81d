/*
 * Per-entity cache that BFEntityRunner fills from frame data and reads back to create, show,
 * replay or reset its entity.
 */
using System.Collections.Generic;

public class BFEntitySyncData
{
    public class State
    {
    }

	public class Event
	{
		private List<BFSyncData.SkillAction> actions;
	}

    public BFSyncData.Unit unit;
    public BFSyncData.UnitChildren childUnit;
    public BFSyncData.Move move;
    public BFSyncData.SkillAction action;
    public List<BFSyncData.Attribute> attribute;
    /// <summary>
    /// Holds only the most recent status, which BFEntityCtrler uses to decide removal.
    /// </summary>
    public BFSyncData.Status status;
    public bool isSvrVisible;
    public bool isClientLogicVisible;
    public bool isAthletic;
}
