/*
 * For the player's own follow fish, swaps the chase movement for a group attack-back movement
 * toward the king. When that movement calls back, the node emits AttackBackEnd and stops.
 * BFNodeChase registers a trigger for that event and stops itself when it arrives.
 */
using BattleFishAI;
using UnityEngine;

namespace BattleFishAI
{
    //协同追击打退敌人
    internal class BFNodeAttackBack : Node
    {

        IBFFishNodeOwner m_owner;
        BFFollowGroup m_fish;

        float m_minDistToKing;

        public BFNodeAttackBack(IBFFishNodeOwner owner)
        {
            m_owner = owner;

            m_fish = owner.fishItf as BFFollowGroup;
            BFFollowGroupCfgItem cfg = BFCfgMgr.instance.followGroupCfg.GetCfg(m_fish.subId);
            m_minDistToKing = cfg.maxDistToKing;
        }

        /// <summary>
        /// For any other fish nothing moves and the run state is left as it was.
        /// </summary>
        public override void OnStart()
        {
            //只在玩家自己的鱼上执行此节点
            if (m_fish.isPlayerSelf)
            {
                mRunState = NodeRunState.Running;
                m_fish.state = BFFishState.AttBack;
                MoveBack();
            }
        }

        //协同追击打退敌人
        private void MoveBack()
        {
            if (m_fish.isPlayerSelf)
            {
                //移除追击运动 添加协同追击运动   当 到了预定位置后 回调执行BackEnd
                m_fish.moveCtrler.RemoveMovement(BFMoveType.Chase);
                // The configured maxDistToKing is handed to this movement as its distance, and
                // BackEnd is its completion callback.
                m_fish.moveCtrler.SetMovement(BFMoveType.GroupAttackBack, BackEnd, m_fish.king, m_minDistToKing);
            }
        }

        //停止节点
        private void BackEnd(params object[] param)
        {
            // 发送协同打退结束事件
            m_fish.SendAIEvent(BFEntityEventType.AttackBackEnd);
            OnStop();
        }

    }

}
