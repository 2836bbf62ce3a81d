/*
 * A follow fish keeps a slot relative to its BFFollowGroup while attacking, levelling up and dying
 * as its own entity. Init wires config, group, team, HP and AI; InitMoveInfo or UpdateAlignPos
 * installs a FollowGroup movement aimed at alignPos plus offset, and the attack callbacks switch
 * between that movement and a Bite movement. The fish leaves its group on Destroy, Die and
 * synthesis. Speed and server visibility come from the group, and it sends no server move data.
 */
using UnityEngine;


public class BFFollowFish : BFFish
{
    BFFollowFishCfgItem m_cfg;
    BFFollowGroup       m_group;
    Transform           m_groupTrans;
    /// <summary>
    /// Always m_alignPos + m_posOffset, recomputed in UpdateAlignPos.
    /// </summary>
    Vector3             m_posToGroup; //目标位置
    Vector3             m_alignPos; //在组内的朝向位置
    Vector3             m_posOffset;
    /// <summary>
    /// Created by the first UpdateAlignPos; later calls only reset its offset.
    /// </summary>
    BFMoveFollowGroup   m_mvFollowGroup;
    bool                m_hasInitMove; //是否已经初始化过移动信息

    /// <summary>
    /// Level and slot offset are recorded and the collider flag set before SetTranScaleAndRadius
    /// runs.
    /// </summary>
    public BFFollowFish(Transform trans, int tagId, int subId, int level, Vector3 offsetPos) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.FollowFish;
        m_level = level;
        m_posOffset = offsetPos;
        m_hasCollider = true;

        SetTranScaleAndRadius();
    }

    /// <summary>
    /// Must run before InitStart and Update, which read m_group; HP starts at the level's maximum
    /// from config.
    /// </summary>
    public void Init(BFFollowFishCfgItem cfg, BFFollowGroup group, int colorId, int teamId)
    {
        m_cfg = cfg;
        m_group = group;
        m_groupTrans = m_group.trans;

        isPlayerSelf = group.isPlayerSelf;
        isPlayerFocused = group.isPlayerFocused;
        m_teamId = teamId;

        m_hp = m_hpMax = BFCfgMgr.instance.fishLevelCfg.GetFishHp(subId, m_level);
        m_ai = BFFishAIMgr.instance.CreateAI(this, m_cfg.aiFile);

        m_colorId = colorId;
        m_attAniTime = group.hitTime;
    }

    public override void InitStart()
    {
        base.InitStart();

        // Only fish outside the local player's team get the color-specific body material.
        if (!BFCommon.IsPlayerSelfTeam(m_teamId))
            m_matCtrler.SetBodyMat(BFCfgMgr.instance.fishColorCfg.GetFollowMat(m_colorId, m_subId));

        if (m_group.isHidden)
            Hide(true);
    }

    /// <summary>
    /// Movement and speed update before logic and rendering, so UI, AI and animation see this
    /// frame's position.
    /// </summary>
    public override void Update()
    {
        m_moveCtrler.Update();
        m_speedCtrler.Update();

        LogicUpate();
        RenderUpdate();
        m_uiCtrler.Update();

        if (m_ai != null)
            m_ai.Update();

        m_aniCtrler.Update();
    }

    /// <summary>
    /// Group removal and the kill event follow base cleanup.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        m_group.RemoveFish(this);
        EventDispatcher.instance.DispatchEvent("BF_ENTITY_EVENT", BFEntityEventType.FollowFishDeadByKilled, this);
    }

    /// <summary>
    /// Returns null: the fish is positioned on the client from its group.
    /// </summary>
    public override BFServerMoveData GetSvrMoveInfo()
    {
        return null;
    }

    /// <summary>
    /// Snaps straight to the slot after setting it, so the fish starts in place.
    /// </summary>
    public void InitMoveInfo(Vector3 alignPos)
    {
        UpdateAlignPos(alignPos);
        JumpToPosInGroup();

        m_hasInitMove = true;
    }

    public void UpdateAlignPos(Vector3 alignPos)
    {
        m_alignPos = alignPos;
        m_posToGroup = alignPos + m_posOffset;

        if (m_mvFollowGroup == null)
        {
            m_mvFollowGroup = moveCtrler.SetMovement(BFMoveType.FollowGroup, null, m_group, m_posToGroup) as BFMoveFollowGroup;
        }
        else
        {
            m_mvFollowGroup.ResetOffsetPos(m_posToGroup);
        }
    }

    /// <summary>
    /// 设置偏移值
    /// </summary>
    public void UpdateOffset(Vector3 offsetPos)
    {
        // Stored only; it takes effect at the next UpdateAlignPos.
        m_posOffset = offsetPos;
    }

    public void OnAttackTo()
    {
        moveCtrler.SwitchMovement(BFMoveType.FollowGroup, false);
    }

    /// <summary>
    /// Bites toward the enemy, using its position and radius.
    /// </summary>
    public void OnAttackHit(Vector3 enemyPos, float enemyRadius)
    {
        moveCtrler.SetMovement(BFMoveType.Bite, null, enemyPos, enemyRadius);
    }

    /// <summary>
    /// Returning to formation also reactivates the movement controller.
    /// </summary>
    public void OnAttackBack()
    {
        moveCtrler.SwitchMovement(BFMoveType.FollowGroup, false);
        moveCtrler.Active(true);
    }

    public void OnAttackEnd(float speed)
    {

    }

    /// <summary>
    /// Leaves the group first, then a Synthesis movement carries it to roundPos and runs callback.
    /// </summary>
    public void PlaySynthesisEff(Vector3 roundPos, RegisterFunc callback)
    {
        m_group.RemoveFish(this);
        moveCtrler.SetMovement(BFMoveType.Synthesis, callback, roundPos);
    }

    public override void BeAttacked(int attackerTag)
    {
        base.BeAttacked(attackerTag);

        m_particleCtrler.PlayBeAttEff(isPlayerSelf);
        m_matCtrler.PlayBeAttEff();

        PlayHurtAni();
    }

    public override float syncSpeed
    {
        // 1.2 times the group's speed, e.g. 5 becomes 6; 0 with no group. Writes are ignored.
        get { return m_group == null ? 0f : m_group.localSpeed * 1.2f; }
        set { }
    }

    public BFFollowFishCfgItem cfg { get { return m_cfg; } }

    public bool hasInitMove { get { return m_hasInitMove; } }
    public override void OnVortexAttractStart()
    {
        base.OnVortexAttractStart();
        if (m_mvFollowGroup != null) m_mvFollowGroup.SetFollowRot(true);
    }
    public override void OnVortexAttractStop()
    {
        base.OnVortexAttractStop();
        if (m_mvFollowGroup != null) m_mvFollowGroup.SetFollowRot(false);
    }
    /// <summary>
    /// Guarded by m_isDead so a second call does nothing; the entity is destroyed when the Dead
    /// animation ends, with movement stopped meanwhile.
    /// </summary>
    public override void Die()
    {
        if (m_isDead)
        {
            return;
        }
        base.Die();

        m_group.RemoveFish(this);
        m_aniCtrler.PlayAni("Dead", null, () =>
        {
            BFLogicMgr.instance.world.DestroyEntiry(this);
        });

        moveCtrler.Active(false);
    }

    public void JumpToPosInGroup()
    {
        if (m_groupTrans != null)
        {
            // Rotates the slot offset by the group's rotation and adds the group position; e.g.
            // yaw 90° turns offset (1,0,0) into (0,0,-1).
            Vector3 localPos = Quaternion.Euler(m_groupTrans.eulerAngles) * m_posToGroup + m_groupTrans.position;
            SyncMoveByClient(new BFClientMoveData(localPos, m_group.moveTarget.rot));
        }
    }

    /// <summary>
    /// A repeat of the current level is ignored; a config hit updates the radius, the group layout
    /// and both collider managers.
    /// </summary>
    public override void LevelUp(int level)
    {
        if (m_level == level)
            return;

        base.LevelUp(level);

        BFFishLevelCfgItem cfgItem = BFCfgMgr.instance.fishLevelCfg.GetCfg(subId, level);
        if (cfgItem != null)
        {
            m_radius = cfgItem.radius;
            m_group.UpdateGroup(false);
            ColliderManager.instance.UpdateFishRadius(m_trans, m_radius);
            BFColliderMgr.instance.UpdateColRadius(m_trans, m_radius);
        }

        // A focused fish raises an event instead of animating here; others play the scale
        // animation now.
        if (isPlayerFocused)
        {
            EventDispatcher.instance.DispatchEvent("ON_FOLLOW_FISH_LEVEL_UP", level, this);
        }
        else
        {
            LevelUpAni();
        }
    }

    /// <summary>
    /// Reuses or adds a TweenScale, tweening from the current scale to the level's config scale
    /// over 0.2 seconds.
    /// </summary>
    public void LevelUpAni()
    {
        if (m_trans == null)
        {
            return;
        }

        BFFishLevelCfgItem cfgItem = BFCfgMgr.instance.fishLevelCfg.GetCfg(subId, m_level);
        if (cfgItem == null)
        {
            return;
        }

        SendAIEvent(BFEntityEventType.FollowLevelUpAni, m_level);
        TweenScale ts = m_trans.gameObject.GetComponent<TweenScale>();
        if (ts == null)
        {
            ts = m_trans.gameObject.AddComponent<TweenScale>();
        }
        Vector3 curVec = m_trans.localScale;
        ts.from = curVec;
        ts.to = Vector3.one * cfgItem.scale;
        ts.duration = 0.2f;
        ts.PlayForward();
    }

    /// <summary>
    /// Visibility follows the group, false without one; writes are ignored.
    /// </summary>
    public override bool isServerVisible { get { return m_group == null ? false : m_group.isServerVisible; } set { } }

    public BFFollowGroup group { get { return m_group; } }
}
