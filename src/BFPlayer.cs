/*
 * Holds one player's info and the king fish it controls, passes joystick input and stop commands
 * to that king, and keeps a dead flag. GetLocalEntityMoveInfo gathers server move data keyed by
 * tagId for the king and each of its follow groups.
 */
using System.Collections.Generic;
using UnityEngine;

// 玩家类
// 之所以有继承 key 接口之类,是因为不仅有鱼类, 还有其他类型行为单元
//    炮弹,场景物件,宝箱,boss等
// 玩家类的行为可以自身体现权限动作,并且可以影响其他单位
public class BFPlayer
{
    private BFPlayerInfo m_info;
    private BFKingFish m_king;
    private bool m_isDead;

    //--------------------------------------
    // public member
    //--------------------------------------

    public BFPlayer(BFPlayerInfo info, BFKingFish king)
    {
        m_info = info;
        m_king = king;
    }

    // 获取本机鱼类的移动信息
    public Dictionary<int, BFServerMoveData> GetLocalEntityMoveInfo()
    {
        // Returns null when there is no king or it is dead; otherwise returns a dictionary, which
        // is empty if nothing reported data.
        if(m_king != null && !m_king.isDead)
        {
            Dictionary<int, BFServerMoveData> dic = new Dictionary<int, BFServerMoveData>();
            BFServerMoveData data = m_king.GetSvrMoveInfo();
            if(data != null)
            {
                // Dictionary.Add needs distinct tagIds across the king and its groups; a repeated
                // key throws.
                dic.Add(m_king.tagId, data);
            }
            List<BFFollowGroup> groups = m_king.groups;
            if(groups != null && groups.Count > 0)
            {
                groups.ForEach(f =>
                {
                    if (f != null)
                    {
                        data = f.GetSvrMoveInfo();
                        if (data != null)
                        {
                            dic.Add(f.tagId, data);
                        }
                    }
                });
            }
            return dic;
        }
        return null;
    }

    // 控制鱼移动
    public void LocalMoveFish(Vector2 vec)
    {
        // Needs a non-null king; unlike GetLocalEntityMoveInfo there is no guard.
        m_king.OnJoyStickDrag(vec);
    }

    // 停止移动
    public void StopMove()
    {
        m_king.StopMove();
    }

    // 角色死亡
    public void OnDead()
    {
        // The flag is set before movement stops; OnReborn only clears the flag and restarts
        // nothing.
        m_isDead = true;
        StopMove();
    }

    // 角色复活
    public void OnReborn()
    {
        m_isDead = false;
    }

    #region 属性

    public int kingTagId
    {
        // Reads through kingFish, so it throws when the player has no king.
        get { return kingFish.tagId; }
    }

    public BFPlayerInfo info
    {
        get { return m_info; }
    }

    public BFKingFish kingFish
    {
        get { return m_king; }
    }

    public bool isDead
    {
        get { return m_isDead; }
    }
    #endregion
}
