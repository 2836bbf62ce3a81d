/*
 * Stays Running for a fixed number of seconds, counted from frame deltas in OnUpdate, then
 * finishes.
 */
using UnityEngine;

namespace BattleFishAI
{
    public class BFNodeWaitTime : Node
    {
        float m_time;
        float m_timer;

        public BFNodeWaitTime(float time)
        {
            isNeedToUpdate = true;
            m_time = time;
        }

        public override void OnStart()
        {
            m_timer = 0f;
            mRunState = NodeRunState.Running;
        }

        public override void OnUpdate()
        {
            if (mRunState != NodeRunState.Running)  return;

            m_timer += Time.deltaTime;
            // A time of 0 or less finishes on the first update after start.
            if (m_timer >= m_time)
            {
                m_timer = 0f;
                mRunState = NodeRunState.Finish;
            }
        }
    }
}
