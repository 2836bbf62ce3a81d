/*
 * Keeps the single registry of BFEntityRunner objects and sends server sync frames to them.
 * LogicUpdate walks each frame in order, flipping visibility, dispatching kill tips and skill
 * unlocks, and handing per-entity data to runners. It then drops runners whose cached status marks
 * them as gone and asks BFDataMgr for unit data that visible runners still lack. Update ticks
 * every runner. Removals requested during that tick are queued in m_etsToDestroy, so the list is
 * not changed while it is being enumerated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BFEntityCtrler
{
    private static BFEntityCtrler s_instance;
	private List<BFEntityRunner> m_ets;
	private List<BFEntityRunner> m_etsToDestroy;
    /// <summary>
    /// True only while Update enumerates m_ets. RemoveEntity checks it to queue removals instead of
    /// changing the list inside ForEach, which List rejects with an InvalidOperationException.
    /// </summary>
    private bool m_listIsForeach;

    private BFEntityVisibleUpdate m_visibleUpdate;

    private BFEntityCtrler()
	{
		m_ets = new List<BFEntityRunner>();
		m_etsToDestroy = new List<BFEntityRunner>();
		m_visibleUpdate = new BFEntityVisibleUpdate();
	}

	public void LogicUpdate(List<BFSyncFrame> frames)
	{
		if (frames == null || frames.Count == 0)
			return;
		for (int i = 0, imax = frames.Count; i < imax; ++i)
		    LogicUpdate(frames[i]);
		// Runs once after all frames, so only the status cached from the last frame that carried
		// one decides removal.
		RemoveDestroyedEntity();
		ReqEntityData();
	}

	private void LogicUpdate(BFSyncFrame frame)
	{
		if (frame == null)
			return;
		UpdateVisible(frame.around);
		UpdateKillTips(frame.killTips);
		UnlockPassiveSkill(frame.unlockSkills);
		List<BFEntityFrameData> frameDatas = frame.entityDatas;
		BFEntityFrameData frameData = null;
		if (frameDatas!= null && frameDatas.Count > 0)
		{
			for(int i = 0, imax = frameDatas.Count; i < imax; i++)
			{
				frameData = frameDatas[i];
				// Only data carrying a unit or childUnit may create a runner; other data for a tag
				// with no runner is dropped.
				BFEntityRunner et = frameData.unit != null || frameData.childUnit != null
					? GetOrAddEntity(frameData.tagId) : GetEntity(frameData.tagId);
				if (et != null)
					et.LogicUpdate(frameData);
			}
		}
	}

	private void UpdateVisible(BFSyncData.Around around)
	{
		if (around == null)
			return;
		UpdateVisible(around.staticTags);
		UpdateVisible(around.dynamicTags);
	}

	/// <summary>
	/// Each listed tag flips its state in m_visibleUpdate: a tag not yet held becomes visible, and
	/// the same tag listed again turns invisible. Hiding also drops the tag from BFEntityDataReqest
	/// and clears its request cache, so the tag can be requested again when it reappears.
	/// </summary>
	private void UpdateVisible(List<int> tags)
    {
        if (tags == null)
            return;
		tags.ForEach(tag =>
        {
            bool visible = m_visibleUpdate.UpdateVisible(tag);
            BFEntityRunner et = visible ? GetOrAddEntity(tag) : GetEntity(tag);
            if (et != null)
                et.UpdateVisible(visible);
            if(!visible)
            {
                BFEntityDataReqest.instance.RemoveTag(tag);
            }
        });
    }

    private void UpdateKillTips(List<BFSyncData.KillTips> killTips)
    {
        if (killTips != null)
        {
            EventDispatcher.instance.DispatchEvent("ON_KILL_TIPS", killTips);
        }
    }

    private void UnlockPassiveSkill(List<BFSyncData.UnlcokSkill> skills)
    {
        if (skills == null || skills.Count == 0)
            return;
        BFKingFish kf = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
        // Every unlocked skill opens the selection view on the local player's king fish; an empty
        // or null list returns before that player is looked up.
        for(int i = 0, imax = skills.Count; i < imax; i++)
            kf.uiCtrler.ShowSkillSelectView(skills[i]);
    }

	public void Update()
	{
	    m_listIsForeach = true;
		m_ets.ForEach(t => 
		{
            if (t != null) t.Update();
        });
	    m_listIsForeach = false;
	    // Applies the removals that RemoveEntity queued while the loop above was running.
	    m_etsToDestroy.ForEach(t =>
	    {
	        m_ets.Remove(t);
        });
	    m_etsToDestroy.Clear();
    }

	public BFEntityRunner GetOrAddEntity(int tagId)
	{
		// Linear search by tag. This method adds a runner only when none has the tag, so it never
		// creates a duplicate itself.
		BFEntityRunner et = m_ets.Find(e => { return e.tagId == tagId; });
		if (et == null)
		{
			et = new BFEntityRunner(tagId);
			m_ets.Add(et);
		}
		return et;
	}

    public BFEntityRunner GetEntity(int tagId)
    {
        return m_ets.Find(e => { return e.tagId == tagId; });
    }

	/// <summary>
	/// Removes the runner and then resets its cached data, so CheckIfCreteEntity finds nothing to
	/// rebuild an entity from.
	/// </summary>
	public void DestroyEntity(int tagId)
	{
		BFEntityRunner et = m_ets.Find(e => { return e.tagId == tagId; });
		if (et != null)
		{
			RemoveEntity(et);
			et.OnEntityDestroy();
		}
	}

	public void RemoveEntity(BFEntityRunner et)
	{
	    if (m_listIsForeach)
	    {
	        if (!m_etsToDestroy.Contains(et))
	            m_etsToDestroy.Add(et);
	    }
	    else if (m_ets.Contains(et))
	        m_ets.Remove(et);
	}

    public void RemoveFollowFish(int groupTag)
    {
        // Matches are gathered first because RemoveEntity may remove from m_ets at once, which
        // would shift the indices this loop walks.
        List<BFEntityRunner> destroyEts = new List<BFEntityRunner>();
        for (int i = 0, imax = m_ets.Count; i < imax; i++)
        {
            BFEntityRunner et = m_ets[i];
            if (et.data != null)
            {
                BFSyncData.UnitChildren childUnit = et.data.childUnit;
                if (childUnit != null && childUnit.groupTag == groupTag)
                {
                    destroyEts.Add(et);
                }
            }
        }
        if (destroyEts.Count > 0)
        {
            for(int i = 0, imax = destroyEts.Count; i < imax; i++)
                RemoveEntity(destroyEts[i]);
        }
    }

    /// <summary>
    /// A runner is dropped when its last cached status is Leave, or Dead for a unit other than
    /// KingFish or Robot; those two types stay in the list after dying. A runner with no unit, such
    /// as a follow fish known only by childUnit, is kept on Dead. Removal here skips the deferral
    /// flag and uses RemoveAll for each collected tag.
    /// </summary>
    private void RemoveDestroyedEntity()
	{
	    if (m_ets.Count == 0)
	        return;
        List<int> leaveTags = new List<int>();
        using (List<BFEntityRunner>.Enumerator it = m_ets.GetEnumerator())
	    {
	        while(it.MoveNext())
	        {
		        BFEntityRunner et = it.Current;
		        BFEntitySyncData syncData = et.data;
		        if (syncData != null)
		        {
                    bool destroyet = false;
		            if (syncData.status != null)
		            {
		                int type = syncData.status.type;
		                BFEntityStatus status = (BFEntityStatus)type;
		                if (status == BFEntityStatus.Leave)
		                    destroyet = true;
		                else if (status == BFEntityStatus.Dead)
		                {
		                    if (syncData.unit != null
		                        && syncData.unit.type != BFEntityType.KingFish
		                        && syncData.unit.type != BFEntityType.Robot)
		                        destroyet = true;
		                }
                    }
		            if (destroyet)
		                leaveTags.Add(et.tagId);
		        }
	        }
	    }

		leaveTags.ForEach(tagId =>
	    {
		    m_ets.RemoveAll(et =>
		    {
			    return et.tagId == tagId;
		    });
        });
	}

	/// <summary>
	/// Queues every runner the server marks visible that has no unit data yet, then sends one
	/// request for the whole batch.
	/// </summary>
	private void ReqEntityData()
	{
		if (m_ets.Count == 0)
			return;
		m_ets.ForEach(et =>
		{
            BFEntitySyncData synData = et.data;
            if (synData.isSvrVisible && synData.unit == null)
				BFDataMgr.instance.AddToEntityReqList(et.tagId);
        });
		BFDataMgr.instance.ReqEntityData();
	}

	/// <summary>
	/// Empties both runner lists and the visibility toggles; the singleton itself remains.
	/// </summary>
	public void OnDestroy()
	{
		m_ets.Clear();
	    m_etsToDestroy.Clear();
        m_visibleUpdate.Clear();
    }

	public static BFEntityCtrler instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new BFEntityCtrler();
			return s_instance;
		}
	}
}
