/*
 * Tweens the fish to the uniform scale from its level config over 0.2 s and stays Running until
 * the tween finishes, when OnStop removes the tween component. When there is no config for the
 * fish's sub id and level, it finishes at once and leaves the scale unchanged.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class BFNodeLevelUpAni : Node
    {
        Transform m_fishTrans;
        TweenScale m_twScale;
        IBFFish m_itf;

        public BFNodeLevelUpAni( IBFFish itf)
        {      
            m_itf = itf;         
            m_fishTrans = itf.trans;
        }

        public override void OnStart()
        {
            var cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_itf.subId, m_itf.level );
            if (cfg == null )
            {
                OnStop();
                return;
            }

            mRunState = NodeRunState.Running;
            m_twScale = m_fishTrans.gameObject.AddComponent<TweenScale>();
            Vector3 from = m_fishTrans.localScale;
            m_twScale.from = from;
            m_twScale.to = Vector3.one * cfg.scale;
            m_twScale.duration = 0.2f;
            m_twScale.PlayForward();
            m_twScale.AddOnFinished(OnStop);
        }

        public override void OnStop()
        {
            base.OnStop();

            // This is null when OnStart found no config.
            if (null != m_twScale)
            {
                Object.Destroy(m_twScale);
                m_twScale = null;
            }
        }
    }
}
