/*
 * While the fish is stopped, turns its forward direction toward world +Z or -Z, whichever is
 * nearer, by lerping moveTarget.rot each frame. The turn takes half a second. The node stops as
 * soon as the fish moves, or at once if the fish was not stopped at start.
 */
using BattleFishAI;
using UnityEngine;

namespace BattleFishAI
{
    //自动转向节点
    public class BFNodeAutoRotate : Node
    {
        protected BFFish m_fish;
        protected Vector3 m_originVect;
        protected Vector3 m_targetVect;
        
        protected float m_timer;

        public BFNodeAutoRotate(IBFFish fishItf)
        {
            m_fish = fishItf as BFFish;
            isNeedToUpdate = true;
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            SetTargetVect();
        }

        public override void OnUpdate()
        {
            if (m_fish.moveState == BFMoveState.Stop)
            {
                // The timer runs at double speed, so it reaches 1 after 0.5 s; for example at 0.25
                // s it is 0.5 and the rotation is midway.
                m_timer += Time.deltaTime * 2.0f;
                m_fish.moveTarget.rot = Vector3.Lerp(m_originVect, m_targetVect, m_timer);
                if (m_timer >= 1.0f)
                {
                    OnStop();
                }
            }
            else
            {
                OnStop();
            }
        }

        private void SetTargetVect()
        {
            if (m_fish != null && m_fish.moveState == BFMoveState.Stop)
            {
                m_originVect = m_fish.moveNow.forward;
                // Picks +Z when forward leans toward +Z and -Z otherwise; for example forward
                // (0.6, 0, -0.8) gives a dot of -0.8 and so -Z.
                Vector3 targetVect=Vector3.Dot(m_originVect, Vector3.forward) > 0.0f ? Vector3.forward : -Vector3.forward;
                // Straight up or down, forward has no Z part, so the upward vector picks the side:
                // facing up with upward toward +Z turns to -Z, and facing down turns to +Z.
                if(m_originVect==Vector3.up)
                {
                    targetVect=Vector3.Dot(m_fish.moveNow.upward, Vector3.forward) > 0.0f ? -Vector3.forward : Vector3.forward;
                }else if(m_originVect==Vector3.down)
                {
                    targetVect=Vector3.Dot(m_fish.moveNow.upward, Vector3.forward) > 0.0f ? Vector3.forward : -Vector3.forward;
                }
                m_targetVect = targetVect;
                m_timer = 0.0f;
            }
            else
            {
                OnStop();
            }
        }
    }
}
