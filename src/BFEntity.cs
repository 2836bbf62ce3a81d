/*
 * Base for battle entities: it holds identity, speeds, visibility flags and two poses,
 * m_moveTarget where the entity should be and m_moveNow where it is drawn. Update runs LogicUpate
 * and then RenderUpdate, which re-checks camera visibility and copies m_moveNow onto the Transform
 * while the server marks the entity visible. Three of the four sync overloads convert incoming
 * data, set the target, jump m_moveNow straight to it and render at once. GetSvrMoveInfo reports
 * the plane pose only when it has changed since the last report.
 */
using UnityEngine;
public class BFEntity
{
    //唯一ID
    protected BFEntityType m_type;
    protected int m_tagId;
    protected int m_subId;
    protected int m_teamId;
    protected Transform m_trans;
    protected Transform m_hips;
    protected int m_initLayer;
    //状态
    protected float m_baseSpeed;//基础速度，固定值
    protected float m_serverSpeed;//将同步到本地的速度保存在这里
    protected float m_localSpeed;//服务器传递过来的速度，会过滤，如个位数给0，小于0.1
    protected bool m_isDead;//是否死掉
    protected bool m_isDestroyed;
    protected bool m_isServerVisible = true;//服务器是否可视
    protected bool m_isClientVisible;//是否在摄像机范围之内
    protected bool m_objActiveState=true;//物体Active状态
    //移动渲染
    protected bool m_athletic;
    /// <summary>
    /// Cleared to stop RenderUpdate from touching visibility and the Transform.
    /// </summary>
    protected bool m_renderUpdate = true;
    /// <summary>
    /// Holds the last server move taken by BFDynamic.ProcessMove.
    /// </summary>
    protected BFServerMoveData m_curSvrFrameData;
    protected BFClientMoveData m_moveTarget;
    protected BFClientMove m_moveNow;
    //消息发送记录，用于控制不发送过密的消息
    protected Vector2 m_posLastSend;
    /// <summary>
    /// Together with m_posLastSend, the last pose returned by GetSvrMoveInfo; both start at zero.
    /// </summary>
    protected Vector2 m_rotLastSend;

    /// <summary>
    /// 缓冲池的slot，由于有对象池机制，在appendList时收回引用
    /// </summary>
    protected PrefabSlot m_slot;
    /// <summary>
    /// 存在的时间
    /// </summary>
    protected float m_existTime=0f;//存在时间
	protected float m_radius=1f;//类似半径的体积
	

    public BFEntity(Transform trans, int tagId, int subId)
    {
        m_trans = trans;
        m_tagId = tagId;
        m_subId = subId;
    }
    public virtual void InitStart()
    {
        //trans和hips接口
        m_initLayer = m_trans.gameObject.layer;

        // A camera-only check at start that ignores server visibility; it reads m_moveNow.pos, so
        // m_moveNow must be set before InitStart is called.
        VisibilityUpdate(false);
        if (isDead)
        {
            // An entity that is already dead starts hidden.
            SetGameObjectAcitve(false);
        }
    }
    public virtual void Update()
    {
        LogicUpate();
        RenderUpdate();
    }
    /// <summary>
    /// 逻辑更新
    /// </summary>
    protected virtual void LogicUpate()
    {
    }
    /// <summary>
    /// 渲染更新 存在 远景 离开
    /// </summary>
    protected virtual void RenderUpdate()
    {
        // Nothing happens until a current pose exists; with renderUpdate cleared, visibility and
        // the Transform are left as they are.
        if (renderUpdate && m_moveNow != null)
        {
            VisibilityUpdate();
            //远景或者
            if (m_trans != null && isServerVisible)
            {
                // The Transform is written only while the entity is server visible, so a
                // server-hidden entity keeps its last drawn pose.
                m_trans.position = m_moveNow.pos;
                m_trans.rotation = m_moveNow.rot;
            }
        }
    }
    /// <summary>
    /// 可视性更新，这里处理可视化的物体激活，显示
    /// </summary>
    /// <param name="checkServerVisible">是否view逻辑包括服务器state,false为只调用客户端摄像机的雾化</param>
    protected virtual void VisibilityUpdate(bool checkServerVisible = true)
    {
        bool isClientVisibleOld = m_isClientVisible;
        // With checkServerVisible false only the camera test counts; otherwise a server-hidden
        // entity is never client-visible.
        bool isClientVisibleNew = (!checkServerVisible || isServerVisible) && BFLogicMgr.instance.camCtrler.IsInScreen(m_moveNow.pos, m_radius);
        // OnVisibilityChange fires only on a change, not every frame.
        if (isClientVisibleOld != isClientVisibleNew)
        {
            m_isClientVisible = isClientVisibleNew;
            OnVisibilityChange();
        }
    }
	/// <summary>
	/// 客户可视性改变，如需要对renderUpdate过滤，子对象需要实现此方法
	/// </summary>
	protected virtual void OnVisibilityChange()
	{
	}

    ////////////////////////////////////////////////方法区

    public virtual void Destroy()
    {
        m_isDead = true;
        m_isDestroyed = true;
        if (m_trans != null)
        {
            GameObject.Destroy(m_trans.gameObject);
        }
        // The entity is flagged dead and its GameObject destroyed before the controller is told to
        // drop it by tag.
        BFEntityCtrler.instance.DestroyEntity(tagId);
    }
    /// <summary>
    /// 获得服务器的变化数据
    /// </summary>
    public virtual BFServerMoveData GetSvrMoveInfo()
    {
        Vector2 pos = planePos;
        Vector2 rot = planeRot;
        // The direction is normalised before comparison so only heading matters; speed is not
        // compared, so a speed change alone reports nothing.
        rot.Normalize();
        //如果没有发生改变不发送消息
        if (m_posLastSend != pos || m_rotLastSend != rot)
        {
            // Unity's vector equality tolerates tiny differences, so sub-threshold jitter is not
            // reported; the first call reports unless the pose is exactly zero.
            m_posLastSend = pos;
            m_rotLastSend = rot;
            return new BFServerMoveData(BFSyncMoveType.FrameMove, pos, rot, localSpeed);
        }
        return null;
    }
    /// <summary>
    /// 被服务器同步一帧数据，此方法应该用在需要马上同步移动信息的地方
    /// </summary>
    public virtual void SyncMoveBySvr(BFServerMoveData move, bool ifSyncSvrSpeed = false)
    {
        // Null moves are ignored; localSpeed always takes the server speed, while syncSpeed does
        // so only when ifSyncSvrSpeed is true.
        if (move == null) return;
        //移动
        m_moveTarget = BFCommon.GetClientMoveData(move);
        //速度
        if (ifSyncSvrSpeed)
        {
            syncSpeed = move.speed;
        }
        localSpeed = move.speed;
        // m_moveNow jumps straight to the target instead of moving toward it, and is then drawn
        // immediately.
        m_moveNow = GetClientMoveData(m_moveTarget);
        RenderUpdate();
    }
    public virtual void SyncMoveBySvr(BFSyncData.Move move, bool ifSyncSvrSpeed = false)
    {
        // Same as the overload above, but converts through the protected GetClientMoveData, which
        // also passes the position through MakePosInMapZone.
        if (move == null) return;
        //移动
        m_moveTarget = GetClientMoveData(move);
        //速度
        if (ifSyncSvrSpeed)
        {
            syncSpeed = (float)move.speed;
        }
        localSpeed = (float)move.speed;
        m_moveNow = GetClientMoveData(m_moveTarget);
        RenderUpdate();
    }
    public virtual void SyncMoveByClient(BFClientMoveData move)
    {
        if (move == null) return;
        // Uses client data as given, with no conversion, and leaves speeds unchanged.
        m_moveTarget = move;
        m_moveNow = GetClientMoveData(move);
        RenderUpdate();
    }
    /// <summary>
    /// 用来强制客户端对象同步下一步位置，如发子弹，就需要立刻刷新对应的目标物体的5米以外破碎时的位置
    /// </summary>
    /// <param name="pos"></param>
    public virtual void SyncMoveByClient(Vector3 pos)
    {
        // Moves the position only and keeps the rotation; both poses must already exist, and the
        // Transform follows on the next RenderUpdate.
        m_moveTarget.pos = pos;
        m_moveNow.pos = pos;
    }
    /// <summary>
    /// 后台数据同步，不需要调用updatedata，如果需要根据数据片段来恢复对列，需要子类实现接口
    /// </summary>
    public virtual void SyncMove(BFServerMoveData mv)
    {
    }
    public virtual void SyncMove(BFSyncData.Move move)
    {
    }
    //*****************
    protected BFClientMove GetClientMoveData(BFClientMoveData move)
    {
        // Reads trans first, so the Transform must exist; a zero direction keeps the Transform's
        // current rotation, because LookRotation needs a nonzero vector.
        Quaternion rot = trans.rotation;
        if (move.rot != Vector3.zero)
        {
            rot = Quaternion.LookRotation(move.rot);
        }
        return new BFClientMove(move.pos, rot);
    }

    /// <summary>
    /// 同步坐标，时间，方向数据
    /// </summary>
    /// <param name="move"></param>
    /// <returns></returns>
    protected virtual BFClientMoveData GetClientMoveData(BFSyncData.Move move)
    {
        Vector3 pos = BFCommon.PlanePosToWorldPos((Vector2)move.pos);
        // The converted position is passed through BFCommon.MakePosInMapZone before use.
        pos = BFCommon.MakePosInMapZone(pos, 0f);
        Vector3 rot = BFCommon.PlaneRotToWorldRot((Vector2)move.vec);
        return new BFClientMoveData(move.type, pos, rot);
    }
    public virtual void SetGameObjectAcitve(bool active)
    {
        if (m_trans != null)
        {
            GameObject obj = m_trans.gameObject;
            // SetActive is called only on an actual change; the recorded state is updated even
            // without a Transform.
            if (obj.activeSelf != active)
            {
                obj.SetActive(active);
            }
        }
        m_objActiveState = active;
    }
    /// <summary>
    /// Sets syncSpeed and optionally copies it to localSpeed; SyncLocalSpdToSvr does only that
    /// copy.
    /// </summary>
    protected void SetSvrSpd(float value, bool syncLocalSpd)
    {
        syncSpeed = value;
        if (syncLocalSpd)
        {
            localSpeed = syncSpeed;
        }
    }
    public void SyncLocalSpdToSvr()
    {
        localSpeed = syncSpeed;
    }

    //************property
    public BFEntityType type
    {
        get
        {
            return m_type;
        }
    }
    public int tagId
    {
        get
        {
            return m_tagId;
        }
    }
    public int subId
    {
        get
        {
            return m_subId;
        }
    }
    public float radius
    {
        get
        {
            return m_radius;
        }
    }
    /// <summary>
    /// Virtual, so subclasses may change where speeds are stored; the sync methods go through these
    /// properties rather than the fields.
    /// </summary>
    public virtual float syncSpeed
    {
        get
        {
            return m_serverSpeed;
        }
        set
        {
            m_serverSpeed = value;
        }
    }
    public virtual float localSpeed
    {
        get
        {
            return m_localSpeed;
        }
        set
        {
             m_localSpeed = value;
        }
    }
    /// <summary>
    /// 基础速度，固定值
    /// </summary>
    public virtual float baseSpeed
    {
        get
        {
            return m_baseSpeed;
        }
    }
    public Vector2 planePos
    {
        get
        {
            // Reads moveNow, so a current pose must exist.
            return BFCommon.WorldPosToPlanePos(moveNow.pos);
        }
    }
    public Vector2 planeRot
    {
        get
        {
            return BFCommon.WorldRotToPlaneRot(moveNow.forward);
        }
    }
    public Transform trans
    {
        get
        {
            return m_trans;
        }
    }
    public BFClientMoveData moveTarget
    {
        get
        {
            return m_moveTarget;
        }
    }
    public BFClientMove moveNow
    {
        get
        {
            return m_moveNow;
        }
    }
    public bool isDead
    {
        get
        {
            return m_isDead;
        }
        set
        {
            m_isDead = value;
        }
    }
    public bool isDestroyed
    {
        get
        {
            return m_isDestroyed;
        }
    }
    public bool isClientVisible
    {
        get
        {
            return m_isClientVisible;
        }
    }
    public virtual bool isServerVisible
    {
        get
        {
            return m_isServerVisible;
        }
        set
        {
            // Non-athletic entities that are alive show or hide their GameObject with server
            // visibility; athletic ones such as BFDynamic keep their active state.
            m_isServerVisible = value;
            //玩家对象为了解决碰撞需要隐藏，故这里是每帧判断
            if (!athletic && !isDead)
            {
                SetGameObjectAcitve(m_isServerVisible);
            }
        }
    }
    public bool renderUpdate
    {
        get
        {
            return m_renderUpdate;
        }
        set
        {
            m_renderUpdate = value;
        }
    }
    /// <summary>
    /// 是否参与移动,客户端是否渲染临时隐藏
    /// </summary>
    public bool athletic
    {
        get
        {
            return m_athletic;
        }
    }
    public Transform hips
    {
        get
        {
            return m_hips;
        }
    }
    public PrefabSlot slot
    {
        get
        {
            return m_slot;
        }
    }
    /// <summary>
    /// 创建到现在存在的毫秒数
    /// </summary>
    public float existTime
    {
        get
        {
            return m_existTime;
        }
        set
        {
            m_existTime = value;
        }
    }
    public int teamId
    {
        get
        {
            return m_teamId;
        }
        set
        {
            m_teamId = value;
        }
    }
}
