/*
 * Owns one tagged entity's cached sync state and its live BFEntity, applying server frame data to
 * both. LogicUpdate fills the BFEntitySyncData cache and forwards each change to the entity when
 * one exists. Creation can lag, because CreateEntity builds the entity only while IfNeedToShow
 * holds, and Update retries it every tick from the cached unit or childUnit. Visibility changes
 * can hand the runner back to BFEntityCtrler for removal, and OnEntityDestroy wipes the cache so
 * nothing is rebuilt.
 */
using System.Collections.Generic;

public class BFEntityRunner
{
	private int m_tagId;
	/// <summary>
	/// Created in the constructor and never replaced, so callers of data always get a non-null
	/// cache.
	/// </summary>
	private BFEntitySyncData m_datas;
	/// <summary>
	/// Null until created, and may point to an entity whose isDestroyed is set; most uses check
	/// both.
	/// </summary>
	private BFEntity m_entity;

	#region -------------------- init --------------------

	public BFEntityRunner(int tagId)
	{
		m_tagId = tagId;
		m_datas = new BFEntitySyncData();
	}

	#endregion

	#region -------------------- logic update --------------------

	/// <summary>
	/// Moves are applied before creation so that m_datas.move already holds this frame's position
	/// when CreateEntity passes it to the world and IfNeedToShow tests it.
	/// </summary>
	public void LogicUpdate(BFEntityFrameData data)
	{
        if (data == null)
            return;
        // 移动
		UpdateMove(data.moves);
        // 创建/复活
		CreateEntity(data);
        CreateFollowFish(data.childUnit);
        // 技能行为
		SkillAction(data.actions);
        // 属性修改
        UpdateAttribute(data.attributes);
        // 状态同步
        UpdateStatus(data.status);
        // 合体
        UpdateSynthesis(data.synthesis);
        // 增益/减益
        UpdateBuff(data.buffs);
        // 升级
        UpdateLevel(data.levels);
        // 挂机
        AutoFight(data.autoFight);
	}

    #endregion

    #region -------------------- set visible --------------------

    /// <summary>
    /// With a live entity, hiding destroys it unless its type is globally visible in the scene; in
    /// that case nothing changes. With no live entity, hiding a FollowGroup unit first removes the
    /// runners whose childUnit.groupTag equals this tag, then this runner removes itself from the
    /// controller, deferred if the controller is mid-Update.
    /// </summary>
    public void UpdateVisible(bool visible)
    {
        m_datas.isSvrVisible = visible;
        if (m_entity != null && !m_entity.isDestroyed)
        {
            if (!visible)
            {
                if (!BFCommon.IsGlobalVisibledInScene(m_entity.type))
                {
                    m_entity.isServerVisible = visible;
                    BFLogicMgr.instance.world.DestroyEntiry(m_entity);
                }
            }
            else
                m_entity.isServerVisible = visible;
        }
        else if (!visible)
        {
            if(data.unit != null && data.unit.type == BFEntityType.FollowGroup)
            {
                BFEntityCtrler.instance.RemoveFollowFish(tagId);
            }
            BFEntityCtrler.instance.RemoveEntity(this);
        }
    }

    #endregion

    #region -------------------- move update --------------------

    /// <summary>
    /// Each move overwrites the cache, so after the loop the cached move and isClientLogicVisible
    /// reflect the last move of the frame, while the entity receives every move in order.
    /// </summary>
    private void UpdateMove(List<BFSyncData.Move> frameMoves)
	{
		if (frameMoves == null || frameMoves.Count == 0)
			return;
		for (int i = 0, imax = frameMoves.Count; i < imax; ++i)
		{
			BFSyncData.Move move = frameMoves[i];
		    m_datas.move = BFSyncData.Move.Copy(move);
		    m_datas.isClientLogicVisible = BFLogicMgr.instance.camCtrler.IsInClientLogicView(move.pos);
		    if (m_entity != null)
		    {
		        BFServerMoveData svrMove = ParseSvrMoveData(move);
		        if (move.sTime > 0)
		        {
		            float delay = BFRoomSyncTime.instance.delayTime;
                }
                m_entity.SyncMove(svrMove);
			}
		}
	}

	private static BFServerMoveData ParseSvrMoveData(BFSyncData.Move move)
	{
		return new BFServerMoveData(move.type
			, move.pos
			, move.vec
			, move.speed
			, move.costTime);
	}

	#endregion

	#region -------------------- create entity --------------------

	/// <summary>
	/// Acts only when the frame carries a unit. An existing entity is resynced to this frame's
	/// newest move, which is null when the frame had no moves.
	/// </summary>
	private void CreateEntity(BFEntityFrameData frame)
	{
		if (frame.unit != null)
		{
			m_datas.unit = frame.unit;
			UpdateSelfVisible();
			if (m_entity == null)
			{
			    CreateEntity();
			}
			else
			{
				entity.SyncMoveBySvr(frame.GetLastestMove(), true);
			}
		}
	}

	/// <summary>
	/// Returning early is not final: Update calls CheckIfCreteEntity each tick while m_entity is
	/// null, so creation is retried once the unit is global or its last move enters the client
	/// view.
	/// </summary>
	private void CreateEntity()
	{
        if (!IfNeedToShow())
            return;
        // 获取最新的动作
        m_entity = BFLogicMgr.instance.world.CreateEntity(m_tagId
            , m_datas.unit, m_datas.move);
	    // Cached status and attributes are replayed so that an entity created late matches what
	    // earlier frames already reported.
	    UpdateStatusByCache();
	    // 这里要更新下大小,否则拉高分辨率的时候会变小
	    if(m_datas.attribute != null)
	        m_datas.attribute.ForEach(atr => UpdateAttribute(atr));
    }

	/// <summary>
	/// Only ever sets the flag to true: units on the local king fish's team count as server-visible
	/// even when the server has not marked them.
	/// </summary>
	private void UpdateSelfVisible()
	{
	    if (m_datas.isSvrVisible)
            return;
        var unit = m_datas.unit;
        if (unit == null)
            return;
	    if (unit.teamId == BFLogicMgr.instance.playCtrler.localPlayer.kingFish.teamId)
	        m_datas.isSvrVisible = true;
	}

    /// <summary>
    /// Of the cached status, only WormholeJump is replayed, and only on a live BFFish.
    /// </summary>
    private void UpdateStatusByCache()
    {
        if (m_entity == null)
            return;
        if(m_datas.status != null)
        {
            int type = m_datas.status.type;
            BFEntityStatus status = (BFEntityStatus)type;
            if (status == BFEntityStatus.WormholeJump)
            {
                BFFish fish = m_entity as BFFish;
                if(fish != null && !fish.isDestroyed)
                {
                    fish.OnWormholeJump();
                }
            }
        }
    }

	#endregion

	#region -------------------- create follow fish --------------------

	private void CreateFollowFish(BFSyncData.UnitChildren unit)
	{
		if (unit != null)
		{
            m_datas.childUnit = unit;
            CreateFollowFish();
		}
	}

	/// <summary>
	/// Rebuilds when the entity is missing or destroyed, using whatever childUnit is cached.
	/// </summary>
	private void CreateFollowFish()
	{
		if (m_entity == null || m_entity.isDestroyed)
		{
			BFSyncData.UnitChildren data = m_datas.childUnit;
			m_entity = BFLogicMgr.instance.world.CreateFollowFish(m_tagId, data);
		}
	}

	#endregion

	#region -------------------- skill action --------------------

	/// <summary>
	/// Every action goes to a live fish in order; only the last one stays cached.
	/// </summary>
	private void SkillAction(List<BFSyncData.SkillAction> actions)
	{
		if (actions == null || actions.Count == 0)
			return;
		for (int i = 0, imax = actions.Count; i < imax; ++i)
		{
			BFSyncData.SkillAction act = actions[i];
            m_datas.action = act;
			int skillId = act.skillId;
			BFFish fish = m_entity as BFFish;
			if (fish != null && !fish.isDestroyed)
			{
				fish.OnSkillAction(act);
			}
		}
	}

	#endregion

	#region -------------------- attribute --------------------

	/// <summary>
	/// The whole list is cached before it is applied. The cache grows with every frame, and
	/// CreateEntity replays it in order, so the latest value of each attribute wins.
	/// </summary>
	private void UpdateAttribute(List<BFSyncData.Attribute> frameAttr)
	{
		if (frameAttr == null || frameAttr.Count == 0)
		    return;
        CacheAtrData(frameAttr);
		for (int i = 0, imax = frameAttr.Count; i < imax; ++i)
		{
			BFSyncData.Attribute atrData = frameAttr[i];
			UpdateAttribute(atrData);
		}
	}

    private void CacheAtrData(List<BFSyncData.Attribute> frameAttr)
    {
        if(m_datas.attribute == null)
            m_datas.attribute = new List<BFSyncData.Attribute>();
        m_datas.attribute.AddRange(frameAttr);
    }

	/// <summary>
	/// Attributes reach only BFFish entities; other types just keep them in the cache.
	/// </summary>
	private void UpdateAttribute(BFSyncData.Attribute atr)
	{
		if (atr.kv == null || atr.kv.Count <= 0)
			return;
		BFFish fish = m_entity as BFFish;
		if (fish != null)
		{
			foreach (var kv in atr.kv)
			{
				UpdateAttribute(fish, kv.Key, kv.Value);
			}
		}
	}

	/// <summary>
	/// Damage and HpRecover are ignored here. Mp raises an event and needs no field on the fish.
	/// </summary>
	private void UpdateAttribute(BFFish fish, SyncAtrType type, int value)
	{
		switch (type)
		{
			case SyncAtrType.MoveSpeed:
			    // The server sends speed in thousandths: 1500 becomes 1.5f and is passed through
			    // BFFloat before being stored as both sync and local speed.
			    float speed = (float)(BFFloat)(value * 0.001f);
			    fish.syncSpeed = speed;
			    fish.localSpeed = speed;
				break;
			case SyncAtrType.Damage:
				break;
			case SyncAtrType.Hp:
                fish.hp = value;
			    if (fish.type == BFEntityType.FollowFish)
			        fish.BeAttacked(-1);
				break;
			case SyncAtrType.HpRecover:
				break;
			case SyncAtrType.Mp:
                EventDispatcher.instance.DispatchEvent("SKILL_ACCSPD_ENERGY_CHANGE", value);
				break;
			case SyncAtrType.Score:
			    fish.score = value;
				break;
			case SyncAtrType.Level:
				fish.LevelUp(value);
				break;
            case SyncAtrType.Exp:
                fish.exp = value;
                break;
            case SyncAtrType.HpMax:
                fish.hpMax = value;
                break;
            case SyncAtrType.Gene:
                fish.gene = value;
                break;
		}
	}

	#endregion

    #region -------------------- status --------------------

	/// <summary>
	/// Statuses are cached one by one, so m_datas.status ends as the last one, which
	/// BFEntityCtrler.RemoveDestroyedEntity reads.
	/// </summary>
	private void UpdateStatus(List<BFSyncData.Status> status)
	{
		if (status == null || status.Count == 0)
			return;
		status.ForEach(st =>
		{
		    m_datas.status = st;
            UpdateStatus(st);
		});			
	}

	/// <summary>
	/// Does nothing without an entity; the cached status still drives removal and replay.
	/// </summary>
	private void UpdateStatus(BFSyncData.Status st)
	{
		BFEntityStatus status = (BFEntityStatus)st.type;
		BFEntity et = m_entity;
		if (et != null)
		{
			switch( status )
			{
				case BFEntityStatus.Leave:
					BFLogicMgr.instance.world.DestroyEntiry(et);
					break;
				case BFEntityStatus.Dead:
				    if (et.type == BFEntityType.KingFish
				        || et.type == BFEntityType.Robot)
				    {
				        BFKingFish fish = et as BFKingFish;
				        if (fish != null)
				        {
				            fish.Die();
				            BFPlayer p = BFLogicMgr.instance.playCtrler.GetPlayer(fish);
				            p.OnDead();
				        }
				    }
				    else if (et.type == BFEntityType.FollowFish)
				    {
				        BFFish fish = et as BFFish;
				        if (fish != null)
				        {
				            fish.Die();
				        }
                    }
                    else if (et.type == BFEntityType.FishFood
                             || et.type == BFEntityType.Energy
                             || et.type == BFEntityType.BuffDrop)
                    {
                        int killTag = st.killerTag;
                        if (killTag > 0)
                        {
                            BFFish fish = BFLogicMgr.instance.world.GetEntity(killTag) as BFFish;
                            if (fish != null)
                            {
                                fish.EatEnd();
                                if (fish.isPlayerFocused)
                                {
                                    string audioName = et.type == BFEntityType.FishFood ? "eat_food_normal.ogg" : "eat_food_advanced.ogg";
                                    AudioManager.instance.Play(audioName, false, false, 1, 1f, true);
                                }
                            }
                        }
                        BFLogicMgr.instance.world.DestroyEntiry(et);
                    }
                    else if (et.type == BFEntityType.Vortex)
                    {
                        BFVortex fish = et as BFVortex;
                        if (fish != null)
                        {
                            fish.Die();
                        }
                    }
                    else
                    {
                        BFLogicMgr.instance.world.DestroyEntiry(et);
                    }
				    break;
                case BFEntityStatus.Reborn:
                    BFKingFish newFish = et as BFKingFish;
                    if (newFish != null)
                    {
                        newFish.Reborn();
                        BFPlayer p = BFLogicMgr.instance.playCtrler.GetPlayer(newFish);
                        p.OnReborn();
                    }
                    break;
                case BFEntityStatus.EnterWormhole:
                    BFFish enterWormholeFish = et as BFFish;
                    if(enterWormholeFish != null)
                    {
                        enterWormholeFish.OnEnterWormhole();
                    }
                    break;
                case BFEntityStatus.WormholeJump:
                    BFFish jumpWormholeFish = et as BFFish;
                    if (jumpWormholeFish != null)
                    {
                        jumpWormholeFish.OnWormholeJump();
                    }
                    break;
                case BFEntityStatus.LeaveWormhole:
                    BFFish leaveWormholeFish = et as BFFish;
                    if (leaveWormholeFish != null)
                    {
                        leaveWormholeFish.OnLeaveWormhole();
                    }
                    break;
                case BFEntityStatus.VortexSwallow:
                    BFFish vsFish = et as BFFish;
                    if (vsFish != null)
                    {
                        vsFish.OnVortexSwallow();
                    }
                    break;
			}
		}
	}

    #endregion

    #region -------------------- synthesis --------------------

	private void UpdateSynthesis(List<BFSyncData.Synthesis> synthesis)
	{
		if (synthesis == null || synthesis.Count == 0)
			return;
		synthesis.ForEach(s =>
		{
		    UpdateSynthesis(s.tagA, s.tagB, s.tagC);
		});
	}

    /// <summary>
    /// tagA and tagB are merged into this runner's follow fish. If any of the three is missing, the
    /// two sources are destroyed and no animation plays.
    /// </summary>
    private void UpdateSynthesis(int tagA, int tagB, int tagC)
    {
        BFWorld world = BFLogicMgr.instance.world;
        BFFollowFish fishA = world.GetEntity(tagA) as BFFollowFish;
        BFFollowFish fishB = world.GetEntity(tagB) as BFFollowFish;
        BFFollowFish fishC = m_entity as BFFollowFish;
        if (fishA == null || fishB == null || fishC == null)
        {
            world.DestroyEntiry(fishA);
            world.DestroyEntiry(fishB);
            return;
        }
        // start synthesis
        fishC.SendAIEvent(BFEntityEventType.SynthesisAniStart);
        // Midpoint of the sources: A at (0,0,0) and B at (2,4,0) give (1,2,0).
        UnityEngine.Vector3 roundPos = (fishA.moveNow.pos + fishB.moveNow.pos) * 0.5f;
        fishA.PlaySynthesisEff(roundPos,
            param => { BFLogicMgr.instance.world.DestroyEntiry(fishA);});
        // B's callback finishes the merge, moving C to the midpoint and sending the end event; A's
        // callback only destroys A.
        fishB.PlaySynthesisEff(roundPos, param => {
            BFLogicMgr.instance.world.DestroyEntiry(fishB);
            fishC.SyncMoveByClient(roundPos);
            fishC.SendAIEvent(BFEntityEventType.SynthesisAniEnd);
        });
    }

    #endregion

    #region -------------------- buff --------------------

    /// <summary>
    /// The event is dispatched for every buff even when no live fish exists.
    /// </summary>
    private void UpdateBuff(List<BFSyncData.Buff> buffs)
    {
        if (buffs == null || buffs.Count == 0)
            return;
        buffs.ForEach(buff =>
        {
            EventDispatcher.instance.DispatchEvent("BUFF_STATUS_CHANGE", m_tagId, buff.buffId, buff.status);
            BFFish fish = m_entity as BFFish;
            if (fish != null && !fish.isDestroyed)
            {
                fish.OnBuffChange(buff.buffId, buff.status, buff.tag);
            }
        });
    }

    #endregion

    #region -------------------- level --------------------

    /// <summary>
    /// Each level is applied in order, and only to follow fish.
    /// </summary>
    private void UpdateLevel(List<BFSyncData.Level> lvls)
    {
        if (lvls == null || lvls.Count == 0)
            return;
        lvls.ForEach(lvl =>
        {
            BFFollowFish fish = m_entity as BFFollowFish;
            if (fish != null)
            {
                fish.LevelUp(lvl.level);
            }
        });
    }

    #endregion

    #region -------------------- auto fight --------------------

    private void AutoFight(BFSyncData.AutoFight auto)
    {
        if(auto != null)
        {
            EventDispatcher.instance.DispatchEvent("ON_AUTO_FIGHT_STATE_CHANGE", auto.autoFight);
        }
    }

    #endregion

    public void Update()
    {
        CheckIfCreteEntity();
        if (m_entity != null && !m_entity.isDestroyed)
            m_entity.Update();
    }

    /// <summary>
    /// A cached unit takes priority; childUnit is used only when no unit has arrived.
    /// </summary>
    private void CheckIfCreteEntity()
    {
        if (m_entity == null)
        {
            if (m_datas.unit != null)
            {
                CreateEntity();
            }
            else if (m_datas.childUnit != null)
            {
                CreateFollowFish();
            }
        }
    }

    /// <summary>
    /// Globally visible unit types are always shown. Otherwise the last cached move must lie in the
    /// client view, and with no move the answer is false.
    /// </summary>
    public bool IfNeedToShow()
    {
        if (m_datas.unit != null
            && BFCommon.IsGlobalVisibledInScene(m_datas.unit.type))
            return true;
        if (m_datas.move != null)
            return BFLogicMgr.instance.camCtrler.IsInClientLogicView(m_datas.move.pos);
        return false;
    }

    /// <summary>
    /// Clears every cached field that CheckIfCreteEntity or IfNeedToShow reads, so the next Update
    /// does not recreate the entity; isClientLogicVisible and isAthletic keep their values.
    /// </summary>
    public void OnEntityDestroy()
	{
		m_datas.unit = null;
        m_datas.childUnit = null;
        m_datas.move = null;
		m_datas.action = null;
        m_datas.status = null;
        m_datas.attribute = null;
        m_datas.isSvrVisible = false;
	    m_entity = null;
    }

    public int tagId { get { return m_tagId; } }
	public BFEntitySyncData data { get { return m_datas; } }
	public BFEntity entity
	{
		get { return m_entity; }
		set { m_entity = value; }
	}
}
