/*
 * Applies a king fish's level-up visuals in a single call. It looks up the level config for the
 * fish's sub id and level, swaps the active HP and EXP background objects for the ones that match
 * that level, and tweens the fish to the configured uniform scale over 0.25 s. The node reports
 * Finish at once; the tween keeps running and removes its own component when it is done.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class BFNodeKingLevelUpEff : Node
    {
        Transform m_fishTrans;
        TweenScale m_twScale;
        IBFFish m_itf;

        GameObject m_curHpBgObj;
        GameObject m_curExpBgObj;

        public BFNodeKingLevelUpEff(IBFFish itf)
        {
            m_itf = itf;
            m_fishTrans = itf.trans;
        }

        public override void OnStart()
        {
            // Finish is set before the effect starts, so a parent does not wait for the tween.
            mRunState = NodeRunState.Finish;
            PlayEff();
        }

        void PlayEff()
        {
            if (m_itf == null)  return;

            var cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_itf.subId, m_itf.level );
            if (cfg == null)    return;

            // The background this node showed last time is hidden before the new one is shown, so
            // only one from this node stays active.
            if (m_curHpBgObj != null)
            {
                m_curHpBgObj.SetActive(false);
            }
            m_curHpBgObj = GetHpBg(cfg.level );
            if (m_curHpBgObj != null)
            {
                m_curHpBgObj.SetActive(true);
            }


            if (m_curExpBgObj != null)
            {
                m_curExpBgObj.SetActive(false);
            }
            m_curExpBgObj = GetExpBg(cfg.level );
            if (m_curExpBgObj != null)
            {
                m_curExpBgObj.SetActive(true);
            }

            m_twScale = m_fishTrans.gameObject.AddComponent<TweenScale>();
            Vector3 from = m_fishTrans.localScale;
            m_twScale.from = from;
            m_twScale.to = Vector3.one * cfg.scale;
            m_twScale.duration = 0.25f;
            m_twScale.PlayForward();
            m_twScale.AddOnFinished(EffEnd);
        }

        GameObject GetHpBg(int level )
        {
            if (m_itf.uiCtrler == null || m_itf.uiCtrler.uiSlot == null ) return null;
            GameObject hpObj = null;
            // Searches downward from the level for the nearest slot object that exists. For
            // example, level 3 with no hp_bg_3 falls back to hp_bg_2 and then to hp_bg_1. A level
            // of 0 or less returns null.
            for (int i = level ; i > 0; i--)
            {
                hpObj = m_itf.uiCtrler.uiSlot.GetObj("hp_bg_" + i ) as GameObject;
                if (hpObj != null)
                {
                    break;
                }
            }
            return hpObj;
        }

        GameObject GetExpBg(int level)
        {
            if (m_itf.uiCtrler == null || m_itf.uiCtrler.uiSlot == null) return null;
            GameObject expObj = null;
            for (int i = level; i > 0; i--)
            {
                expObj = m_itf.uiCtrler.uiSlot.GetObj("exp_bg_" + i) as GameObject;
                if (expObj != null)
                {
                    break;
                }
            }
            return expObj;
        }

        /// <summary>
        /// Runs when the tween finishes; the fish keeps the scale it reached.
        /// </summary>
        void EffEnd()
        {
            if (m_twScale != null)
            {
                Object.Destroy(m_twScale);
                m_twScale = null;
            }
        }
    }
}
