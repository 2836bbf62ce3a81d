/*
 * Flies a particle effect from the king fish's on-screen spot to this fish over time seconds, then
 * destroys it. The king is looked up by this fish's tag. The start point is fixed at OnStart,
 * while the end point follows the fish each frame. resId and time must be set before OnStart, and
 * a missing king or effect ends the node at once.
 */
using System;
using BattleFishAI;
using UnityEngine;

namespace BattleFishAI
{
    // 搬运能量
    public class BFNodeEnergyToFish : Node
    {
        public int resId;
        public float time;

        IBFFish m_fishItf;

        Transform m_eff;
        Vector3 m_posFrom;
        float m_timer;

        public BFNodeEnergyToFish(IBFFish fishItf)
        {
            m_fishItf = fishItf;
            isNeedToUpdate = true;
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            m_timer = 0.0f;
            MoveEnergyEff();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (m_eff == null)
            {
                OnStop();
                return;
            }

            m_timer += Time.deltaTime;
            Vector3 pos = m_fishItf.moveNow.pos;
            // m_timer / time runs from 0 to 1; for example with time 0.5, after 0.25 s the effect
            // is halfway.
            m_eff.position = Vector3.Lerp(m_posFrom, pos, m_timer / time);
            if (m_timer >= time)
            {
                OnStop();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (m_eff != null)
            {
                UnityEngine.Object.Destroy(m_eff.gameObject);
            }
        }

        private void MoveEnergyEff()
        {
            BFKingFish kingFish = BFLogicMgr.instance.world.GetKingFishByFollowFishTag(m_fishItf.tagId);
            if (kingFish == null)
            {
                OnStop();
                return;
            }

            Vector3 kingPos = kingFish.moveNow.pos;
            // The king's world position goes to screen space through the NGUI camera, takes the
            // fish depth as z, and is turned back into world space through the battle camera.
            kingPos = GlobalObjs.s_nguiCam.WorldToScreenPoint(kingPos);
            kingPos.z = -BFCommon.fishPosDepth;
            m_posFrom = BFCommon.cam.ScreenToWorldPoint(kingPos);         

            var obj = ParticleManager.instance.PlayParticle(resId, m_posFrom, Vector3.one, Vector3.zero);
            if (obj == null)
            {
                OnStop();
                return;
            }

            m_eff = obj.transform;
        }
    }
}
