/*
 * Runs one movement mode at a time for an entity and keeps interrupted modes on a stack in
 * m_moveList. SetMovement starts a mode, reusing a stacked instance of that type or creating one,
 * and pushes the unfinished current mode. Update runs the current mode and, when it reports
 * finish, ToLastMove resumes the most recently pushed one with OnRestart. Example: with
 * ServerDrive current, setting Chase pushes ServerDrive; when Chase finishes, ServerDrive
 * restarts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFMoveCtrler
{
    public BFMove curMove { get { return m_curMove; } }

    /// <summary>
    /// Without a current move the entity counts as client driven.
    /// </summary>
    public MoveDriveType driveType
    {
        get
        {
            if(m_curMove != null)
            {
                return m_curMove.driveType;
            }
            else
            {
                return MoveDriveType.ClientDrive;
            }
        }
    }

    private IBFDynamic m_itf;
    private bool m_active;

    private BFMove m_curMove;
    private List<BFMove> m_moveList;

    public BFMoveCtrler(IBFDynamic itf)
    {
        m_itf = itf;
        m_moveList = new List<BFMove>();
    }

    /// <summary>
    /// Follow fish get no default mode here; other entities not controlled by this player are
    /// server driven, and the player's own KingFish uses SelfKing. The player's own entities of
    /// other types get none.
    /// </summary>
    public void InitStart(bool isPlayerSelf)
    {
        m_active = true;

        if(m_itf.type != BFEntityType.FollowFish)
        {
            if (!isPlayerSelf)
            {
                SetMovement(BFMoveType.ServerDrive, null);
            }
            else if(m_itf .type== BFEntityType.KingFish)
            {
                SetMovement(BFMoveType.SelfKing, null);
            }
        }
    }

    public void Update()
    {
        if (!m_active)
        {
            return;
        }

        // finish is checked again after Update so a move that finishes inside its own Update is
        // replaced in the same frame.
        if (m_curMove != null)
        {
            if (!m_curMove.finish)
            {
                m_curMove.Update();
            }

            if (m_curMove.finish)
            {
                ToLastMove();
            }
        }
    }

    public void Active(bool active)
    {
        m_active = active;
    }

    /// <summary>
    /// A stacked instance of the same type is taken off the stack and re-initialised with the new
    /// parameters. Unlisted types leave newMove null and change nothing. A current move of the same
    /// type is replaced without being stacked, and a finished current move is dropped.
    /// </summary>
    public BFMove SetMovement(BFMoveType type, RegisterFunc onFinish, params object[] initParam)
    {
        BFMove newMove = m_moveList.Find(m => m.type == type);
        if (newMove != null)
        {
            m_moveList.Remove(newMove);
        }
        else
        {
            switch (type)
            {
                case BFMoveType.FollowKing:
                    newMove = new BFMoveFollowKing(m_itf);
                    break;
                case BFMoveType.FollowGroup:
                    newMove = new BFMoveFollowGroup(m_itf);
                    break;
                case BFMoveType.GroupAttackBack:
                    newMove = new BFMoveGroupAttackBack(m_itf);
                    break;
                case BFMoveType.MoveToPos:
                    newMove = new BFMoveToPos(m_itf);
                    break;
                case BFMoveType.FishWander:
                    newMove = new BFMoveFishWander(m_itf);
                    break;
                case BFMoveType.Bite:
                    newMove = new BFMoveBite(m_itf);
                    break;
                case BFMoveType.Synthesis:
                    newMove = new BFMoveSynthesis(m_itf);
                    break;
                case BFMoveType.FollowLeaveWormhole:
                    newMove = new BFMoveFollowOutWormhole(m_itf);
                    break;
                case BFMoveType.ServerDrive:
                    newMove = new BFMoveServerDrive(m_itf);
                    break;
                case BFMoveType.ClientDrive:
                    newMove = new BFMoveClientDrive(m_itf);
                    break;
                case BFMoveType.SelfKing:
                    newMove = new BFMoveSelfKing(m_itf);
                    break;
                case BFMoveType.Chase:
                    newMove = new BFMoveChase(m_itf);
                    break;
                case BFMoveType.AutoFight:
                    newMove = new BFMoveAutoFight(m_itf);
                    break;
                case BFMoveType.Dodge:
                    newMove = new BFMoveDodge(m_itf);
                    break;
                case BFMoveType.KingFire:
                    newMove = new BFMoveKingFire(m_itf);
                    break;

            }
        }

        if(newMove != null)
        {
            newMove.Init(onFinish, initParam);
            if (m_curMove != null && !m_curMove.finish)
            {   //任何其他操作都会中断当前移动
                if(m_curMove.type != type)
                {
                    m_moveList.Add(m_curMove);
                    m_curMove.OnInterrupted();
                }
            }
            m_curMove = newMove;
        }

        return newMove;
    }

    /// <summary>
    /// Acts only when the type is on the stack; the current move is discarded rather than stacked,
    /// and removeOthers empties the rest of the stack.
    /// </summary>
    public void SwitchMovement(BFMoveType type,bool removeOthers)
    {
        BFMove curType = m_moveList.Find(m => m.type == type);
        if (curType != null)
        {
            m_moveList.Remove(curType);
            m_curMove = curType as BFMove;
            m_curMove.OnRestart();

            if (removeOthers)
            {
                m_moveList.Clear();
            }
        }
    }

    /// <summary>
    /// A stacked instance takes priority over a current move of the same type.
    /// </summary>
    public void UpdateParams(BFMoveType type, params object[] param)
    {
        BFMove move = m_moveList.Find(m => m.type == type);
        if(move == null && m_curMove != null && m_curMove.type == type)
        {
            move = m_curMove;
        }

        if(move != null)
        {
            move.UpdateParam(param);
        }
    }

    public void UpdateCurMoveParams(params object[] param)
    {
        if(m_curMove != null)
        {
            m_curMove.UpdateParam(param);
        }
    }

    /// <summary>
    /// Drops the type from the stack and, if it is current, falls back to the last stacked move.
    /// </summary>
    public void RemoveMovement(BFMoveType type)
    {
        BFMove newMove = m_moveList.Find(m => m.type == type);
        if (newMove != null)
        {
            m_moveList.Remove(newMove);
        }

        if(m_curMove != null && m_curMove.type == type)
        {
            ToLastMove();
        }
    }
    
    /// <summary>
    /// 移动到最后的移动模式
    /// </summary>
    private void ToLastMove()
    {
        // An empty stack leaves no current move, so Update does nothing until SetMovement is
        // called.
        if(m_moveList.Count == 0)
        {
            m_curMove = null;
        }
        else
        {
            m_curMove = m_moveList[m_moveList.Count - 1];
            m_curMove.OnRestart();
            m_moveList.Remove(m_curMove);
        }
    }
}
