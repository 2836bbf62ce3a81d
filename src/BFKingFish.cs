/*
 * Drives a player-led king fish. Joystick input becomes client-side movement, with an optional
 * auto-move that turns along map borders. During vortex and wormhole skills, control passes to
 * server-driven movement. The list of follow groups is laid out in a formation behind the king
 * (normal) or ahead of it (attack). Attack requests, hits, touches and damage are passed on to the
 * follow groups as target focus info or AI events, and hp, gene, position, death and rebirth are
 * broadcast through EventDispatcher. Only the player's own king gets a search controller and
 * recomputes formation offsets.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFKingFish : BFFish
{
    /// <summary>
    /// Set by Init; supplies the skill lists, AI file, speeds, the formation interval and the
    /// follow fish id.
    /// </summary>
    protected BFKingFishCfgItem m_cfg;

    // 跟班（里层是玩家本人，外层是可攻击NPC鱼
    private List<BFFollowGroup> m_followGroup;

    private Vector3 m_firstAlignPos;
    private GroupAlignType m_alignType;

    /// <summary>
    /// Last non-zero joystick direction in plane space; it is kept while auto-move is on, so
    /// movement continues after the stick is released.
    /// </summary>
    private Vector2 m_lastVec;
    /// <summary>
    /// Attack direction passed in by AI; LockJoyStickMove applies it as the facing once and then
    /// resets it to zero.
    /// </summary>
    private Vector3 m_attackDirect;

    /// <summary>
    /// True while the fish keeps moving along m_lastVec with the stick released; this can only
    /// happen when m_autoMoveToggle is on.
    /// </summary>
    private bool m_autoMove;
    private bool m_autoMoveToggle;
    /// <summary>
    /// Border that last caused an auto-move turn; while it is not None, further blocked moves do
    /// not turn the fish again.
    /// </summary>
    private BFMapBoarder m_lastBoarder;

    /// <summary>
    /// While true, the localSpeed setter ignores writes; it is set during vortex attraction.
    /// </summary>
    private bool m_lockLocalSpeed;
    /// <summary>
    /// Whether the fish was stopped when vortex attraction became ready, so OnVortexAttractStop can
    /// restore that state.
    /// </summary>
    private bool m_lastIsStop;

    /// <summary>
    /// Set by LockJoyStickMove while a skill is casting; it blocks joystick input and
    /// joystick-driven steps.
    /// </summary>
    private bool m_clientLockMove;

    //搜索敌人控制，跟玩家相关
    private BFSearchEnemyCtrler m_searchCtrler;

    public List<BFFollowGroup> groups{ get{ return m_followGroup; } }
    public BFKingFishCfgItem cfg { get { return m_cfg; } }
    public GroupAlignType alignType { get { return m_alignType; } }

    public bool autoMoveToggle
    {
        get { return m_autoMoveToggle; }
        set { m_autoMoveToggle = value; }
    }

    protected bool autoMove
    {
        get { return m_autoMove; }
        set 
        { 
            m_autoMove = value;
            // Turning auto-move off clears the remembered border, so the next auto-move run can
            // react to a border hit again.
            if (!value) 
                m_lastBoarder = BFMapBoarder.None;
        }
    }

    public override float localSpeed
    {
        get
        {
            return base.localSpeed;
        }

        set
        {
            // Writes are dropped while speed is locked, which is why OnVortexAttractStop unlocks
            // first and then restores syncSpeed.
            if (!m_lockLocalSpeed)
                base.localSpeed = value;
        }
    }

    public override int hp 
    {
        get
        {
            return base.hp;
        }

        set
        {
            // base.hp still holds the old value here, so the event carries old and new hp and the
            // comparison detects a rise. For example, 40 to 55 also sends AddHp, while 55 to 40
            // sends only the update event. Equal values send nothing.
            if (base.hp != value)
            {
                EventDispatcher.instance.DispatchEvent("BF_PLAYER_HP_UPDATE", this, hp, value);

                if (hp < value)
                    SendAIEvent(BFEntityEventType.AddHp);
            }
            

            base.hp = value;
        }
    }

    public override int gene
    {
        get
        {
            return base.gene;
        }

        set
        {
            base.gene = value;

            // A gene change is only announced for the focused fish.
            if (isPlayerFocused)
                EventDispatcher.instance.DispatchEvent("ON_PLAYER_GENE_UPDATE", value);
        }
    }

    #region Life
    public BFKingFish(BFEntityType type, Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = type;
        m_followGroup = new List<BFFollowGroup>();
        m_alignType = GroupAlignType.Normal;
        m_hasCollider = true;
        // Starting hp and max hp come from the level table, using subId and the level held at
        // construction.
        m_hp = m_hpMax = BFCfgMgr.instance.fishLevelCfg.GetFishHp(subId, m_level);
        SetTranScaleAndRadius();
    }

    /// <summary>
    /// Stores the config and flags, starts the king glow in the colour mapped from colorId, builds
    /// the AI from the config's AI file, and copies the attack animation time and base speed.
    /// </summary>
    public virtual void Init(BFKingFishCfgItem cfg, int colorId, bool isPlayerSelf, bool isPlayerFocused)
    {
        m_cfg = cfg;
        this.isPlayerSelf = isPlayerSelf;
        this.isPlayerFocused = isPlayerFocused;
        this.m_colorId = colorId;

        m_particleCtrler.ShowKingLightEff(BFCfgMgr.instance.fishColorCfg.GetEffColor(colorId));

        m_ai = BFFishAIMgr.instance.CreateAI(this, m_cfg.aiFile);

        m_attAniTime = cfg.attAniMaxTime;
        
        m_baseSpeed = cfg.baseSpeed;
    }

    /// <summary>
    /// Registers for touch handling. Only the player's own king creates a search controller, so
    /// later calls on it are null-checked.
    /// </summary>
    public override void InitStart()
    {
        base.InitStart();
        BFLogicMgr.instance.touchCtrler.AddEntity(this);

        if (isPlayerSelf)
        {
            m_searchCtrler = new BFSearchEnemyCtrler(this);
        }
    }

    protected override void InitSkills()
    {
        // Active and passive skills from m_cfg are both added at level 1, so m_cfg must already
        // have been set by Init.
        int[] keys = m_cfg.activeSkills;
        for (int i = 0, cnt = keys.Length; i < cnt; i++)
        {
            m_skillOwner.AddSkill(keys[i],1);
        }
        keys = m_cfg.passiveSkills;
        for (int i = 0, cnt = keys.Length; i < cnt; i++)
        {
            m_skillOwner.AddSkill(keys[i],1);
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        // Undoes the touch registration made in InitStart.
        BFLogicMgr.instance.touchCtrler.RemoveEntity(this);

        if (m_searchCtrler != null)
            m_searchCtrler.Destroy();
    }

    private void DestroyGroups()
    {
        if(m_followGroup != null)
        {
            // Tags are gathered first, each entity is destroyed through the world by its tag, and
            // only then is the list emptied.
            var tags = new List<int>();
            m_followGroup.ForEach(fish => tags.Add(fish.tagId));
            tags.ForEach(tag => BFLogicMgr.instance.world.DestroyEntiry(tag));
            m_followGroup.Clear();
        }
    }
    #endregion

    #region Group
    public void AddGroup(BFFollowGroup group)
    {
        // Every add or remove reruns UpdateGroup, so the formation is recomputed for the new
        // count.
        m_followGroup.Add(group);

        UpdateGroup(BFEntityEventType.Born);
    }

    public void RemoveGroup(BFFollowGroup group)
    {
        m_followGroup.Remove(group);

        UpdateGroup(BFEntityEventType.Dead);
    }
    #endregion

    #region Move
    public void OnJoyStickDrag(Vector2 rot)
    {
        if (isDead)
            return;

        if (m_clientLockMove)
            return;

        // A non-zero stick vector is stored and cancels auto-move. A zero vector keeps the last
        // direction only when the toggle is on and a direction exists; otherwise the direction is
        // cleared and the fish stops. For example, dragging right and then releasing with the
        // toggle on keeps moving right.
        if (rot != Vector2.zero)
        {
            m_lastVec = rot;
            autoMove = false;
        }
        else
        {
            autoMove = m_autoMoveToggle && m_lastVec != Vector2.zero;
            if (!autoMove)
                m_lastVec = Vector2.zero;
        }

        this.ClientMove(m_lastVec);
    }

    public void StopMove()
    {
        // Clears the stored direction and sends a zero vector, which only takes effect under
        // client drive.
        m_lastVec = Vector2.zero;
        this.ClientMove(m_lastVec);
    }

    public override void ClientMove(Vector2 rot)
    {
        // Only client-driven movement accepts a direction; under server drive the vector is
        // dropped.
        if (driveType == MoveDriveType.ClientDrive)
            speedCtrler.SetMoveVect(rot);
    }

    protected override void ProcessMove()
    {
        // 客户端操作方式

        if (driveType == MoveDriveType.ClientDrive)
        {
            ProcessJoyStickMove();

            // 公共move流程
            base.ProcessMove();
        }
        else
        {
            base.ProcessMove();
            
            //转回摇杆方式，停转后切换回摇杆
            m_lastVec = BFCommon.WorldRotToPlaneRot(m_moveTarget.rot);
            m_speedCtrler.vectNow = m_lastVec;
        }
    }

    void ProcessJoyStickMove()
    {
        if (m_clientLockMove)
            return;

        // Steps toward the speed controller's plane direction at localSpeed * deltaTime, first
        // along the rotation GetLookRotation returns for this frame.
        var plane = this.speedCtrler.vectNow;
        var vect = BFCommon.PlaneRotToWorldRot( plane );
        if (vect != Vector3.zero)
        {
            float deltaTime = Time.deltaTime;
            Quaternion rotTarget = BFCommon.GetLookRotation(trans, vect, deltaTime);

            float dist = localSpeed * deltaTime;

            Vector3 newDir = rotTarget * Vector3.forward;

            Vector3 newPos = m_moveNow.pos + newDir * dist;

            bool canMove = BFCommon.EnaMove(newPos, newDir, 0);

            // If the rotated heading is blocked, the raw input direction is tried for the same
            // distance.
            if (!canMove)
            {
                newDir = vect;

                newPos = m_moveNow.pos + newDir * dist;

                canMove = BFCommon.EnaMove(newPos, newDir, 0);
            }

            if (canMove)
            {
                m_moveTarget.pos = newPos;
                m_moveTarget.rot = newDir;
            }
            else if( autoMove && m_lastBoarder == BFMapBoarder.None)
            {
                // Both directions are blocked while auto-moving, so the border that was hit picks
                // a new direction along it. Top or Bottom turns right or left by the sign of the
                // heading's world-forward part; Left or Right turns up or down by the sign of its
                // world-up part. The border is remembered, so this runs once until autoMove is
                // turned off.
                var boarder = BFCommon.CheckMapBoarder(newPos, newDir, 0);
                if (boarder == BFMapBoarder.Top || boarder == BFMapBoarder.Bottom)
                {
                    m_lastVec = Vector3.Dot(newDir, Vector3.forward) > 0 ? Vector2.right : Vector2.left;
                    ClientMove(m_lastVec);
                }
                else if (boarder == BFMapBoarder.Left || boarder == BFMapBoarder.Right)
                {

                    m_lastVec = Vector3.Dot(newDir, Vector3.up) > 0 ? Vector2.up : Vector2.down;
                    ClientMove(m_lastVec);
                }

                m_lastBoarder = boarder;
            }

        }
    }
    #endregion

    #region IBFTarget
    public void ReqAttackByAttBtn(int skillId, params object[] param)
    {
        if (isDead)
            return;

        Vector3 aimDir;
        if (param != null && param.Length > 0)
        {
            // AI传过来的攻击朝向，可能与当前方向不同
            m_attackDirect = (Vector3)param[0];
            aimDir = m_attackDirect;
        }
        else
        {
            // 攻击按钮，攻击方向是当前朝向
            aimDir = this.moveNow.forward;
        }

        // 本地使用世界坐标，送出去的就是平面坐标
        BFDataMgr.instance.AttackRequestByGroup(skillId, GetChaseGroupsInAttRange(aimDir));
        
        // Groups in range get their own attack request first. The king's request follows, with the
        // aim turned into a normalized plane vector and the SelfAllFollow influence target.
        BFDataMgr.instance.AttackRequest(this.tagId, BFCommon.WorldRotToPlaneRot(aimDir).normalized, skillId, SkillInfluenceTarget.SelfAllFollow);
    }
    
    /// <summary>
    /// 获取攻击范围内正在追击的跟班信息
    /// </summary>
    /// <param name="attVect">攻击向量（将会根据这个向量寻找攻击范围）</param>
    private Dictionary<int, Vector2> GetChaseGroupsInAttRange(Vector3 attVect)
    {
        // Both the default of 100 and the config's range (squared) are compared against squared
        // distance. For example, attackRange 8 gives 64, so a group 7 units away within 15 degrees
        // of attVect qualifies.
        float attRange = 100;

        var groupCfg = GetGroupCfg();
        if (groupCfg != null)
        {
            attRange = groupCfg.attackRange;
            attRange *= attRange;
        }

        var kingPos = moveNow.pos;
        var dic = new Dictionary<int, Vector2>();
        m_followGroup.ForEach(group =>
        {
            // Only groups whose AI holds a chase target count; the value stored is the plane
            // vector from the group to that target, keyed by group tag.
            var npcFish = group.ai.GetVar("CHASE_TARGET") as BFFish;
            if (npcFish != null)
            {
                // 1、进入攻击范围 2、夹角小于15度
                var groupPos = group.moveNow.pos;
                var groupVect = groupPos - kingPos;
                if (Vector3.Angle(groupVect, attVect) <= 15 && groupVect.sqrMagnitude <= attRange)
                {
                    dic.Add(group.tagId, BFCommon.WorldRotToPlaneRot(npcFish.moveNow.pos - groupPos));
                }
            }
        });
        return dic;
    }

    public override void AttackHit(BFFish beAttFish)
    {
        base.AttackHit(beAttFish);

        // After the base hit handling, every group gets the hit fish as a PlayerAttack focus.
        CheckGroupsAttTarget(BFTargetFocusInfo.Type.PlayerAttack, beAttFish);
    }
    #endregion

    #region AI

    public void UpdateGroup(BFEntityEventType type)
    {
        // With no followers left while the stick is locked, the fish is returned to Idle.
        if (m_followGroup.Count == 0 && m_clientLockMove)
            state = BFFishState.Idle;

        if (isPlayerSelf)
            UpdateGroupAlignPos();
    }

    /// <summary>
    /// 更新跟班对齐花名册
    /// </summary>
    private void UpdateGroupAlignPos()
    {
        int len = m_followGroup.Count;
        if (len == 0)
            return;

        // An underlying enum value of 0 selects the trailing formation, and any other value
        // selects the attack formation; the constructor starts at Normal.
        if ((int)m_alignType == 0)
        {
            NormalAlign();
        }
        else
        {
            AttackAlign();
        }
    }

    private void NormalAlign()
    {
        if (this.trans == null)
            return;
  
        int len = m_followGroup.Count;
        int index = 0;
        // Offsets are built in world space behind the king, then multiplied by the inverse of the
        // king's rotation so UpdateAlignPos receives them in the king's local frame.
        Vector3 forward = -this.trans.forward;
        Quaternion quat = Quaternion.Inverse(Quaternion.Euler(m_trans.eulerAngles));
        float dist = 0;
        float lastRadius = 0;
        for (; index < len; index++)
        {
            BFFollowGroup group = m_followGroup[index];

            Vector3 vect = Vector3.zero;

            //第一个
            if (index == 0)
            {
                // The first group sits at king radius + its own radius + its maxDistToKing behind
                // the king; for example, 2 + 1 + 3 = 6.
                dist = radius + group.radius + group.cfg.maxDistToKing;
                vect = quat * (dist * forward);

                lastRadius = group.radius;

                group.UpdateAlignPos(vect);
                continue;
            }

            //第二个
            if (index == 1 && len == 2)
            {
                // With exactly two groups, the second lines up further back by the first group's
                // radius, its own radius and the config interval. With three or more, the loop
                // stops at index 1 and AlignTest places the rest from the first group's distance.
                dist += lastRadius + group.radius + cfg.intervel;
                vect = quat * (dist * forward);

                group.UpdateAlignPos(vect);
                continue;
            }

            break;
        }

        if (len == 1 || len == 2)
            return;

        AlignTest(len, index, lastRadius, dist, forward, quat);
    }

    /// <summary>
    /// 更新后方队形
    /// </summary>
    /// <param name="cnt"></param>
    /// <param name="counter"></param>
    /// <param name="lastRadius"></param>
    /// <param name="dist"></param>
    private void AlignTest(int cnt, int counter, float lastRadius, float dist, Vector3 vect, Quaternion quat)
    {
        // Places groups from index counter onward in rows that step away from the king along vect.
        // Each outer pass walks row from rows down to 1, taking two groups per row above 1 and one
        // for row 1. Pairs sit at curPos ± offset, and the sideways offset grows by half a gap per
        // row. For example, with three groups from NormalAlign: counter 1, rows 2, and row 2
        // places groups 1 and 2; counter reaches 3 and both loops end.
        Vector3 kingPos = m_moveNow.pos;
        int rows = 2;
        while (true)
        {
            float maxRadius = lastRadius;

            float deltaDist = 0;

            for (int row = rows; row > 0; row--)
            {
                //速度相同时多队排列
                float rowRadius = 0;
                float rowMaxRadius = 0;

                //最后一排
                int count = row > 1 ? 2 : 1;
                // When fewer groups remain than this row takes, the one remaining group is placed
                // offset to one side and the row loop ends.
                if (counter + count > cnt)
                {
                    BFFollowGroup group = m_followGroup[counter];

                    float gap = (maxRadius + group.radius + cfg.intervel) ;
                    // gap * 1.414 is the gap's diagonal; half of it sets how far this row sits
                    // beyond the depth reached so far.
                    float gap45 = gap * 1.414f;
                    Vector3 gapDir = vect * gap;
                    // Rotating the gap vector -90 degrees about world X gives the direction the
                    // row spreads across.
                    Vector3 newDir = Quaternion.Euler(-90, 0, 0) * gapDir;

                    Vector3 curPos = kingPos + vect * (dist + deltaDist + gap45 * 0.5f);

                    Vector3 offset = (row - 1) * 0.5f * newDir;
                    Vector3 newPos = curPos + offset;

                    //对齐
                    Vector3 newDir2 = quat * (newPos - kingPos);
                    group.UpdateAlignPos(newDir2);

                    counter++;

                    break;
                }

                for (int i = 0; i < count; i++)
                {
                    BFFollowGroup group = m_followGroup[counter];

                    float gap = (maxRadius + group.radius + cfg.intervel);
                    float gap45 = gap * 1.414f * 0.5f;
                    Vector3 gapDir = vect * gap;
                    Vector3 newDir = Quaternion.Euler(-90, 0, 0) * gapDir;

                    Vector3 curPos = kingPos + vect * (dist + deltaDist + gap45);

                    if (count == 2)
                    {
                        Vector3 offset = (row - 1) * 0.5f * newDir;

                        if (i == 0)
                            group.UpdateAlignPos(quat * (curPos + offset - kingPos));
                        else
                            group.UpdateAlignPos(quat * (curPos - offset - kingPos));
                    }
                    else
                    {
                        group.UpdateAlignPos(quat * (curPos - kingPos));
                    }

                    // Row depth is the largest half-diagonal in the row, and the row's largest
                    // radius becomes the spacing base for the next row.
                    if (rowRadius < gap45)
                        rowRadius = gap45;

                    if (rowMaxRadius < group.radius)
                        rowMaxRadius = group.radius;

                    counter++;
                }

                deltaDist += rowRadius;
                maxRadius = rowMaxRadius;

                // The first row's largest radius is kept to push the next pass further back.
                if (row == rows)
                    lastRadius = rowMaxRadius;

                if (counter >= cnt)
                    break;
            }

            //跳出多队列训话
            if (cnt <= rows * rows)
                break;

            dist += lastRadius;

            rows++;
        }

    }

    /// <summary>
    /// 更新攻击花名册
    /// </summary>
    private void AttackAlign()
    {
        int len = m_followGroup.Count;
        // The attack formation puts followers ahead of the king along trans.forward, converted to
        // the king's local frame as in NormalAlign.
        Vector3 vect = this.trans.forward;
        Quaternion quat = Quaternion.Inverse(Quaternion.Euler(m_trans.eulerAngles));

        float dist = 0;
        if (len == 1)
        {
            BFFollowGroup group = m_followGroup[0];
            dist = radius + group.radius + group.cfg.maxDistToKing;
            Vector3 p = quat * (dist * vect);

            group.UpdateAlignPos(p);
        }
        else if (len == 2)
        {
            // Each of the two groups sits at its own distance ahead and is pushed to the opposite
            // side by the other group's radius: the first along the rotated direction, the second
            // against it.
            for (int i = 0; i < 2; i++)
            {
                BFFollowGroup group = m_followGroup[i];

                dist = radius + group.radius + group.cfg.maxDistToKing;
                Vector3 vect0 = vect * dist;
            
                Vector3 vect1 = (Quaternion.Euler(-90, 0, 0) * vect0).normalized;

                int dir = i == 0 ? 1 : -1;
                float otherRadius = i == 0 ? m_followGroup[1].radius : m_followGroup[0].radius;

                Vector3 p = quat * (vect0 + vect1 * dir * otherRadius);
                group.UpdateAlignPos(p);
            }
        }
        else
        {
            // Three or more groups go to AlignTest from index 0, starting one unit beyond the
            // king's radius, with the king's radius as the first spacing.
            AlignTest(len, 0, this.radius, this.radius + 1, vect, quat);
        }
    }

    private float GetGroupMaxRadius(int startIdx, int endIdx)
    {
        float maxRadius = 0;

        var len = groups.Count;
        // Returns the largest radius among groups startIdx to endIdx-1. It returns 0 unless
        // startIdx > 0, endIdx < count and endIdx > startIdx.
        var bSearch = startIdx > 0 && endIdx < len && endIdx > startIdx;
        if (bSearch)
        {
            for (int i = startIdx; i < endIdx; i++)
            {
                var group = groups[i];
                if (maxRadius < group.radius)
                    maxRadius = group.radius;
            }
        }

        return maxRadius;
    }
    #endregion

    #region EntityState
    public override void Die()
    {
        base.Die();
        m_state = BFFishState.Idle;
        m_lockLocalSpeed = false;
        // Clearing renderUpdate stops the focused king from sending position updates until the
        // death animation ends.
        this.renderUpdate = false;

        // Followers are destroyed along with the king, and movement input is cleared.
        DestroyGroups();
        this.StopMove();

        // 死亡动作
        m_aniCtrler.PlayAni("Dead", null, ()=>{
            // When the death animation ends, the object is hidden and render updates resume.
            SetGameObjectAcitve(false);
            renderUpdate = true;
        }, false, -1);

        // 死亡粒子
        m_particleCtrler.PlayDieEff();

        // 移掉服务端驱动的移动方式
        if (isPlayerSelf)
            m_moveCtrler.RemoveMovement(BFMoveType.ServerDrive);

        // Server drive is removed only for the player's own king; the move controller is
        // deactivated for every king.
        m_moveCtrler.Active(false);

        EventDispatcher.instance.DispatchEvent(
            "BF_ENTITY_EVENT",
            BFEntityEventType.PlayerDie,
            this);

        if (isPlayerFocused)
        {
            CameraFovAni.instance.SetFishCamAni(15, 0.2f, -1, false, true);
        }

        // Clears the search target so it does not carry over past death.
        if (m_searchCtrler != null)
            m_searchCtrler.ClearTarget();
    }

    public override void Reborn()
    {
        base.Reborn();

        // Reverses Die: rendering and animation restart, movement is reactivated and the object is
        // shown before listeners and the AI hear of the rebirth.
        renderUpdate = true;

        m_aniCtrler.ReStart();
        m_moveCtrler.Active(true);
        
        SetGameObjectAcitve(true);

        EventDispatcher.instance.DispatchEvent(
            "BF_ENTITY_EVENT",
            BFEntityEventType.Reborn,
            this);

        SendAIEvent(BFEntityEventType.Reborn);

        if (isPlayerFocused)
        {
            CameraFovAni.instance.SetFishCamAni(36.04507f, 0.2f, 0, false, true);
        }
    }
    #endregion

    public override void Update()
    {
        base.Update();

        if (m_searchCtrler != null)
            m_searchCtrler.Update();
    }

    protected override void RenderUpdate()
    {
        base.RenderUpdate();

        // Position is only broadcast for the focused fish, and not while the death animation runs.
        if (this.isPlayerFocused && this.renderUpdate)
        {
            EventDispatcher.instance.DispatchEvent(
                "BF_PLAYER_POS_UPDATE",
                m_moveNow.pos);
        }
    }

    protected override void OnFocusChange(bool focused)
    {
        // Focus is mirrored onto every follower before the change is announced.
        var list = this.groups;
        if (list != null)
        {
            for (int i = 0, cnt = list.Count; i < cnt; i++)
            {
                list[i].isPlayerFocused = focused;
            }
        }

        EventDispatcher.instance.DispatchEvent(
            "BF_ENTITY_EVENT",
            BFEntityEventType.FocusChange,
            this);
    }

    public override void BeAttacked(int attackerTag)
    {
        base.BeAttacked(attackerTag);

        m_uiCtrler.ShowHpSlider();
        m_particleCtrler.PlayBeAttEff(isPlayerSelf);
        m_matCtrler.PlayBeAttEff();
        PlayHurtAni();

        // Followers only switch to the attacker if it still exists and is not destroyed; the
        // king's AI and every follower's AI get KingBeAtt either way.
        var attackFish = BFLogicMgr.instance.world.GetEntity(attackerTag) as BFFish;
        if (attackFish != null && !attackFish.isDestroyed)
        {
            CheckGroupsAttTarget(BFTargetFocusInfo.Type.AttackMe, attackFish);
        }

        this.SendAIEvent(BFEntityEventType.KingBeAtt);

        // 外来打鱼鱼一起反击
        groups.ForEach(group => group.SendAIEvent(BFEntityEventType.KingBeAtt));
    }

    #region Skills
    public override void OnVortexAttractStart()
    {
        base.OnVortexAttractStart();

        // Vortex attraction hands the player's own king to server-driven movement and passes the
        // start on to every follower.
        if (isPlayerSelf)
            moveCtrler.SetMovement(BFMoveType.ServerDrive, null);
        groups.ForEach(group => group.OnVortexAttractStart());
    }

    public override void OnVortexAttractReady()
    {
        base.OnVortexAttractReady();

        // From here on, localSpeed writes are ignored; the current stopped state is saved for
        // OnVortexAttractStop.
        m_lockLocalSpeed = true;
        m_lastIsStop = m_moveState == BFMoveState.Stop;
    }

    public override void OnVortexAttractStop()
    {
        base.OnVortexAttractStop();

        // Server drive is kept while the state is VortexSwallow.
        if(isPlayerSelf && state != BFFishState.VortexSwallow)
            moveCtrler.RemoveMovement(BFMoveType.ServerDrive);

        groups.ForEach(group => group.OnVortexAttractStop());

        // Speed is unlocked before it is written, or the setter would drop syncSpeed; a fish that
        // was stopped is stopped again instead.
        m_lockLocalSpeed = false;
        if (m_lastIsStop)
            StopMove();
        else
            localSpeed = syncSpeed;
    }

    public override void OnVortexSwallow()
    {
        base.OnVortexSwallow();

        if (isPlayerSelf)
            moveCtrler.SetMovement(BFMoveType.ServerDrive, null);

        groups.ForEach(group => group.OnVortexSwallow());
    }

    public override void OnEnterWormhole()
    {
        base.OnEnterWormhole();

        if (isPlayerSelf)
            moveCtrler.SetMovement(BFMoveType.ServerDrive, null);
    }

    public override void OnLeaveWormhole()
    {
        base.OnLeaveWormhole();

        if (isPlayerSelf)
        {
            // Leaving a wormhole returns the player's own king to joystick control with no
            // movement.
            moveCtrler.RemoveMovement(BFMoveType.ServerDrive);
            StopMove();
        }
    }
    #endregion

    #region BF_TO_CS
    public override void SetGameObjectAcitve(bool active)
    {
        base.SetGameObjectAcitve(active);
        
        // The UI follows the object's active state.
        m_uiCtrler.SetActive(active);
    }

    public BFFollowGroupCfgItem GetGroupCfg()
    {
        // A two-step lookup from the king's follow fish id to its group config; it returns null if
        // the follow fish entry is missing.
        var followCfg = BFCfgMgr.instance.followFishCfg.GetCfg(m_cfg.followFishId);
        if (followCfg != null)
            return BFCfgMgr.instance.followGroupCfg.GetCfg(followCfg.groupId);
        return null;
    }
    
    /// <summary>
    /// 锁摇杆操作（技能释放中）
    /// </summary>
    public void LockJoyStickMove(bool lockMove)
    {
        // Acts only on a change. Locking stops movement and, if an AI attack direction is pending,
        // turns the fish to it once and clears it. Unlocking just re-enables joystick input.
        if (this.m_clientLockMove != lockMove)
        {
            this.m_clientLockMove = lockMove;

            if(m_clientLockMove)
            {
                this.StopMove();

                //摇杆方式无法转向，通过技能指令修改
                if (m_attackDirect != Vector3.zero)
                {
                    this.moveTarget.rot = m_attackDirect;
                    m_attackDirect = Vector3.zero;
                }
            }
        }
    }

    public override void OnAutoFightStateChange(bool isAuto)
    {
        base.OnAutoFightStateChange(isAuto);

        // A change in auto-fight is passed on to every follower, and the king stops.
        groups.ForEach(g => g.OnAutoFightStateChange(isAuto));
        StopMove();
    }
    
    #region Collision
    protected override void AddToCollisionDetect()
    {
        //基类以非碰撞体的方式加入粗检测aabb tree
        base.AddToCollisionDetect();
        //主角具有碰撞体，要单独以事件模式加入精细检测
        BFColliderMgr.instance.AddCol(BFColLayerType.Food_King, false, this.tagId, this.trans, this.radius, false, null, null, null);
    }

    protected override void RemoveFromCollisionDetect()
    {
        base.RemoveFromCollisionDetect();
        // Mirrors AddToCollisionDetect, removing the Food_King collider by transform.
        BFColliderMgr.instance.RemoveCol(BFColLayerType.Food_King, false, this.trans);
    }
    #endregion
    #endregion

    #region Comman
    public void OnTouchEntity(BFFish fish)
    {
        // Touches are ignored during auto-fight.
        if (isAutoFight)
            return;

        if (fish == null)
            return;

        if (fish.isPlayerSelf)
        {
            // Touching the player's own fish shows the selection ring with auto-hide, and each
            // follower gets TouchPlayerSelf and counterattacks.
            particleCtrler.ShowSelectEff(true);
            groups.ForEach(g =>
                           {
                               g.SendAIEvent(BFEntityEventType.TouchPlayerSelf);
                               // 反击玩家（受玩家控制的跟班）
                               g.AttackBack();
                           });
        }
        else
        {
            // 将玩家触碰到的目标，当做自己攻击目标，反击
            CheckGroupsAttTarget(BFTargetFocusInfo.Type.PlayerTouch, fish);
            
            //进行自动攻击目标搜索
            if (m_searchCtrler != null)
                m_searchCtrler.OnTouchEnemy(fish); 
        }
    }

    public int GetIndex(BFFollowGroup group)
    {
        // Returns -1 when the group is not a follower.
        return m_followGroup.IndexOf(group);
    }
    #endregion

    #region Skill
    public override void LevelUp(int level)
    {
        // The same level is a no-op; otherwise base level-up runs and the AI is told before the
        // radius is read from the level table.
        if (m_level == level)
            return;
        
        base.LevelUp(level);

        SendAIEvent(BFEntityEventType.KingLevelUp, level);

        var cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(subId, level);
        // Without a level entry, the radius and collider sizes stay unchanged.
        if (cfg == null)
            return;
        m_radius = cfg.radius;

        // The new radius is pushed to both collision systems.
        ColliderManager.instance.UpdateFishRadius(m_trans, m_radius);

        // 成长吞食判定修改
        BFColliderMgr.instance.UpdateColRadius(m_trans, m_radius);
    }
    #endregion

    public void CheckGroupsAttTarget(BFTargetFocusInfo.Type type, BFFish target)
    {
        // One focus info instance is built and handed to every follower.
        var focusInfo = new BFTargetFocusInfo();
        focusInfo.type = type;
        focusInfo.target = target;

        // 传递主角攻击的目标给跟班
        this.groups.ForEach(g => g.CheckAttackTarget(focusInfo));
    }

}
