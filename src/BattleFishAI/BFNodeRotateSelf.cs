/*
 * Spins the fish's model around its local x axis with a looping tween for `time` seconds, then
 * restores the original rotation. It rotates the fish transform's first child when there is one,
 * otherwise the transform itself. The spin stops early when the fish interface is null or the fish
 * is dead.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class BFNodeRotateSelf : Node
    {
        public int cycle;
        public float time;
        IBFFish m_fishItf;
        Transform m_fishTrans;
        TweenRotation m_twRot;
        Quaternion m_originRot;
        float m_timer;

        public BFNodeRotateSelf(IBFFish itf)
        {
            Transform trans = itf.trans;
            if (trans.childCount > 0)
            {
                m_fishTrans = trans.GetChild(0);
            }
            else
            {
                m_fishTrans = trans;
            }            
            m_fishItf = itf;
            isNeedToUpdate = true;
        }

        public override void OnStart()
        {
            // base.OnStart sets Finish, which the next line overrides.
            base.OnStart();
            mRunState = NodeRunState.Running;
            m_originRot = m_fishTrans.localRotation;
            m_twRot = m_fishTrans.gameObject.AddComponent<TweenRotation>();
            m_twRot.from = new Vector3(0f, 0f, 0f);
            m_twRot.to = new Vector3(360f, 0f, 0f);
            // One turn lasts time/cycle; for example, time 2 and cycle 4 give 0.5 s per turn and
            // four turns. A cycle of 0 or less makes a single turn over `time`.
            m_twRot.duration = cycle > 0 ? time / cycle : time;
            m_twRot.style = UITweener.Style.Loop;
            m_twRot.PlayForward(); 
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (mRunState != NodeRunState.Running)  return;

            if( m_fishItf == null || m_fishItf.isDead )
            {
                OnStop();
                return;
            }

            // The tween loops without end, so this elapsed-time counter is what ends the node.
            m_timer += Time.deltaTime;
            if (m_timer >= time)
            {
                m_timer = 0f;
                OnStop();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            if (null != m_twRot)
            {
                Object.Destroy(m_twRot);
                m_twRot = null;
            }
            if (m_fishTrans != null)
            {
                m_fishTrans.localRotation = m_originRot;
            }
        }
    }
}
