/*
 * Moves the fish by posOffset over `duration` seconds, using a tween that OnUpdate advances by
 * hand, then snaps the fish back to its starting position. The fish's renderUpdate flag is off
 * while the move runs, and OnStop turns it back on.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class BFNodeTweenPos : Node
    {
        public Vector3 posOffset;
        public float duration;

        IBFFish m_itf;
        Vector3 m_originPos;
        LitTween.Tween m_twPos;

        public BFNodeTweenPos(IBFFish itf)
        {
            m_itf = itf;
            isNeedToUpdate = true;
        }  

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            m_itf.renderUpdate = false;
            Transform trans = m_itf.trans;
            m_originPos = trans.position;
            Vector3 to = m_originPos + posOffset;
            m_twPos = new LitTween.TweenPostion(trans, m_originPos, to, duration);
            // When the tween finishes it calls OnStop, which ends the node and returns the fish to
            // m_originPos.
            m_twPos.onFinish = OnStop;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (m_twPos != null)
            {
                m_twPos.Update(Time.deltaTime);
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            m_itf.renderUpdate = true;
            m_twPos = null;
            m_itf.trans.position = m_originPos;
        }
    }
}
