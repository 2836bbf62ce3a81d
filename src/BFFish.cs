/*
 * Implements a fish entity that owns a set of per-fish controllers (materials, particles, UI,
 * animation, fight, AI, actions, buffs and skills), builds them in the constructor and drives them
 * each frame from Update in a fixed order. The setters for hp, hpMax, exp and isPlayerFocused act
 * only when the value changes, pushing it to the UI controller or the focus hook. The state setter
 * notifies the AI before it stores the new state. Server skill actions arrive through
 * OnSkillAction and step through AttTo, AttHit and AttBack, while vortex movement is detected in
 * ProcessMove. When the fish has a collider, its collision registration follows client visibility.
 */
using System.Collections.Generic;
using CSkill;
using UnityEngine;

public class BFFish : BFDynamic, IBFFish
{
	/// <summary>
	/// First child of the root transform, or null if there is none; HandleFlip mirrors this
	/// transform, not the root.
	/// </summary>
	protected Transform m_subTrans;

	protected BFFishMatCtrler m_matCtrler;

	protected BFParticleCtrler m_particleCtrler;

	protected BFFishUICtrler m_uiCtrler;

	protected BFFishAniCtrler m_aniCtrler;

	protected BFFishFightCtrler m_fightCtrler;

	protected BFFishAI m_ai;

	protected BFFishActionCtrler m_actCtrler;

	protected FishBuffCtrler m_buffCtrler;

	protected FishSkillOwner m_skillOwner;

	protected bool m_isPlayerSelf;

	protected BFFishState m_state;

	protected int m_hp;

	protected int m_hpMax;

	protected int m_score;

	protected int m_exp;

	protected int m_gene;

	/// <summary>
	/// Duration the normal attack animation is stretched to in PlayNorAttAni, exposed read-only as
	/// hitTime.
	/// </summary>
	protected float m_attAniTime;

	protected int m_colorId;

	protected bool m_isPlayerFocused;

	/// <summary>
	/// Nullable so the first HandleFlip call always applies a scale: comparing null with true or
	/// false is never equal.
	/// </summary>
	protected bool? m_isFlipped;

	/// <summary>
	/// When false, visibility changes and Destroy leave the collision managers untouched.
	/// </summary>
	protected bool m_hasCollider;

	protected bool m_isAutoFight;

	protected int m_level = 1;

	protected bool m_isHidden;

	public BFFishMatCtrler matCtrler
	{
		get
		{
			return this.m_matCtrler;
		}
	}

	public BFParticleCtrler particleCtrler
	{
		get
		{
			return this.m_particleCtrler;
		}
	}

	public BFFishUICtrler uiCtrler
	{
		get
		{
			return this.m_uiCtrler;
		}
	}

	public BFFishAI ai
	{
		get
		{
			return this.m_ai;
		}
	}

	public BFFishAniCtrler aniCtrler
	{
		get
		{
			return this.m_aniCtrler;
		}
	}

	public BFFishFightCtrler fightCtrler
	{
		get
		{
			return this.m_fightCtrler;
		}
	}

	public BFFishActionCtrler actCtrler
	{
		get
		{
			return this.m_actCtrler;
		}
	}

	public FishSkillOwner skillOwner
	{
		get
		{
			return this.m_skillOwner;
		}
	}

	public FishBuffCtrler buffCtrler
	{
		get
		{
			return this.m_buffCtrler;
		}
	}

	public int level
	{
		get
		{
			return this.m_level;
		}
		set
		{
			this.m_level = value;
		}
	}

	public virtual int hp
	{
		get
		{
			return this.m_hp;
		}
		// The UI always receives both current hp and hpMax, so either setter alone keeps the bar
		// consistent; assigning the same value does nothing.
		set
		{
			if (this.m_hp != value)
			{
				this.m_hp = value;
				this.m_uiCtrler.UpdateHpView(this.m_hp, this.m_hpMax);
			}
		}
	}

	public virtual int hpMax
	{
		get
		{
			return this.m_hpMax;
		}
		set
		{
			if (this.m_hpMax != value)
			{
				this.m_hpMax = value;
				this.m_uiCtrler.UpdateHpView(this.m_hp, this.m_hpMax);
			}
		}
	}

	public int score
	{
		get
		{
			return this.m_score;
		}
		set
		{
			if (this.m_score != value)
			{
				this.m_score = value;
			}
		}
	}

	public virtual int gene
	{
		get
		{
			return this.m_gene;
		}
		set
		{
			this.m_gene = value;
		}
	}

	public int exp
	{
		get
		{
			return this.m_exp;
		}
		set
		{
			if (this.m_exp != value)
			{
				this.m_exp = value;
				this.m_uiCtrler.UpdateExpView(value);
			}
		}
	}

	public int colorId
	{
		get
		{
			return this.m_colorId;
		}
	}

	public BFFishState state
	{
		get
		{
			return this.m_state;
		}
		set
		{
			// The AI event carries the previous state, and m_state still holds it while the event
			// is sent; the new value is stored only afterwards.
			if (this.m_state != value)
			{
				this.SendAIEvent(BFEntityEventType.StateChange, new object[]
				{
					this.m_state
				});
				this.m_state = value;
			}
		}
	}

	public bool isPlayerSelf
	{
		get
		{
			return this.m_isPlayerSelf;
		}
		set
		{
			this.m_isPlayerSelf = value;
		}
	}

	public bool isPlayerFocused
	{
		get
		{
			return this.m_isPlayerFocused;
		}
		set
		{
			if (this.m_isPlayerFocused != value)
			{
				this.m_isPlayerFocused = value;
				this.OnFocusChange(value);
			}
		}
	}

	public float hitTime
	{
		get
		{
			return this.m_attAniTime;
		}
	}

	public bool isAutoFight
	{
		get
		{
			return this.m_isAutoFight;
		}
	}

	public bool isHidden
	{
		get
		{
			return this.m_isHidden;
		}
	}

	public BFFish(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
	{
		// InitHips runs first so the hips fallback and m_subTrans both read the same child list
		// before any controller is built.
		this.InitHips();
		if (trans.childCount > 0)
		{
			this.m_subTrans = trans.GetChild(0);
		}
		this.m_matCtrler = new BFFishMatCtrler(this);
		this.m_moveCtrler = new BFMoveCtrler(this);
		this.m_particleCtrler = new BFParticleCtrler(this);
		this.m_moveSort = new List<BFServerMoveData>();
		this.m_uiCtrler = new BFFishUICtrler();
		this.m_aniCtrler = new BFFishAniCtrler(trans);
		this.m_fightCtrler = new BFFishFightCtrler(this);
		this.m_actCtrler = new BFFishActionCtrler(this);
		this.m_skillOwner = new FishSkillOwner(this);
		this.m_buffCtrler = new FishBuffCtrler(this);
		this.m_state = BFFishState.Idle;
		this.m_athletic = true;
	}

	/// <summary>
	/// Prefers the "hips" object from the PrefabSlot; without a slot or that entry it falls back to
	/// the first child, or to the root when there are no children.
	/// </summary>
	protected virtual void InitHips()
	{
		this.m_slot = this.trans.gameObject.GetComponent<PrefabSlot>();
		if (this.m_slot != null)
		{
			GameObject gameObject = this.m_slot.GetObj("hips") as GameObject;
			if (null != gameObject)
			{
				this.m_hips = gameObject.transform;
			}
		}
		if (null == this.m_hips)
		{
			this.m_hips = ((this.m_trans.childCount <= 0) ? this.m_trans : this.m_trans.GetChild(0));
		}
	}

	public override void InitStart()
	{
		base.InitStart();
		this.InitSkills();
		this.m_moveCtrler.InitStart(this.isPlayerSelf);
		this.m_particleCtrler.InitStart();
		this.m_uiCtrler.InitStart(this);
		// The UI starts hidden for a fish that is already dead when it is initialised.
		this.m_uiCtrler.SetActive(!this.isDead);
		this.m_aniCtrler.InitStart();
		if (this.m_ai != null)
		{
			this.m_ai.InitStart();
		}
	}

	protected virtual void InitSkills()
	{
	}

	/// <summary>
	/// Queued server moves are applied before skills, buffs and actions update, and the AI and
	/// animation controllers run last, so they see this frame's movement and state.
	/// </summary>
	public override void Update()
	{
		this.ProcessMove();
		this.m_skillOwner.Update();
		this.m_buffCtrler.OnUpdate();
		this.m_actCtrler.Update();
		this.m_moveCtrler.Update();
		this.m_particleCtrler.Update();
		base.Update();
		this.m_uiCtrler.Update();
		if (this.m_ai != null)
		{
			this.m_ai.Update();
		}
		this.m_aniCtrler.Update();
	}

	public override void Destroy()
	{
		// Collision removal runs only when m_hasCollider is set, mirroring the registration done
		// in OnVisibilityChange.
		base.Destroy();
		this.m_skillOwner.Dispose();
		this.m_uiCtrler.Destroy();
		if (this.m_ai != null)
		{
			this.m_ai.OnFishDestory();
		}
		if (this.m_hasCollider)
		{
			this.RemoveFromCollisionDetect();
		}
		if (this.m_buffCtrler != null)
		{
			this.m_buffCtrler.Dispose();
		}
	}

	/// <summary>
	/// Only the newest queued move decides vortex handling: a VortexAttract move starts attraction,
	/// and any other move ends an attraction already in progress.
	/// </summary>
	protected override void ProcessMove()
	{
		BFSyncMoveType lastMoveType = BFSyncMoveType.None;
		if (this.m_moveSort.Count > 0)
		{
			lastMoveType = this.m_moveSort[this.m_moveSort.Count - 1].type;
			if (lastMoveType == BFSyncMoveType.VortexAttract)
			{
				this.OnVortexAttractStart();
			}
			else if (this.m_curMoveType == BFSyncMoveType.VortexAttract)
			{
				// Before attraction is dropped, movement is handed back to the client toward the
				// stored move target, so the fish doesn't stay at the point the vortex pulled it
				// to.
				this.SyncMoveByClient(this.m_moveTarget);
				this.OnVortexAttractStop();
			}
		}
		// OnVortexAttractReady is called only after the base class has processed the queue, so the
		// attract move is already applied when subclasses react.
		base.ProcessMove();
		if (lastMoveType == BFSyncMoveType.VortexAttract)
		{
			this.OnVortexAttractReady();
		}
	}

	public override void OnMoveEvent(BFMoveEvent type, params object[] arg)
	{
		switch (type)
		{
		case BFMoveEvent.MoveStart:
			this.SendAIEvent(BFEntityEventType.StartMove, new object[0]);
			break;
		case BFMoveEvent.MoveStop:
			if (this.m_curMoveType == BFSyncMoveType.VortexAttract)
			{
				this.OnVortexAttractStop();
			}
			this.SendAIEvent(BFEntityEventType.StopMove, new object[0]);
			break;
		case BFMoveEvent.MoveFlip:
			this.SendAIEvent(BFEntityEventType.Flip, new object[0]);
			break;
		}
	}

	protected virtual void OnFocusChange(bool focused)
	{
	}

	protected override void RenderUpdate()
	{
		base.RenderUpdate();
		if (this.renderUpdate && this.m_subTrans != null)
		{
			this.HandleFlip();
		}
	}

	protected virtual void HandleFlip()
	{
		// Worked values: a yaw of 30 gives |30-180| = 150 > 90, so the sprite is flipped; a yaw of
		// 200 gives 20, so it is not. Flipping therefore happens for yaw below 90 or above 270.
		float yaw = (this.m_trans.eulerAngles.y + 360f) % 360f;
		bool flipped = Mathf.Abs(yaw - 180f) > 90f;
		if (this.m_isFlipped != flipped)
		{
			Vector3 localScale = this.m_subTrans.localScale;
			// Taking the absolute value first keeps the magnitude of the authored scale and
			// changes only its sign.
			localScale.x = Mathf.Abs(localScale.x) * (flipped ? -1 : 1);
			this.m_subTrans.localScale = localScale;
			this.m_isFlipped = flipped;
		}
	}

	protected override void OnVisibilityChange()
	{
		base.OnVisibilityChange();
		// Collision registration follows client visibility, so fish that are not visible on this
		// client take no part in collision tests.
		if (this.m_hasCollider)
		{
			if (base.isClientVisible)
			{
				this.AddToCollisionDetect();
			}
			else
			{
				this.RemoveFromCollisionDetect();
			}
		}
	}

	protected virtual void AddToCollisionDetect()
	{
		ColliderManager.instance.AddFish(this.m_trans, this.m_radius);
		BFColliderMgr.instance.AddCol(BFColLayerType.Reef_AllFish, false, this.tagId, this.m_trans, this.m_radius, false, null, null, null);
		// The player's own fish joins only the reef layer; other fish also join the local-bullet
		// and search-circle layers. RemoveFromCollisionDetect applies the same test, so
		// isPlayerSelf must not change while the fish is registered.
		if (!this.isPlayerSelf)
		{
			BFColliderMgr.instance.AddCol(BFColLayerType.LocalBullet_OtherFish, false, this.tagId, this.m_trans, this.m_radius, false, null, null, null);
			BFColliderMgr.instance.AddCol(BFColLayerType.SelfSearchCircle_OtherFish, false, this.tagId, this.m_trans, this.m_radius, false, null, null, null);
		}
	}

	protected virtual void RemoveFromCollisionDetect()
	{
		ColliderManager.instance.RemoveFish(this.m_trans);
		BFColliderMgr.instance.RemoveCol(BFColLayerType.Reef_AllFish, false, this.m_trans);
		if (!this.isPlayerSelf)
		{
			BFColliderMgr.instance.RemoveCol(BFColLayerType.LocalBullet_OtherFish, false, this.m_trans);
			BFColliderMgr.instance.RemoveCol(BFColLayerType.SelfSearchCircle_OtherFish, false, this.m_trans);
		}
	}

	protected void SetTranScaleAndRadius()
	{
		// The config is keyed by subId and current level; without a matching entry the scale and
		// radius stay as they were.
		BFFishLevelCfgItem cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(this.subId, this.m_level);
		if (cfg != null)
		{
			this.m_trans.localScale = Vector3.one * cfg.scale;
			this.m_radius = cfg.radius;
		}
	}

	public virtual void SendAIEvent(BFEntityEventType type, params object[] param)
	{
		if (this.m_ai != null)
		{
			this.m_ai.SendEvent((int)type, param);
		}
	}

	public virtual void AttackHit(BFFish beAttFish)
	{
		// Goes through the state setter, so the AI receives a StateChange event before the
		// separate AttackHit event.
		this.state = BFFishState.AttHit;
		this.m_fightCtrler.AttackOther(beAttFish.tagId);
		this.SendAIEvent(BFEntityEventType.AttackHit, new object[0]);
	}

	public virtual void AttackBack()
	{
		this.state = BFFishState.AttBack;
	}

	public virtual void BeAttacked(int attackerTag)
	{
		this.m_fightCtrler.BeAttacked(attackerTag);
	}

	/// <summary>
	/// The action's status field is read as a BFFishState to select the skill phase.
	/// </summary>
	public virtual void OnSkillAction(BFSyncData.SkillAction act)
	{
		switch ((BFFishState)act.status)
		{
		case BFFishState.AttTo:
			this.m_skillOwner.RunSkill(act, EntityType.kFish, this);
			break;
		case BFFishState.AttHit:
		{
			BFFish target = BFLogicMgr.instance.world.GetEntity(act.attacked) as BFFish;
			// The hit is applied to both sides only while the target exists and isn't destroyed;
			// SkillHit below runs either way, with the attacked tag.
			if (target != null && !target.isDestroyed)
			{
				this.AttackHit(target);
				target.BeAttacked(act.attacker);
			}
			this.m_skillOwner.SkillHit(act.skillId, act.actId, new object[]
			{
				act.attacked
			});
			break;
		}
		case BFFishState.AttBack:
			// Assigned directly, bypassing the setter, so returning to Idle here sends no
			// StateChange event to the AI.
			this.m_state = BFFishState.Idle;
			this.m_skillOwner.EndSkill(act.skillId, act.actId);
			break;
		}
	}

	public virtual void OnVortexAttractStart()
	{
	}

	public virtual void OnVortexAttractReady()
	{
	}

	/// <summary>
	/// Clearing the move type stops ProcessMove and MoveStop from treating the fish as still
	/// attracted.
	/// </summary>
	public virtual void OnVortexAttractStop()
	{
		this.m_curMoveType = BFSyncMoveType.None;
	}

	public virtual void OnVortexSwallow()
	{
		this.state = BFFishState.VortexSwallow;
		this.SendAIEvent(BFEntityEventType.VortexSwallow, new object[0]);
	}

	public virtual void OnEnterWormhole()
	{
		this.SendAIEvent(BFEntityEventType.EnterWormhole, new object[0]);
	}

	public virtual void OnWormholeJump()
	{
		this.SendAIEvent(BFEntityEventType.WormholeJump, new object[0]);
	}

	public virtual void OnLeaveWormhole()
	{
		this.SyncLocalSpdToSvr();
		this.SendAIEvent(BFEntityEventType.LeaveWormhole, new object[0]);
	}

	/// <summary>
	/// Fades UI, light and materials to half alpha and raises the material render queue to 8000;
	/// ResetToBack undoes each step, restoring the render queue recorded at material init.
	/// </summary>
	public virtual void BringToFront()
	{
		this.m_uiCtrler.SetAlpha(0.5f);
		this.m_uiCtrler.BringToFront();
		this.m_particleCtrler.SetLightAlpha(0.5f);
		this.m_matCtrler.SetMatAlpha(0.5f);
		this.m_matCtrler.SetMatRenderQ(8000);
		BFUtil.BringEntityToFront(this.m_trans);
	}

	public virtual void ResetToBack()
	{
		this.m_uiCtrler.SetAlpha(1f);
		this.m_uiCtrler.ResetLayer();
		this.m_particleCtrler.SetLightAlpha(1f);
		this.m_matCtrler.SetMatAlpha(1f);
		this.m_matCtrler.ResetMatRenderQ();
		BFUtil.SetEntityLayer(this.m_trans, this.m_initLayer);
	}

	public virtual void PlayHurtAni()
	{
		// The hurt animation interrupts only Idle or Cute, so attacks and eating are not cut off.
		if (this.m_aniCtrler.curStateName == "Idle" || this.m_aniCtrler.curStateName == "Cute")
		{
			this.m_aniCtrler.PlayAni("Hited", null, null, false, -1f);
		}
		if (this.isPlayerFocused && this.m_type == BFEntityType.KingFish)
		{
			CameraFovAni.instance.SetFishCamAni(34.5f, 0.1f, 0f, true, false);
		}
	}

	public virtual void PlayNorAttAni()
	{
		if (this.m_aniCtrler.curStateName == "Idle" || this.m_aniCtrler.curStateName == "Cute")
		{
			this.m_aniCtrler.PlayAni("Attack", "attackB", null, false, -1f);
			// The new state is stretched to m_attAniTime so the animation length matches hitTime.
			BFAni.State curState = this.m_aniCtrler.curState;
			if (curState != null)
			{
				curState.SetPlayLength(this.m_attAniTime);
			}
		}
	}

	public virtual void PlayFarAttAni()
	{
		if (this.m_aniCtrler.curStateName != "Attack")
		{
			this.aniCtrler.PlayAni("Attack", "attackA", null, false, -1f);
		}
	}

	public virtual void EatStart()
	{
		if (this.m_aniCtrler.curStateName != "Hited")
		{
			this.m_aniCtrler.PlayAni("EatStart", null, null, false, -1f);
		}
	}

	public virtual void EatEnd()
	{
		string curStateName = this.m_aniCtrler.curStateName;
		// A fish already in an eat start or keep state, or in no named state, finishes with
		// EatEnd; from Idle it plays the full Eat; any other state plays nothing.
		if (string.IsNullOrEmpty(curStateName) || curStateName == "EatKeep" || curStateName == "EatStart")
		{
			this.m_aniCtrler.PlayAni("EatEnd", null, null, false, -1f);
		}
		else if (curStateName == "Idle")
		{
			this.m_aniCtrler.PlayAni("Eat", null, null, false, -1f);
		}
	}

	public virtual void Die()
	{
		this.m_isDead = true;
		// Goes through the hp and state setters, so the UI bar updates and the AI gets a
		// StateChange event.
		this.hp = 0;
		this.score = 0;
		this.state = BFFishState.Idle;
		this.m_particleCtrler.OnDie();
	}

	public virtual void Reborn()
	{
		this.m_isDead = false;
		// Restores full health, base speed and the scale and radius for the current level.
		this.hp = this.m_hpMax;
		this.SetSvrSpd(this.m_baseSpeed, true);
		this.SetTranScaleAndRadius();
	}

	public virtual void OnBuffChange(int buffId, BFBuffStatus buffStatus, int tag)
	{
		// The tag identifies the buff instance, so End removes exactly the buff created by the
		// matching Start.
		if (buffStatus == BFBuffStatus.Start)
		{
			Buff buff = FishBuff.Create(this.m_buffCtrler, buffId, tag);
			this.m_buffCtrler.Add(buff);
		}
		else if (buffStatus == BFBuffStatus.End)
		{
			this.m_buffCtrler.Remove(tag);
		}
	}

	public virtual void OnAutoFightStateChange(bool isAuto)
	{
		if (isAuto)
		{
			this.moveCtrler.SetMovement(BFMoveType.AutoFight, null, new object[0]);
		}
		else
		{
			// After auto-fight is removed, a client-driven current move gets fresh parameters so
			// it continues from the fish's present situation.
			this.moveCtrler.RemoveMovement(BFMoveType.AutoFight);
			BFMove curMove = this.moveCtrler.curMove;
			if (curMove != null && curMove.driveType == MoveDriveType.ClientDrive)
			{
				curMove.UpdateParam(new object[0]);
			}
		}
		this.m_isAutoFight = isAuto;
	}

	public override BFServerMoveData GetSvrMoveInfo()
	{
		// Move data is reported only while a client-driven move has local drive enabled; otherwise
		// null is returned.
		if (this.driveType == MoveDriveType.ClientDrive)
		{
			BFMoveClientDrive clientDrive = this.moveCtrler.curMove as BFMoveClientDrive;
			if (clientDrive != null && clientDrive.enaLocalDrive)
			{
				return base.GetSvrMoveInfo();
			}
		}
		return null;
	}

	public virtual void Hide(bool hidden)
	{
		if (this.m_isHidden != hidden)
		{
			this.m_isHidden = hidden;
			// A focused fish stays visible at 0.3 alpha so the player can still see it; any other
			// fish has its GameObject deactivated instead.
			if (this.isPlayerFocused)
			{
				float alpha = hidden ? 0.3f : 1f;
				this.particleCtrler.SetLightAlpha(alpha);
				this.matCtrler.SetMatAlpha(alpha);
			}
			else
			{
				this.SetGameObjectAcitve(!hidden);
			}
		}
	}

	public virtual void LevelUp(int level)
	{
		// Unlike the level setter, this also refreshes the UI, and only when the level changes.
		if (this.m_level != level)
		{
			this.m_level = level;
			this.m_uiCtrler.UpdateLevelView(level);
		}
	}
}
