/*
 * Spawns a particle effect for a fish and finishes within the same call, so the effect outlives
 * the node. Configuration fields set the resource id, where the effect is placed (world space or
 * parented to the fish hips), an offset and rotation, an optional lifetime, and a scale factor
 * applied to the effect's children.
 */
using UnityEngine;

namespace BattleFishAI
{   
    public class BFNodePlayParticle : Node
    {
        public int resId;
        public float existTime;
        public BFFishParticleParentType type;
        public Vector3 localPos = Vector3.zero;
        public Vector3 localRot = Vector3.zero;
        public float particleScale = 1f;
        /// <summary>
        /// Used only for World placement: true places the effect at the hips, and false offsets it
        /// from where it spawned.
        /// </summary>
        public bool onFishPos = true;

        protected IBFFish m_fishItf;

        public BFNodePlayParticle(IBFFish fishItf)
        {
            m_fishItf = fishItf;
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Finish;
            // Nothing plays when the fish is not server-visible or when resId is 0 or negative.
            if (m_fishItf.isServerVisible && resId > 0)
            {
                var obj = ParticleManager.instance.PlayParticle(resId);
                if (obj != null)
                {
                    OnParticleLoadComplete(resId, obj);
                }                    
            }
        }

        void OnParticleLoadComplete(int id, GameObject particle)
        {
            if (particle != null)
            {
                var particleTrans = particle.transform;
                switch (type)
                {
                    case BFFishParticleParentType.World:
                        if (onFishPos)
                        {
                            var fishTrans = m_fishItf.hips;
                            if (fishTrans != null)
                            {
                                particleTrans.position = fishTrans.position + localPos;
                                // The rotation is the hips' world rotation plus localRot, added as
                                // Euler angles.
                                particleTrans.localEulerAngles = fishTrans.eulerAngles + localRot;                                
                            }
                        }
                        else
                        {
                            particleTrans.position = particleTrans.position + localPos;
                            particleTrans.eulerAngles = particleTrans.eulerAngles + localRot;
                        }
                        break;
                    case BFFishParticleParentType.FishHips:
                        var parent = m_fishItf.hips;
                        if (parent != null)
                        {
                            // Parented to the hips, the effect follows the fish, with localPos and
                            // localRot taken relative to the hips.
                            particleTrans.parent = parent;
                            particleTrans.localPosition = localPos;
                            particleTrans.localEulerAngles = localRot;
                        }
                        break;
                }

                if (null != particleTrans)
                {
                    // Local scale is reset to one for both placement types, before any
                    // particleScale is applied.
                    particleTrans.localScale = Vector3.one;
                }
                 

                // When existTime is 0 this node never destroys the effect; any other value
                // destroys it after that many seconds.
                if (existTime != 0 && null != particle)
                {
                    Object.Destroy(particle, existTime );
                }
            }
            ScaleParticle(particle);
        }

        public override void OnStop()
        {
            base.OnStop();            
        }

        void ScaleParticle(GameObject particleObj)
        {
            // A factor of exactly 1 skips the scaling call.
            if (particleScale != 1f)
            {
                UnityUtils.ScaleParticleInChildren(particleObj, particleScale, true);
            } 
        }
    }
}
