/*
 * Manages a group of follower fish that moves and fights as one entity, trailing its king fish at
 * an offset. Adding or removing fish re-runs the layout: it sets the group radius, places fish on
 * a diamond-shaped grid sorted by level, and hands each fish its aligned offset. The king is then
 * told to refresh its own radius. Server and client move syncs snap every fish to its slot, and
 * attack, vortex, wormhole, focus and hide events are passed on to each fish. Skills come from the
 * first fish once the list is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFFollowGroup : BFFish
{
	// 跟随者信息
	private BFKingFish m_king;
	private List<BFFollowFish> m_fishList;
	/// <summary>
	/// Offset handed to the follow-king movement; kept so it can be reset without building a new
	/// movement.
	/// </summary>
	private Vector3 m_alignPosToKing;//鱼群整体相对于主鱼的的对齐位置
	/// <summary>
	/// Only overwritten when a fish is added, so after a removal the next layout still uses the
	/// offset from the last addition.
	/// </summary>
	private Vector3 m_firstAlignPos;   //第一条鱼相对于主鱼的对齐位置（加入时的值）
	private BFMoveFollowKing m_mv;
	private BFFollowGroupCfgItem m_cfg;
	private BFFishState m_cacheBackState;

	private bool m_hasInitSkill = false;

	#region 生命期

	public BFFollowGroup(Transform trans, int tagId, int subId)
		: base(trans, tagId, subId)
	{
		m_type = BFEntityType.FollowGroup;
	}

	public void Init(
		BFKingFish king,
		BFFollowGroupCfgItem cfg, int colorId)
	{
		m_king = king;
		m_cfg = cfg;
		m_colorId = colorId;

		if (m_king != null)
		{
			this.isPlayerSelf = m_king.isPlayerSelf;
			this.isPlayerFocused = m_king.isPlayerFocused;
			m_isAutoFight = m_king.isAutoFight;
		}
		else
		{
			this.isPlayerSelf = false;
			this.isPlayerFocused = false;
		}

		m_fishList = new List<BFFollowFish>();
		m_ai = BFFishAIMgr.instance.CreateAI(this, m_cfg.aiFile);
		if (king != null)
		{
			m_attAniTime = king.hitTime;
		}
		m_baseSpeed = cfg.moveSpd;
	}

	public override void InitStart()
	{
		base.InitStart();
		if (!BFCommon.IsPlayerSelfTeam(teamId))
		{
			// Registered only for groups outside the player's own team, but Destroy removes the
			// group from the touch controller in every case.
			BFLogicMgr.instance.touchCtrler.AddEntity(this);
		}
    
    if (m_king != null)
    {
      moveTarget.rot = m_king.moveNow.pos - moveNow.pos;
      if (m_king.isHidden) Hide(true);
    }
	}

	protected override void InitSkills()
	{
		// Runs at most once successfully. With no fish yet it returns without setting the flag, so
		// AddFish can retry later.
		if (m_hasInitSkill)
		{
			return;
		}

		if (m_fishList.Count == 0)
		{
			return;
		}
		// 取第一条鱼的技能。当前保证一个星球的鱼种一致。
		var fish = m_fishList[0];
		var cfg = fish.cfg;
		var skills = cfg.activeSkills;
		for (int i = 0, imax = skills.Length; i < imax; ++i)
		{
			m_skillOwner.AddSkill(skills[i], 1);
		}
		skills = cfg.passiveSkills;
		for (int i = 0, imax = skills.Length; i < imax; ++i)
		{
			m_skillOwner.AddSkill(skills[i], 1);
		}
		m_hasInitSkill = true;
	}

	public override void Destroy()
	{
		base.Destroy();
		BFLogicMgr.instance.touchCtrler.RemoveEntity(this);

		// 销毁自己的所有鱼
		if (m_fishList != null)
		{			
			// Tags are gathered before any entity is destroyed, so the walk over m_fishList ends
			// before destruction begins.
			List<int> tags = new List<int>();
			m_fishList.ForEach((BFFollowFish fish) => { tags.Add(fish.tagId); });
			tags.ForEach((int tag) => { BFLogicMgr.instance.world.DestroyEntiry(tag); });
			m_fishList.Clear();
		}

    if (m_king != null) m_king.RemoveGroup(this);
	}

	#endregion

	#region move

	public override void SyncMoveBySvr(BFServerMoveData move, bool ifSyncSvrSpeed = false)
	{
		base.SyncMoveBySvr(move, ifSyncSvrSpeed);

		// 多个跟随鱼，强制它们调整位置。防止因插值，出现很长时间的诡异行动
		m_fishList.ForEach((BFFollowFish fish) => { if (fish != null) fish.JumpToPosInGroup(); });
	}

	public override void SyncMoveByClient(BFClientMoveData move)
	{
		base.SyncMoveByClient(move);

		m_fishList.ForEach((BFFollowFish fish) => { if (fish != null) fish.JumpToPosInGroup(); });
	}

	#endregion

	#region 跟随鱼处理
	/// <summary>
	/// Duplicates are not checked; adding the same fish twice gives it two layout slots.
	/// GroupFirstFish fires whenever the count becomes exactly one.
	/// </summary>
	public void AddFish(BFFollowFish fish)
	{
		if (fish != null)
		{
			m_fishList.Add(fish);
			UpdateGroup(true);

			// 逻辑补偿机制：如果初始化技能没成功(比如没在世界创建之前调用)，那么可以再让鱼加进来的时候尝试重新创建技能
			InitSkills();

		  if (m_fishList.Count == 1)
		  {
		    EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.GroupFirstFish, this);
		  }
		}
	}

	public void RemoveFish(BFFollowFish fish)
	{
		if (fish != null && m_fishList.Contains(fish))
		{
			m_fishList.Remove(fish);
			UpdateGroup(false);
		}

		// Checked even when the fish was not a member, so each call on an empty group fires
		// GroupClear again.
		if (m_fishList.Count == 0)
		{
		  EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.GroupClear, this);
		}
	}

	// 更新鱼的跟随位置
	public void UpdateGroup(bool addFish)
	{
		UpdateGroupInfo(addFish);

		if (m_king != null && !m_king.isDestroyed)
		{
			m_king.UpdateGroup(BFEntityEventType.RadiusUpdate);
		}
	}

	private void UpdateGroupInfo(bool addFish)
	{
		// The grid side is the smallest n with n*n >= count. For 5 fish: 1, then 2, then 3. With a
		// largest fish radius of 1 and an interval of 0.5, unitR=2 and unitSpace=2.5, so r =
		// 2*2.5*1.414 + 2 = 9.07 and the radius is 4.535.
		int count = m_fishList.Count;
		// 按等边平行四边形布局，计算当前鱼跟随鱼王、群体的半径
		int lineCount = 1;
		while (count > lineCount * lineCount)
		{
			lineCount++;
		}
		// 计算当前多边形的半径
		float unitR = GetMaxRadius() * 2;
		float unitSpace = unitR + m_cfg.intervel;
		float r = (lineCount-1) * unitSpace;
		if (lineCount > 1)
		{
			r *= 1.414f;
		}
		r += unitR;
		m_radius = r * 0.5f;
		// The radius is still updated for an empty group, and it is based on a largest radius of
		// zero.
		if (count == 0)
		{
			return;
		}

		if (count == 1)
		{
			BFFollowFish fish = m_fishList[0];
			fish.UpdateOffset(Vector3.zero);
			if (fish.hasInitMove)
			{
				fish.UpdateAlignPos(Vector3.zero);
			}
			else
			{
				fish.InitMoveInfo(Vector3.zero);
			}
			m_firstAlignPos = Vector3.zero;
			return;
		}

		// dRow runs along the group's forward axis. dLine is the same vector turned 90 degrees
		// about the x axis.
		Vector3 dRow = m_trans.forward * unitSpace * 1.414f;
		Vector3 dLine = Quaternion.Euler(90f, 0f, 0f) * dRow;
		List<Vector3> positions = new List<Vector3>();
		Vector3 leader = m_trans.position;
		Vector3 dLeader = leader + Quaternion.Euler(m_trans.eulerAngles) * m_firstAlignPos;
		positions.Add(dLeader); // 添加自己的位置
		Vector3 cur1stPos = dLeader - (lineCount - 1) * 0.5f * dRow;
		// Moves the group's transform to the first grid cell. Later offsets are measured from this
		// point.
		m_trans.position = cur1stPos; // 设置自己的鱼队等边单元图形的中心考虑误差闭合到等边单元的第一个鱼的位置

		// Ring cur adds 2*cur-1 slots: one centre slot and symmetric pairs for j>1. With the
		// leader slot, rings up to cur give cur*cur slots in total, and the loop stops once that
		// is at least count. For 5 fish it reaches cur=3 and 9 slots, so positions[i] exists for
		// every i < count.
		int cur = 2;
		while (true)
		{
			Vector3 cur1stPos2 = dLeader - 0.5f * dRow * (cur - 1);
			for (int j = cur; j > 0; j--)
			{
				if (j != cur)
				{
					cur1stPos2 -= 0.5f * dRow;
				}

				if (j > 1)
				{
					Vector3 offset = (j - 1) * 0.5f * dLine;
					positions.Add(cur1stPos2 + offset);
					positions.Add(cur1stPos2 - offset);
				}
				else
				{
					positions.Add(cur1stPos2);
				}
			}

			if (count > cur * cur)
			{
				cur++;
				continue;
			}
			else
			{
				break;
			}
		}

		// 为了完全贴合课程，鱼的排序按等级排序 
		m_fishList.Sort((BFFollowFish a, BFFollowFish b) =>
			{
				var res = b.level.CompareTo(a.level);
				if (res == 0) res = a.tagId.CompareTo(b.tagId);
				return res;
			});
		
		for (int i = 0; i < count; ++i)
		{
			BFFollowFish fish = m_fishList[i];
			// The world offset is rotated back by the group's orientation, so alignPos is in the
			// group's local frame.
			Vector3 alignPos = Quaternion.Inverse(Quaternion.Euler(m_trans.eulerAngles)) * (positions[i]-cur1stPos); // 为避免 fish 对齐 move 计算浮点，所以这样计算； 变相是：(positions[i] - dLeader)
			// Fish that have not moved yet are initialised with the offset; the rest only have it
			// updated.
			if (fish.hasInitMove)
			{
				fish.UpdateAlignPos(alignPos);
			}
			else
			{
				fish.InitMoveInfo(alignPos);
			}
			// 新增最初的第一条鱼的相对头领鱼的 align 位置数据，用来下一次鱼群添加另外鱼的时候提高相对，一定要在移动之前设置这个值
			if (addFish && i == 0)
			{
				m_firstAlignPos = alignPos;
			}
		}
	}

	// 张嘴开始
	public void BiteStart(int beAttTag)
	{
		// 主人逻辑不计算
		if (isPlayerSelf || m_fishList.Count == 0)
		{
			return;
		}

		var beAttFish = BFLogicMgr.instance.world.GetEntity(beAttTag) as BFFish;
		if (beAttFish == null || beAttFish.isDestroyed)
		{
			return;
		}

		if (beAttFish.type == BFEntityType.FollowGroup)
		{
			var beAttGroup = beAttFish as BFFollowGroup;
			var fishes = beAttGroup.followFishes;
			// If the target group has no fish, no follower attacks at all.
			int beAttFishCount = fishes.Count;
			if (beAttFishCount > 0)
			{
				// 必须要攻击到目标群体中不同的鱼身上，否则会发起静态攻击
				for (int i = 0; i < m_fishList.Count; ++i)
				{
					var fish = m_fishList[i];
					// 此处下标改成%，攻击到目标群体中不同的鱼
					var beAttFollowFish = fishes[i % beAttFishCount];
					// 取被攻击 fish 的中心为攻击目标(主鱼)
					fish.OnAttackHit(beAttFollowFish.moveNow.pos, fish.radius + beAttFollowFish.radius);
				}
			}
		}
		else
		{
			var pos = beAttFish.moveNow.pos;
			for (int i = 0; i < m_fishList.Count; ++i)
			{
				var fish = m_fishList[i];

				// 目标位置是当前的鱼加上目标的 radius
				fish.OnAttackHit(pos, fish.radius + beAttFish.radius);
			}
		}
	}

	// 张嘴结束
	public void BiteEnd()
	{
		AttackBack();
	}

	// 攻击归位
	public override void AttackBack()
	{
		// Sets the return state and re-activates the move controller before each follower gets its
		// own attack-back call.
		m_state = BFFishState.AttBack;

		moveCtrler.Active(true);

		for (int i = 0; i < m_fishList.Count; ++i)
		{
			var fish = m_fishList[i];
			fish.OnAttackBack();
		}
	}

	// 被攻击
	public override void BeAttacked(int attackerTag)
	{
		var fish = BFLogicMgr.instance.world.GetEntity(attackerTag) as BFFish;
		if (fish != null && !fish.isDestroyed)
		{
			BFTargetFocusInfo focusInfo = new BFTargetFocusInfo();
			focusInfo.type = BFTargetFocusInfo.Type.AttackMe;
			focusInfo.target = fish;
			// Only a live attacker is passed on; the AI receives it as an AttackMe focus.
			this.CheckAttackTarget(focusInfo);
		}
	}

	/// <summary>
	/// 播放近距离攻击
	/// </summary>
	public override void PlayNorAttAni()
	{
		followFishes.ForEach((fish) => fish.PlayNorAttAni());
	}

	/// <summary>
	/// 播放远距离攻击
	/// </summary>
	public override void PlayFarAttAni()
	{
		followFishes.ForEach((fish) => fish.PlayFarAttAni());
	}

	private float GetMaxRadius()
	{
		float res = 0;
		for (int i = 0, imax = m_fishList.Count; i < imax; ++i)
		{
			float r = m_fishList[i].radius;
			if (r > res)
				res = r;
		}
		return res;
	}

	#endregion

	#region 各种 move 的下发

	public void UpdateAlignPos(Vector3 alignPos)
	{
		m_alignPosToKing = alignPos;

		if (m_mv == null)
		{
			// The first call builds the follow-king movement, and also an auto-fight movement if
			// that flag was copied from the king. Later calls only shift the offset, so auto-fight
			// is never added afterwards.
			m_mv = moveCtrler.SetMovement(BFMoveType.FollowKing, null, m_king, m_alignPosToKing) as BFMoveFollowKing;
			if (m_isAutoFight)
			{
				moveCtrler.SetMovement(BFMoveType.AutoFight, null);
			}
		}
		else
		{
			m_mv.ResetOffsetPos(m_alignPosToKing);
		}
	}

	// 让部分鱼随机乱动
	public void StartFishRandomMove(float percent)
	{
		int count = m_fishList.Count;
		if (count == 0)
		{
			return;
		}

		// The number of wandering fish is truncated: 5 fish at 0.5 gives 2.
		List<int> indexList = BFCommon.GetRandomChildOfList(count, (int)(count * percent));
		for (int i = 0, imax = indexList.Count; i < imax; ++i)
		{
			var fish = m_fishList[indexList[i]];
			// Fish wander around the group centre inside the group radius less their own radius. A
			// lone fish subtracts only half its radius.
			fish.moveCtrler.SetMovement(BFMoveType.FishWander, null, moveNow.pos, count == 1 ? radius - fish.radius * 0.5f : radius - fish.radius);
		}
	}

	// 停止鱼自由乱动
	public void StopFishRandomMove()
	{
		for (int i = 0, imax = m_fishList.Count; i < imax; ++i)
		{
			var fish = m_fishList[i];
			fish.moveCtrler.RemoveMovement(BFMoveType.FishWander);
		}
	}

	#endregion

	// 是否包含某个指定鱼
	public bool ContainFish(int tagId)
	{
		return followFishes.Find((BFFollowFish fish) => { return fish.tagId == tagId; }) != null;
	}

	protected override void OnFocusChange(bool focused)
	{
		var fishes = followFishes;
		if (fishes != null) for (int i = 0, imax = fishes.Count; i < imax; ++i) fishes[i].isPlayerFocused = focused;
	}

	#region virtual function 事件

	// 吸力

	public override void OnVortexAttractStart()
	{
		base.OnVortexAttractStart();

		if (m_mv != null)
		{
			m_mv.SetFollowRot(true);
		}

		followFishes.ForEach((fish) => fish.OnVortexAttractStart());
	}

	public override void OnVortexAttractStop()
	{
		base.OnVortexAttractStop();

		if (m_mv != null)
		{
			m_mv.SetFollowRot(false);
		}

		followFishes.ForEach((fish) => fish.OnVortexAttractStop());
	}

	// 吞噬

	public override void OnVortexSwallow()
	{
		base.OnVortexSwallow();
		
		followFishes.ForEach((fish) => fish.OnVortexSwallow());
	}

	// 穿梭

	public override void OnEnterWormhole()
	{
		base.OnEnterWormhole();

		// 自身也开启运动交给服务器驱动
		if (this.isPlayerSelf)
		{
			// The player's own group moves under server control while in the wormhole, and
			// OnLeaveWormhole removes that movement again.
			moveCtrler.SetMovement(BFMoveType.ServerDrive, null);
		}
    
    var fishes = followFishes;
    fishes.ForEach((fish) => { if (fish != null) fish.SendAIEvent(BFEntityEventType.EnterWormhole); });
	}

  public override void OnWormholeJump()
  {
    base.OnWormholeJump();

    var fishes = followFishes;
    fishes.ForEach((fish) => {
      if (fish != null)
      {
        // Each follower gets a movement that leads it out of the wormhole after this group.
        fish.moveCtrler.SetMovement(BFMoveType.FollowLeaveWormhole, null, this);
        fish.SendAIEvent(BFEntityEventType.WormholeJump);
      }
    });
  }

	public override void OnLeaveWormhole()
	{
		base.OnLeaveWormhole();

		if (this.isPlayerSelf)
			moveCtrler.RemoveMovement(BFMoveType.ServerDrive);

    var fishes = followFishes;
    fishes.ForEach((fish) => { if (fish != null) fish.SendAIEvent(BFEntityEventType.LeaveWormhole); });
	}

	// 包括所有的 Move 事件

	public override void OnMoveEvent(BFMoveEvent type, params object[] arg)
	{
		base.OnMoveEvent(type, arg);

		if (type == BFMoveEvent.MoveStop)
		{
			// do nothing
		}
	}

	/// <summary>
	/// 检测攻击目标
	/// </summary>
	/// <param name="focusInfo"></param>
	public void CheckAttackTarget(BFTargetFocusInfo focusInfo)
	{
		this.SendAIEvent(BFEntityEventType.CheckAttTarget, focusInfo);
	}

	/// <summary>
	/// 获取鱼群里最低的等级
	/// </summary>
	/// <returns>The lowest level.</returns>
	public int GetLowestLevel()
	{
		// An empty group reports level 1 rather than int.MaxValue.
		int res = int.MaxValue;
		for (int i = 0, imax = m_fishList.Count; i < imax; ++i)
		{
			var fish = m_fishList[i];
			if (res > fish.level)
			{
				res = fish.level;
			}
		}
		return (res == int.MaxValue) ? 1 : res;
	}
	public override void Hide(bool hidden)
	{
		// Sets the flag and hides each fish, without calling the base Hide.
		m_isHidden = hidden;
		for (int i = 0; i < m_fishList.Count; ++i)
		{
			var fish = m_fishList[i];
			fish.Hide(hidden);
		}
	}
	#endregion

	#region get...

	/// <summary>
	/// Returns the live list itself, so callers see later adds, removals and re-sorting.
	/// </summary>
	public List<BFFollowFish> followFishes
	{
		get { return m_fishList; }
	}

	public BFFollowGroupCfgItem cfg
	{
		get { return m_cfg; }
	}

	public BFKingFish king
	{
		get
		{
			return m_king;
		}
	}

	#endregion
}
