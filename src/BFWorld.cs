/*
 * Owns the scene's live entities in one list and creates, looks up and destroys them. Creation
 * paths build an entity through BFFishFactory, add it to the list and call InitStart. Most also
 * sync the server move and dispatch a BF_ENTITY_EVENT. Update ticks each entity while a flag is
 * set; destroy requests made during that pass are queued and carried out when the pass ends, so
 * the list is not shrunk while it is being walked. Lookups are linear scans by tag, transform or
 * owning king.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BFWorld
{
	/// <summary>
	/// True only while Update is ticking entities; DestroyEntiry and DestroyAllEntiry check it to
	/// choose between removing now and queueing.
	/// </summary>
	private bool m_listIsForeach = false;
	private List<BFEntity>	m_entityList;
	/// <summary>
	/// Entities whose destruction was requested during Update; the queue is drained right after the
	/// pass.
	/// </summary>
	private List<BFEntity>	m_entityToDestroy;

	public BFWorld()
	{
		m_entityList = new List<BFEntity>();
		m_entityToDestroy = new List<BFEntity>();
	}

	#region 客户端创建
	/// <summary>
	/// When tagId is already in the list, the existing entity is returned unchanged, with no type
	/// switch, move sync or event.
	/// </summary>
	public BFEntity CreateEntity(int tagId, BFSyncData.Unit data, BFSyncData.Move move)
	{
		BFEntity  entity = GetEntity(tagId);
		if (entity == null)
		{
			switch (data.type)
			{
			case BFEntityType.KingFish:
			// King and robot share one path; CreateKing registers the player but leaves adding to
			// the list to the code below.
			case BFEntityType.Robot://玩家创建
				entity = CreateKing(tagId, data);
				break;

			case BFEntityType.FollowGroup://跟随鱼
				{
					BFSyncData.GroupInfo groupinfo = data.groupInfo;
					int kingBaseid = groupinfo.kingTag;
					int level = groupinfo.colorId;
					entity = BFFishFactory.instance.CreateFishGroup(tagId, kingBaseid, data.subId, level);
				}
				break;

			case BFEntityType.FishFood:
				entity = BFFishFactory.instance.CreateFishFood(tagId, data.subId);
				break;

			case BFEntityType.Energy:
				entity = BFFishFactory.instance.CreateEnergy(tagId, data.subId);
				break;

			case BFEntityType.Reef:
				entity = BFFishFactory.instance.CreateReef(tagId, data.subId);
				break;

			case BFEntityType.Vortex:
				entity = BFFishFactory.instance.CreateVortex(tagId, data.subId);
				break;

			case BFEntityType.Wormhole:
				entity = BFFishFactory.instance.CreateWormhole(tagId, data.subId);
				break;

			case BFEntityType.NeutralMonster:
				entity = BFFishFactory.instance.CreateNeutralMonster(tagId, data.subId);
				break;

			case BFEntityType.BuffDrop:
				entity = BFFishFactory.instance.CreateBuffDrop(tagId, data.subId);
				break;

			case BFEntityType.Bullet:
				{
					BFKingFish kingFish = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
					// A bullet is built only when the local king auto-fights or the bullet belongs
					// to another team. Otherwise entity stays null and the else branch below logs
					// it.
					if(kingFish.isAutoFight || data.teamId != kingFish.teamId)
					{
						entity = BFFishFactory.instance.CreateBullet(tagId, data.subId);
					}
				}
				break;
			}

			if (entity != null)
			{
				// 加入列表
				m_entityList.Add(entity);

				// The entity is already in the list here, so GetEntity(tagId) finds it from this
				// point on.
				entity.SyncMoveBySvr(move, true);

				// Team, death state and exist time are copied after the move sync and before
				// InitStart.
				entity.teamId = data.teamId;
				entity.isDead = data.isDead;
				entity.existTime = data.existTime;

				// 运行
				entity.InitStart();
				EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.Born, entity);
			}
			else
			{
				GameLogger.LogFormatError("实体找不到 type={0} subId={1}", data.type, data.subId);
			}
		}

		return entity;
	}

	/// <summary>
	/// Builds player info from the sync record with a fixed male gender and empty icon and country,
	/// and creates the fish with the unit's own type. It then registers the BFPlayer and focuses it
	/// for the local player. The entity is not added to m_entityList here.
	/// </summary>
	public BFEntity CreateKing(int tagId, BFSyncData.Unit data)
	{
		BFSyncData.PlayerInfo playerInfo = data.playerInfo;
		string openId = playerInfo.opnenId;
		BFPlayerInfo info = new BFPlayerInfo(openId, playerInfo.nickName, Gender_E.Male, string.Empty, string.Empty, playerInfo.colorId, playerInfo.honorId);
		bool isSelf = IsPlayerSelf(info.openId);
		bool isFocused = isSelf;
		BFEntity entity = BFFishFactory.instance.CreateKingFish(data.type, tagId, data.subId, info.colorId, isSelf, isFocused);
		if (entity != null)
		{
			BFPlayer player = new BFPlayer(info, entity as BFKingFish);
			BFLogicMgr.instance.playCtrler.AddPlayer(player);
			if (isFocused) BFLogicMgr.instance.playCtrler.FocusPlayer(player);
		}
		return entity;
	}

	// 创建本地玩家大鱼
	public BFEntity CreateSelfKing(SpObject args)
	{
		// Builds the local king from a raw server message and the stored local profile. It then
		// registers the fish with BFEntityCtrler under the same tag, with a synthetic KingFish
		// unit marked server-visible, so the runner holds data shaped like a server record.
		int tag = args["unit_refid"].AsInt();
		int baseId = SpObject.AsInt(args, "unit_baseid", 1, false);
		MyInfoMgr myInfo = MyInfoMgr.instance;
		string openId = myInfo.openId;
		string nickName = myInfo.nickName;
		Gender_E gender = (Gender_E)myInfo.gender;
		string headIconUrl = string.Empty;
		string country = string.Empty;
		int colorId = SpObject.AsInt(args, "color_id", 0, false);
		int titleId = 0;
		int teamId = args["team_id"].AsInt();

		BFPlayerInfo info = new BFPlayerInfo(openId, nickName, gender, headIconUrl, country, colorId, titleId);
		BFKingFish entity = CreateKing(info, tag, baseId, BFSyncFrameParser.ParseMove(args)) as BFKingFish;
		// By this point CreateKing has already added the fish, synced its move, run InitStart and
		// dispatched Born.
		entity.uiCtrler.SetActive(false);
		entity.teamId = teamId;
		BFEntityRunner runner = BFEntityCtrler.instance.GetOrAddEntity(tag);
		runner.entity = entity;
		BFSyncData.Unit unit = new BFSyncData.Unit();
		unit.subId = baseId;
		unit.teamId = teamId;
		unit.isDead = false;
		unit.type = BFEntityType.KingFish;
		runner.data.unit = unit;
		runner.data.isSvrVisible = true;

		return entity;
	}
	
	// 创建玩家大鱼
	public BFEntity CreateKing(BFPlayerInfo info, int tagId, int subId, BFSyncData.Move move)
	{
		// Unlike the Unit-based overload, this one always creates the KingFish type and does its
		// own move sync, list add, InitStart and Born event.
		bool isSelf = IsPlayerSelf(info.openId);
		bool isFocused = isSelf;
		BFEntity entity = BFFishFactory.instance.CreateKingFish(BFEntityType.KingFish, tagId, subId, info.colorId, isSelf, isFocused);
		if (entity != null)
		{
			BFPlayer player = new BFPlayer(info, entity as BFKingFish);
			BFLogicMgr.instance.playCtrler.AddPlayer(player);
			if (isFocused) BFLogicMgr.instance.playCtrler.FocusPlayer(player);

			entity.SyncMoveBySvr(move, true);

			// 加入列表
			m_entityList.Add(entity);

			// 运行
			entity.InitStart();
			EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.Born, entity);
		}

		return entity;
	}

	// 跟随鱼只能由绑定到大鱼来创建：1.服务器下发  2.玩家通过订阅门派ID操作创建
	public BFEntity CreateFollowFish(int fishTag, BFSyncData.UnitChildren unit)
	{
		// Creation happens when no entity has this tag or when the entity found is not a
		// BFFollowFish.
		BFFollowFish fish = GetEntity(fishTag) as BFFollowFish;
		if (fish == null)
		{
			// The orbit offset puts offsetY on Y and offsetX on Z, with X fixed at zero.
			Vector3 orbitPos = new Vector3(0, unit.offsetY, unit.offsetX);
			fish = BFFishFactory.instance.CreateFollowFish(fishTag, unit.groupTag, unit.subId, unit.level, orbitPos);
			if (fish != null)
			{
				// This path has no move sync and no Born event; only new fish raise
				// FollowFishBornByFood.
				this.m_entityList.Add(fish as BFFollowFish);
				fish.InitStart();

				// For bubble Tips
				if (unit.isNew)
				{
					EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.FollowFishBornByFood, fish);
					fish.SendAIEvent(BFEntityEventType.FollowFishBornByFood);
					// The appear animation is sent only for fish the player is not focused on.
					if (!fish.isPlayerFocused)
					{
						fish.SendAIEvent(BFEntityEventType.FollowFishAppearAni);
					}
				}	
			}
		}
		return fish;
	}
	#endregion

	private bool IsPlayerSelf(string openid)
	{
		// String == compares the open ids ordinally.
		return openid == MyInfoMgr.instance.openId;
	}

	#region 数据
	public BFEntity GetEntity(int tagId)
	{
		// Linear scan that returns the first match, so duplicate tags resolve to the earliest
		// entry.
		for (int i = 0, max = m_entityList.Count; i < max; ++i)
		{
			BFEntity entity = m_entityList[i];
			if (entity.tagId == tagId)
			{
				return entity;
			}
		}
		return null;
	}

	public List<BFEntity> GetEntityList()
	{
		// Returns the live list itself, not a copy.
		return m_entityList;
	}

	public List<BFFish> GetFishes()
	{
		List<BFFish> fishes = new List<BFFish>();
		m_entityList.ForEach((BFEntity et) => {
			// Keeps every entity whose runtime type derives from BFFish.
			if (et as BFFish != null)
			{
				fishes.Add(et as BFFish);
			}
		});
		return fishes;
	}

	public List<BFFish> GetEnemy()
	{
		BFKingFish king = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
		List<BFFish> fishes = new List<BFFish>();
		m_entityList.ForEach((BFEntity et) => {
			var fish = et as BFFish;
			// Enemies are living fish whose team differs from the local king's team.
			if (fish != null && fish.isDead == false && fish.teamId != king.teamId)
			{
				fishes.Add(fish);
			}
		});
		return fishes;
	}


	public BFEntity GetEntityByTransform(Transform trans)
	{
		for (int i = 0, max = m_entityList.Count; i < max; ++i)
		{
			BFEntity entity = m_entityList[i];
			if (entity.trans == trans)
			{
				return entity;
			}
		}
		return null;
	}

	// 通过门派ID获取对应的大鱼
	public BFKingFish GetKingFishByGroupTag(int groupTag)
	{
		for (int i = 0, max = m_entityList.Count; i < max; ++i)
		{
			BFEntity entity = m_entityList[i];
			// Only king and robot entries are searched; the tag is looked for in each one's
			// groups.
			if (entity.type == BFEntityType.KingFish || entity.type == BFEntityType.Robot)
			{
				BFKingFish fish = entity as BFKingFish;
				BFFollowGroup group = fish.groups.Find((BFFollowGroup g) => {
					return g.tagId == groupTag;
				});
				if (group != null)
				{
					return fish;
				}
			}	
		}
		return null;
	}

	// 通过跟随鱼ID获取对应的大鱼
	public BFKingFish GetKingFishByFollowFishTag(int followFishTag)
	{
		for (int i = 0, max = m_entityList.Count; i < max; ++i)
		{
			BFEntity entity = m_entityList[i];
			if (entity.type == BFEntityType.KingFish || entity.type == BFEntityType.Robot)
			{
				BFKingFish fish = entity as BFKingFish;
				BFFollowGroup group = fish.groups.Find((BFFollowGroup g) => {
					return g.ContainFish(followFishTag);
				});
				if (group != null)
				{
					return fish;
				}
			}	
		}
		return null;
	}

	public IEnumerator GetEnumerator(BFEntityType type)
	{
		// count is read when the first item is requested, so entities appended later are not
		// yielded, and the scan runs lazily as the caller moves next.
		int i = 0, count = m_entityList.Count;
		while (i < count)
		{
			BFEntity entity = m_entityList[i];
			if (entity != null && entity.type == type)
				yield return entity;
			i++;
		}
	}
	#endregion

	#region Destroy and Update
	public void DestroyEntiry(int tagId)
	{
		BFEntity entity = GetEntity(tagId);
		if (entity != null)
		{
			DestroyEntiry(entity);
		}
	}

	public void DestroyEntiry(BFEntity entity)
	{
		// Inside Update the entity is only queued; Update destroys it after the pass.
		if (m_listIsForeach)
		{
			m_entityToDestroy.Add(entity);
		}
		else
		{
			// The Contains check turns a repeated destroy, such as a duplicate in the queue, into
			// a no-op.
			if (m_entityList.Contains(entity))
			{
				m_entityList.Remove(entity);
				entity.Destroy();
				// Destroy runs before the Dead event is dispatched.
				EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.Dead, entity);
			}
		}
	}
	

	public void DestroyAllEntiry()
	{
		if (m_listIsForeach)
		{
			// During Update every entity is queued and then removed after the pass.
			m_entityList.ForEach((BFEntity t) => {
				m_entityToDestroy.Add(t);
			});
		}
		else
		{
			// Walks from the end, so each removal leaves the indices still to visit unchanged.
			for (int i = m_entityList.Count; i > 0; --i)
			{
				DestroyEntiry(m_entityList[i - 1]);
			}
			// Runs after the loop; each entity has already been removed by DestroyEntiry.
			m_entityList.Clear();
		}
	}

	public void Update()
	{
		m_listIsForeach = true;
		m_entityList.ForEach((BFEntity t) => {
			// Null entries are skipped.
			if (t == null) return;
			t.Update();
		});
		// The flag is cleared before the queue is drained, so DestroyEntiry removes at once
		// instead of queueing again.
		m_listIsForeach = false;
		m_entityToDestroy.ForEach((BFEntity t) => {
			DestroyEntiry(t);
		});
		m_entityToDestroy.Clear();
	}
	#endregion
}
