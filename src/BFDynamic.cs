/*
 * Adds server-driven movement to BFEntity. Server moves queued through SyncMove are resolved in
 * ProcessMove, which keeps only the newest move, applies any jump it would otherwise lose, and
 * then either steers toward the server position or snaps to it. Which rule applies depends on
 * driveType, taken from the move controller's current move and defaulting to ClientDrive. A speed
 * controller is created with the entity, initialised after the base in InitStart, and updated
 * after the base in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFDynamic : BFEntity, IBFDynamic, IBFEntity
{
    protected BFMoveState m_moveState;
    protected BFMoveCtrler m_moveCtrler; 
    protected BFSpeedCtrler m_speedCtrler;
    protected List<BFServerMoveData> m_moveSort;
    protected BFSyncMoveType m_curMoveType;
    protected long lastFrameSyncMove;//收到服务器位置，强制同步位置的最后一次帧数
    public BFDynamic(Transform trans, int tagId, int subId) :
        base(trans, tagId, subId)
    {
        // Marks the entity as athletic, so the base isServerVisible setter never toggles its
        // GameObject's active state.
        m_athletic = true;
        m_speedCtrler = new BFSpeedCtrler();
    }
    public override void InitStart()
    {
        base.InitStart();
        m_speedCtrler.InitStart(this);
    }
    public override void Update()
    {
        base.Update();
        m_speedCtrler.Update();
    }
    /// <summary>
    /// 后台数据同步，不需要实现基类方法
    /// </summary>
    /// <param name="mv"></param>
    public override void SyncMove(BFServerMoveData mv)
    {
        // Queued until the next ProcessMove, which drains the whole list.
        m_moveSort.Add(mv);
    }
    /// <summary>
    /// Overridden as empty, so BFSyncData.Move updates are ignored for dynamic entities.
    /// </summary>
    public override void SyncMove(BFSyncData.Move move)
    {
    }
    /// <summary>
    /// 处理服务器同步数据
    /// </summary>
    protected virtual void ProcessMove()
    {
        if (m_moveSort.Count==0)
        {
            return;
        }
        // Only the newest move drives this pass; older ones are discarded by the Clear at the end.
        var move = m_moveSort[m_moveSort.Count-1];

        m_curSvrFrameData = move;
        // When the newest entry is not a Jump, the latest Jump in the batch is snapped to first so
        // that its position is not lost.
        if (move.type != BFSyncMoveType.Jump)
        {
            //如果是跳跃，在跳跃结束后会将服务器位置立刻刷新
            BFServerMoveData moveJump=m_moveSort.FindLast((BFServerMoveData m) =>
            {
                return m.type == BFSyncMoveType.Jump;
            });
            if (moveJump != null)
            {
                SyncMoveBySvr(moveJump);
            }
        }
        if (driveType==MoveDriveType.ClientDrive)
        {
            bool pos = false;
            // Snap instead of steering when the object is inactive yet visible to the server, or
            // on a Jump.
            if (!m_objActiveState && isServerVisible)
            {
                pos = true;
            }
            else if (move.type == BFSyncMoveType.Jump)
            {
                pos = true;
            }
            else if (move.type == BFSyncMoveType.VortexAttract)
            {
                Vector3 svrpos = BFCommon.PlanePosToWorldPos(move.pos);
                Vector3 diff = svrpos - m_moveNow.pos;
                // Speed is set so the entity covers the gap in costTime, for example 3 units with
                // costTime 0.5 gives 6; a costTime of 0 gives an infinite or NaN float rather than
                // an exception.
                float spd = diff.magnitude / move.costTime;
                localSpeed = spd;
                m_moveTarget = BFCommon.GetClientMoveData(move);

                moveCtrler.UpdateCurMoveParams(BFSyncPosStage.MoveToSyncPos);
                // Keeps the facing within 90 degrees of the current forward: the gap itself when
                // it lies ahead, its opposite when it lies behind.
                float dot = Vector3.Dot(diff, m_moveNow.forward);
                if (dot > 0)
                {
                    m_moveTarget.rot = diff;
                }
                else
                {
                    m_moveTarget.rot = -diff;
                }
            }
            else if(move.type==BFSyncMoveType.FrameMove)
            {
                BFClientMoveData data = BFCommon.GetClientMoveData(move);
                // A zero server speed is replaced on the move object itself by twice syncSpeed,
                // and localSpeed is left unchanged.
                if (move.speed == 0)
                {
                    move.speed = syncSpeed * 2;
                    moveCtrler.UpdateCurMoveParams(BFSyncPosStage.MoveToSyncPos);
                }
                else
                {
                    Vector3 svrpos = BFCommon.PlanePosToWorldPos(move.pos);
                    Vector3 diff = svrpos - m_moveNow.pos;
                    // Speed is chosen to close the gap in 0.2 seconds, so a 1.5 unit gap gives
                    // 7.5.
                    move.speed = diff.magnitude / 0.2f;

                    localSpeed = move.speed;
                    float dot4Next = Vector3.Dot(m_moveNow.forward, data.rot);
                    // If the new heading roughly matches the current one but the server position
                    // lies behind along it, the local entity is ahead and waits for the next
                    // position; otherwise it moves toward this one.
                    if (dot4Next > 0 && Vector3.Dot(diff, data.rot) < 0)
                    {
                        moveCtrler.UpdateCurMoveParams(BFSyncPosStage.WaitNextSyncPos);
                    }
                    else
                    {
                        moveCtrler.UpdateCurMoveParams(BFSyncPosStage.MoveToSyncPos);
                    }
                }
                m_moveTarget = data;
            }
            if (pos)
            {
                SyncMoveBySvr(move);
            }
        }
        else
        {
            // A zero speed falls back to syncSpeed; the value is written into the move and drives
            // the thresholds below.
            if (move.speed == 0)
            {
                move.speed = syncSpeed;
            }
            var isPosSync = false;
            // Only FrameMove is corrected, and only while serverFrame is past lastFrameSyncMove,
            // so after a snap no further FrameMove correction happens until a newer server frame
            // arrives.
            if (move.type == BFSyncMoveType.FrameMove)
            {
                //SERVER有帧数据
                if (BFDataMgr.instance.serverFrame>lastFrameSyncMove)
                {
                    Vector3 svrpos = BFCommon.PlanePosToWorldPos(move.pos);
                    Vector3 diff = svrpos - moveNow.pos;

                    // Squared distance is compared with speed squared: at speed 4, a gap over
                    // about 2.83 units (squared 8) snaps, a gap over 0.4 units (squared 0.16)
                    // changes speed by 10 percent, and smaller gaps are left alone.
                    float standDist = move.speed * move.speed;//位置误差距离表准值
                    float diffDist = diff.sqrMagnitude;
                    if (diffDist > 0.5f*standDist)
                    {
                        GameLogger.LogYellow(string.Format("sync pos right now, tag={5},sqr dist={0},nowPos={1},targetPos={2},syncSpeed{3},localSpeed{4},frame{6}",diffDist, BFCommon.WorldPosToPlanePos(moveNow.pos), move.pos,move.speed,localSpeed,tagId,BFDataMgr.instance.serverFrame));
                        isPosSync = true;
                        // This stores serverFrame, the same counter the test above compares it
                        // with.
                        lastFrameSyncMove = BFDataMgr.instance.serverFrame;
                    }
                    else if (diffDist > 0.01f*standDist)
                    {
                        if(Vector3.Dot(diff,move.rot)>0)
                        {
                            //本地实体位置慢于服务器，提高速度
                            localSpeed = move.speed*1.1f;
                        }
                        else
                        {
                            //本地实体位置快于务器，降低速度
                            localSpeed = move.speed * 0.9f;
                        }
                    }
                }
            }
            else if (move.type == BFSyncMoveType.Jump)
            {
                isPosSync = true;
            }
            if (isPosSync)
            {
                SyncMoveBySvr(move);
            }
        }
        // The queue is emptied and the type recorded even when no correction was made.
        m_moveSort.Clear();
        m_curMoveType = move.type;
    }
    /// <summary>
    /// 玩家控制发送协议
    /// </summary>
    public virtual void ClientMove(Vector2 rot)
    {
        
    }
    public virtual void OnMoveEvent(BFMoveEvent type,params object[] arg)
    {

    }

    //***************property************************
    public BFMoveCtrler moveCtrler
    {
        get
        {
            return m_moveCtrler;
        }
    }
    public BFMoveState moveState
    {
        get
        {
            return m_moveState;
        }
        set
        {
            m_moveState = value;
        }
    }
    public MoveDriveType driveType
    {
        get
        {
            // Without a current move the entity is treated as ClientDrive.
            if(m_moveCtrler.curMove!=null)
            {
                return m_moveCtrler.curMove.driveType;
            }
            return MoveDriveType.ClientDrive;
        }
    }
    public BFSpeedCtrler speedCtrler
    {
        get
        {
            return m_speedCtrler;
        }
    }
}
