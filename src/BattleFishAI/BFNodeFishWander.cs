/*
 * Drives random swimming for a follow group. When active, it calls StartFishRandomMove after each
 * random interval. When inactive, it calls StopFishRandomMove once and finishes. A fish that is
 * not a follow group finishes at once with nothing done.
 */
using System;
using BattleFishAI;
using UnityEngine;

namespace BattleFishAI
{
    //控制鱼随机游动节点
    internal class BFNodeFishWander : Node
    {
        protected IBFFishNodeOwner m_owner;

        protected int m_periodMin;
        protected int m_periodMax;
        protected float m_percent;
        protected bool m_active;

        protected BFFollowGroup m_group;

        protected float m_period;
        protected float m_timer;

        public BFNodeFishWander(IBFFishNodeOwner owner, int periodMin, int periodMax, int percent, bool active)
        {
            m_owner = owner;
            m_periodMin = periodMin;
            m_periodMax = periodMax;
            // percent arrives as a whole number and is scaled to a fraction, for example 30
            // becomes 0.3.
            m_percent = percent * 0.01f;
            m_active = active;
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Finish;
            IBFFish fish = m_owner.fishItf;
            if (fish.type == BFEntityType.FollowGroup)
            {
                m_group = fish as BFFollowGroup;
                //激活时按周期触发随机游动 否则停止随机游动
                if (m_active)
                {
                    // OnUpdate relies on m_group and m_period, which only this path sets.
                    isNeedToUpdate = true;
                    mRunState = NodeRunState.Running;
                    ResetCounter();
                }
                else
                {
                    mRunState = NodeRunState.Finish;
                    m_group.StopFishRandomMove();
                }
            }
        }

        //仅在激活时更新
        public override void OnUpdate()
        {
            base.OnUpdate();
            m_timer += Time.deltaTime;
            //到达周期 重置计时器并随机游动
            if (m_timer >= m_period)
            {
                ResetCounter();
                RandomMove();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        private void ResetCounter()
        {
            m_timer = 0.0f;
            // The bounds are milliseconds turned into seconds; integer Random.Range excludes its
            // maximum, so 1000 and 3000 give a period from 1.0 to 2.999 seconds.
            m_period = UnityEngine.Random.Range(m_periodMin, m_periodMax) * 0.001f;
        }

        private void RandomMove()
        {
            m_group.StartFishRandomMove(m_percent);
        }
    }
}
