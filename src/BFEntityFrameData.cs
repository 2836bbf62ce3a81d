/*
 * Collects one tag's server data for a frame. Single-value fields (unit, childUnit, autoFight) are
 * replaced only by non-null input, and each list is created on first use and then appended to.
 * AppendData merges a second container into this one, so several data blocks for the same tag can
 * be combined before a runner consumes them.
 */
using System.Collections.Generic;

public class BFEntityFrameData
{
	public int tagId;
	public BFSyncData.Unit unit;
    public BFSyncData.UnitChildren childUnit;
    public List<BFSyncData.Move> moves;
	public List<BFSyncData.SkillAction> actions;
	public List<BFSyncData.Attribute> attributes;
	public List<BFSyncData.Status> status;
	public List<BFSyncData.Synthesis> synthesis;
	public List<BFSyncData.Buff> buffs;
	public List<BFSyncData.Level> levels;
	public BFSyncData.AutoFight autoFight;

	public BFEntityFrameData(int tagId)
	{
		this.tagId = tagId;
	}

	/// <summary>
	/// The list keeps arrival order, so its last element is taken as the newest move; null when no
	/// move arrived.
	/// </summary>
	public BFSyncData.Move GetLastestMove()
	{
		if (moves != null && moves.Count > 0)
			return moves[moves.Count - 1];
		return null;
	}

	/// <summary>
	/// Null input is ignored, and the list exists only once something is added; every Add method
	/// below follows this pattern.
	/// </summary>
	public void AddMove(BFSyncData.Move mv)
	{
	    if (mv == null)
	        return;
		if (moves == null)
			moves = new List<BFSyncData.Move>();
		moves.Add(mv);
	}

	public void AddMoves(List<BFSyncData.Move> mvs)
	{
	    if (mvs == null)
	        return;
		if (moves == null)
			moves = new List<BFSyncData.Move>();
		moves.AddRange(mvs);
	}

	public void AddAction(BFSyncData.SkillAction act)
	{
	    if (act == null)
	        return;
		if (actions == null)
			actions = new List<BFSyncData.SkillAction>();
		actions.Add(act);
	}

	public void AddActions(List<BFSyncData.SkillAction> acts)
	{
	    if (acts == null)
	        return;
		if (actions == null)
			actions = new List<BFSyncData.SkillAction>();
		actions.AddRange(acts);
	}

	public void AddAttribute(BFSyncData.Attribute atr)
	{
	    if (atr == null)
	        return;
		if (attributes == null)
			attributes = new List<BFSyncData.Attribute>();
		attributes.Add(atr);
	}

	public void AddAttributes(List<BFSyncData.Attribute> atrs)
	{
	    if (atrs == null)
	        return;
		if (attributes == null)
			attributes = new List<BFSyncData.Attribute>();
		attributes.AddRange(atrs);
	}

	public void AddStatus(BFSyncData.Status st)
	{
	    if (st == null)
	        return;
		if (status == null)
			status = new List<BFSyncData.Status>();
		status.Add(st);
	}

	public void AddStatus(List<BFSyncData.Status> st)
	{
	    if (st == null)
	        return;
		if (status == null)
			status = new List<BFSyncData.Status>();
		status.AddRange(st);
	}

	public void AddSynthesis(BFSyncData.Synthesis sys)
	{
	    if (sys == null)
	        return;
		if (synthesis == null)
			synthesis = new List<BFSyncData.Synthesis>();
		synthesis.Add(sys);
	}

	public void AddSynthesis(List<BFSyncData.Synthesis> sys)
	{
	    if (sys == null)
	        return;
		if (synthesis == null)
			synthesis = new List<BFSyncData.Synthesis>();
		synthesis.AddRange(sys);
	}

	public void AddBuff(BFSyncData.Buff buff)
	{
	    if (buff == null)
	        return;
		if (buffs == null)
			buffs = new List<BFSyncData.Buff>();
		buffs.Add(buff);
	}

	public void AddBuff(List<BFSyncData.Buff> buff)
	{
	    if (buff == null)
	        return;
		if (buffs == null)
			buffs = new List<BFSyncData.Buff>();
		buffs.AddRange(buff);
	}

	public void AddLevel(BFSyncData.Level lvl)
	{
	    if (lvl == null)
	        return;
		if (levels == null)
			levels = new List<BFSyncData.Level>();
		levels.Add(lvl);
	}

	public void AddLevel(List<BFSyncData.Level> lvl)
	{
	    if (lvl == null)
	        return;
		if (levels == null)
			levels = new List<BFSyncData.Level>();
		levels.AddRange(lvl);
	}

    /// <summary>
    /// Only overwrites and never clears, so a later null keeps the earlier state.
    /// </summary>
    public void AddAutoFight(BFSyncData.AutoFight auto)
    {
        if (auto == null)
            return;
        autoFight = auto;
    }

    /// <summary>
    /// data must not be null, since its fields are read directly. Lists are concatenated in order:
    /// with moves [m1] here and [m2, m3] in data, the result is [m1, m2, m3] and GetLastestMove
    /// returns m3.
    /// </summary>
    public void AppendData(BFEntityFrameData data)
	{
		if (data.unit != null)
			unit = data.unit;
        if (data.childUnit != null)
            childUnit = data.childUnit;
        if (data.autoFight != null)
            autoFight = data.autoFight;
		AddMoves(data.moves);
		AddActions(data.actions);
		AddAttributes(data.attributes);
		AddStatus(data.status);
		AddSynthesis(data.synthesis);
		AddBuff(data.buffs);
		AddLevel(data.levels);
	}
}
