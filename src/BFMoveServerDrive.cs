/*
 * Moves an entity toward the last position synced from the server, at its localSpeed, in the stage
 * held in m_stage. UpdateParam sets the stage from its first argument. In MoveToSyncPos, each
 * Update steps toward moveTarget.pos and turns toward moveTarget.rot. When a step would overshoot,
 * or the position already matches, the stage becomes ReachSyncPos. The next Update then sets the
 * Stop state and calls OnMoveStop once. Subclasses replace Move to add their own driving.
 */
using UnityEngine;


/// <summary>
/// 服务端驱动的纯客户端移动方式（客户端需要同步服务端）
/// 你给什么你就是什么，纯客户端移动方式，需要同步服务端数据
/// 其他各种移动方式有以下两种不可兼容其一的情况：
/// 1. 在判定程序直接判定位置的方式，需要纯服务端同步驱动的移动方式（如敌方鱼,npc等）
/// 2. 需要处理移动速度问题的移动方式（如玩家控制的主鱼等）
/// </summary>
public class BFMoveServerDrive : BFMove
{
    protected BFSyncPosStage m_stage;

    public BFMoveServerDrive(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.ServerDrive;
        driveType = MoveDriveType.ServerDrive;
    }

    public override void UpdateParam(params object[] param)
    {
        base.UpdateParam(param);
        // param[0] must be a BFSyncPosStage; setting MoveToSyncPos again restarts the approach to
        // a newly synced target.
        m_stage = (BFSyncPosStage)param[0];
    }

    public override void Update()
    {
        Move();
    }

    protected override void OnMoveStop()
    {
        base.OnMoveStop();
    }

    protected virtual void Move()
    {
        if (m_stage == BFSyncPosStage.MoveToSyncPos)
        { // 由本地朝同步位置移动，需要使用目标速度
            MoveToSyncPos();
        }
        else if (m_stage == BFSyncPosStage.ReachSyncPos)
        {// 已抵达同步位置
            if (m_itf.moveState != BFMoveState.Stop)
            {
                m_itf.moveState = BFMoveState.Stop;
                OnMoveStop();
            }
        }
    }

    private void MoveToSyncPos()
    {
        BFClientMove clientMove = m_itf.moveNow;
        BFClientMoveData moveData = m_itf.moveTarget;
        Vector3 pos = clientMove.pos;
        if (moveData.pos != pos)
        { // 当前位置不在目标位置
            if (m_itf.moveState == BFMoveState.Stop)
            {
                m_itf.moveState = BFMoveState.Move;
                OnMoveStart();
            }
            float delta = Time.deltaTime;
            Vector3 offset = moveData.pos - pos;
            if (offset != Vector3.zero)
            {
                float dist = m_itf.localSpeed * delta;
                // Squared lengths avoid a square root. Example: speed 5 and delta 0.02 give dist
                // 0.1 and dist² 0.01. A target 0.05 away has sqrMagnitude 0.0025, so the entity
                // snaps onto it and the stage ends.
                if (dist * dist > offset.sqrMagnitude)
                { // 这帧按最大速度移动距离大于到目标的距离
                    pos = moveData.pos;
                    m_stage = BFSyncPosStage.ReachSyncPos;
                }
                else
                { // 这帧按最大速度移动的距离小于到目标的距离
                    // Otherwise the entity advances exactly dist along the direction, never past
                    // the target.
                    pos += offset.normalized * dist;
                }
            }
            if (moveData.rot != Vector3.zero)
            {
                Quaternion rot = BFCommon.GetLookRotation(m_itf.trans, moveData.rot, delta);
                clientMove.rot = rot;
            }
            // A NaN position is logged and dropped, keeping the last valid position.
            if (!BFCommon.IsNaN(pos))
            {
                clientMove.pos = pos;
            }
            else
            {
                GameLogger.LogError("pos is NaN!!!!!");
            }
        }
        else
        { // 当前位置在目标位置
            m_stage = BFSyncPosStage.ReachSyncPos;
        }
    }

    /// <summary>
    /// 朝速度与朝向移动到一秒左右
    /// </summary>
    private void MoveUntilNextSync()
    {
        BFClientMove clientMove = m_itf.moveNow;
        BFClientMoveData moveData = m_itf.moveTarget;
        float delta = Time.deltaTime;
        float dist = m_itf.localSpeed * delta;
        // Unlike MoveToSyncPos there is no target point: the position is extrapolated along
        // moveTarget.rot. It is then passed through MakePosInMapZone with the entity radius.
        Vector3 pos = clientMove.pos + moveData.rot.normalized * dist;
        clientMove.pos = BFCommon.MakePosInMapZone(pos, m_itf.radius);
        // Turning happens only when a direction is given and it differs from the current forward.
        if (moveData.rot != Vector3.zero && moveData.rot != clientMove.forward)
        {
            Quaternion rot = BFCommon.GetLookRotation(m_itf.trans, moveData.rot, delta);
            clientMove.rot = rot;
        }
    }
}
