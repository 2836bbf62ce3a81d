/*
 * Scales the fish from scaleFrom to scaleTo times its level-config scale over `duration` seconds
 * and leaves it at the scaleTo size. The base scale comes from the config for the fish's sub id
 * and level, or is 1 when there is no config.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class BFNodeTweenScale : Node
    {
        IBFFish m_fishItf;
        Transform m_fishTrans;
        TweenScale m_twScale;
        Vector3 m_originScale;

        public BFNodeTweenScale(IBFFish itf)
        {
            m_fishItf = itf;
            m_fishTrans = itf.trans;
        }

        public float scaleFrom;
        public float scaleTo;
        public float duration;

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;

            float fishScale = 1f;
            BFFishLevelCfgItem cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_fishItf.subId, m_fishItf.level);
            if (cfg != null)
            {
                fishScale = cfg.scale;
            }
            // Example: with config scale 1.5, scaleFrom 0 and scaleTo 1, the fish grows from 0 to
            // 1.5.
            m_originScale = Vector3.one * fishScale;
            
            // A duration of zero or less jumps straight to the end size through OnStop.
            if (duration <= 0f)
            {
                OnStop();
                return;
            }

            m_fishTrans.localScale = m_originScale * scaleFrom;
            m_twScale = m_fishTrans.gameObject.AddComponent<TweenScale>();
            m_twScale.from = m_originScale * scaleFrom;
            m_twScale.to = m_originScale * scaleTo;
            m_twScale.duration = duration;
            m_twScale.AddOnFinished(OnStop);
            m_twScale.ResetToBeginning();
        }

        public override void OnStop()
        {
            base.OnStop();

            if (null != m_fishTrans)
            {
                // The end size is applied on every stop, including an early one.
                m_fishTrans.localScale = m_originScale * scaleTo;
            }

            if (null != m_twScale)
            {
                Object.Destroy(m_twScale);
                m_twScale = null;
            }
        }
    }
}
