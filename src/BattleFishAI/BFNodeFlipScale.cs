/*
 * Plays a short squash on the fish that lasts `duration`: it stretches y and shrinks z in two
 * steps, then puts the scale back. While it runs it sets the owner's FLIP_ANI variable. For a king
 * fish it also detaches two particle lights, moves them by hand each frame to follow their old
 * parent, and reattaches them with fixed local transforms when it stops. OnStart must run before
 * OnStop, because the stop restores the scale captured at start.
 */
using UnityEngine;

namespace BattleFishAI
{
    
    public class BFNodeFlipScale : Node
    {
        /// <summary>
        /// Total length in seconds, which OnUpdate splits into three equal steps.
        /// </summary>
        public float duration;

        IBFFishNodeOwner m_owner;
        Transform m_fishTrans;
        Transform m_lightTrans1;
        Transform m_lightTrans2;
        Transform m_lightParent;
        Vector3 m_fishOriginScale;
        TweenScale m_twScale;

        /// <summary>
        /// Time spent in the current third of duration; it resets at each step.
        /// </summary>
        float m_timer;
        int m_cnt;
        /// <summary>
        /// Scale of the second light, read at construction and restored by ReparentLight.
        /// </summary>
        Vector3 m_light2OriginScale;

        public BFNodeFlipScale(IBFFishNodeOwner owner)
        {
            m_owner = owner;
            m_fishTrans = m_owner.fishItf.trans;
            isNeedToUpdate = true;
            // The light transforms and their parent are read only once, here, so lights created
            // after construction are not handled.
            GetLightTrans();
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            m_timer = 0f;
            m_cnt = 0;
            // Sets the flag while the flip runs; OnStop writes null to clear it.
            SetSlipValue(true);
            // Once unparented, the lights no longer inherit the parent's scale or rotation.
            // UpdateLightTranPos keeps their positions following it.
            SetParentNull();
            StartTweenAni();
        }

        public override void OnUpdate()
        {
            UpdateLightTranPos();
            m_timer += Time.deltaTime;
            // Example: duration 0.9 gives steps at about 0.3 s, 0.6 s and 0.9 s. The first two
            // apply y×1.05/z×0.95 and then y×1.1/z×0.9, both from the original scale, and the
            // third stops.
            if (m_timer >= duration * 0.333f)
            {
                m_timer = 0f;
                m_cnt++;

                if (m_cnt == 1)
                {
                    m_fishTrans.localScale = new Vector3(m_fishOriginScale.x, m_fishOriginScale.y * 1.05f, m_fishOriginScale.z * 0.95f);
                }
                else if (m_cnt == 2)
                {
                    m_fishTrans.localScale = new Vector3(m_fishOriginScale.x, m_fishOriginScale.y * 1.1f, m_fishOriginScale.z * 0.9f);
                }
                else if (m_cnt == 3)
                {
                    // The third step ends the node. The run state becomes Finish, so a parent
                    // stops updating it.
                    OnStop();
                }
            }
        }

        public override void OnStop()
        {
            // The base call marks the node Finished before the scale and the lights are restored.
            base.OnStop();
            SetSlipValue(null);
            StopTweenAni();
            ReparentLight();
        }

        void StartTweenAni()
        {
            m_fishOriginScale = m_fishTrans.localScale;
        }

        void SetParentNull()
        {
            if (m_lightTrans1 != null)
            {
                m_lightTrans1.parent = null;
            }
            if (m_lightTrans2 != null)
            {
                m_lightTrans2.parent = null;
            }
        }

        void GetLightTrans()
        {
            // The lights exist only when the owner's fish is a BFKingFish. For any other fish
            // every light field stays null and the light steps do nothing.
            var kingFish = m_owner.fishItf as BFKingFish;
            if (kingFish != null)
            {
                var obj = kingFish.particleCtrler.circleLight;
                if (obj != null)
                {
                    m_lightTrans1 = obj.transform;
                }
                var obj2 = kingFish.particleCtrler.shineLight;
                if (obj2 != null)
                {
                    m_lightTrans2 = obj2.transform;
                    m_light2OriginScale = m_lightTrans2.localScale;
                    m_lightParent = m_lightTrans2.parent;
                }
            }
        }

        void UpdateLightTranPos()
        {
            if (m_lightTrans1 != null)
            {
                // Both lights follow the second light's original parent, with light 2 placed 0.5
                // units to the left in world space.
                m_lightTrans1.position = m_lightParent.position;
            }
            if (m_lightTrans2 != null)
            {
                m_lightTrans2.position = m_lightParent.position + new Vector3(-0.5f, 0f, 0f);
            }
        }

        void TweenAniCallback()
        {
            m_cnt++;
            if (m_cnt == 1)
            {
                SetSlipValue(null);
                m_twScale.from = m_fishTrans.localScale;
                m_twScale.to = m_fishOriginScale;
                m_twScale.ResetToBeginning();
                m_twScale.PlayForward();
            }
            else
            {
                OnStop();
            }
        }

        /// <summary>
        /// Destroys any scale tween component and puts back the scale recorded in StartTweenAni.
        /// </summary>
        void StopTweenAni()
        {
            if (m_twScale != null)
            {
                Object.Destroy(m_twScale);
                m_twScale = null;
            }
            if (m_fishTrans != null)
            {
                m_fishTrans.localScale = m_fishOriginScale;
            }
        }

        void ReparentLight()
        {
            // Reattaches both lights to the saved parent. Light 1 gets an identity local
            // transform; light 2 gets its saved scale and sits 0.5 along local x.
            if (m_lightTrans1 != null)
            {
                m_lightTrans1.parent = m_lightParent;
                m_lightTrans1.localScale = Vector3.one;
                m_lightTrans1.localEulerAngles = Vector3.zero;
                m_lightTrans1.localPosition = Vector3.zero;
            }
            if (m_lightTrans2 != null)
            {
                m_lightTrans2.parent = m_lightParent;
                m_lightTrans2.localScale = m_light2OriginScale;
                m_lightTrans2.localEulerAngles = Vector3.zero;
                m_lightTrans2.localPosition = new Vector3(0.5f, 0f, 0f);
            }
        }

        void SetSlipValue(object value)
        {
            m_owner.SetVar("FLIP_ANI", value);
        }
    }
}
