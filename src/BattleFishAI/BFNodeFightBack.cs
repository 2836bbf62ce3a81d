/*
 * For the player's own follow fish with auto fight off, repeatedly sets a FightBack movement
 * against the fish recorded as attacking the king. Each movement's completion callback searches
 * again. When no attacker is found, the fish state becomes AttBack and the node stops. OnStop
 * removes the FightBack movement whichever way the node ends.
 */
namespace BattleFishAI
{
    //反击节点
    internal class BFNodeFightBack : Node
    {

        IBFFishNodeOwner m_owner;
        BFFollowGroup m_fish;

        public BFNodeFightBack(IBFFishNodeOwner owner)
        {
            m_owner = owner;

            m_fish = owner.fishItf as BFFollowGroup;
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            //如果不是玩家自己的鱼则结束节点 或是 玩家自己的鱼但是开启了自动战斗 也不会反击打退敌人
            if (!m_fish.isPlayerSelf || m_fish.isAutoFight)
            {
                OnStop();
            }
            else
            {
                m_fish.state = BFFishState.FightBack;
                FightBack();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            m_fish.moveCtrler.RemoveMovement(BFMoveType.FightBack);
        }

        private void FightBack()
        {
            BFFish target = FindTarget();
            if (target == null)
            {
                m_fish.state = BFFishState.AttBack;
                OnStop();
            }
            else
            {
                m_fish.moveCtrler.SetMovement(BFMoveType.FightBack, FightEnd, target);
            }
        }

        private BFFish FindTarget()
        {
            BFFish target = null;
            BFKingFish king = m_fish.king;
            // A tag of 0 or less means no attacker, and a tag whose fish is missing, destroyed or
            // dead is treated the same way.
            int tag = king.fightCtrler.tagAttackMe;
            if (tag > 0)
            {
                target = BFLogicMgr.instance.world.GetEntity(tag) as BFFish;
                if (target != null && !target.isDestroyed && !target.isDead)
                {
                    return target;
                }
            }
            return null;
        }

        private void FightEnd(params object[] param)
        {
            FightBack();
        }
    }
}
