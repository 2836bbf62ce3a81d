/*
 * Manages one fish's particle effects. The king glow's per-renderer materials can be recoloured or
 * faded, and the selection ring is created once and reused with an optional one-second auto-hide.
 * There are also one-shot death and hit effects at the hips, and a helper that mirrors an effect
 * to match the fish's facing. Update must run each frame for the ring's rotation reset and hide
 * timer to work.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFParticleCtrler
    {
        private IBFFish m_itf;
        private Transform m_hips;
        private float m_scale;
        private Transform m_selectEff;                                           // 选中鱼光圈特效
        private float m_selectEffHideTimer;

        //设置繁殖年龄阶段的时候，会更新光环的颜色
        private GameObject m_circleLight;

        // 全局发光特效（更改大小，实际影响不大，只是想内部成长时看起来高大一点）
        private GameObject m_shineLight;
        private List<Material> m_shineLightMats;

        public GameObject circleLight
        {
            get { return m_circleLight; }
        }

        public GameObject shineLight
        {
            get { return m_shineLight; }
        }

        public BFParticleCtrler(IBFFish itf)
        {
            m_itf = itf;
            m_hips = m_itf.hips;
        }

        public void InitStart()
        {
        }

        public void Update()
        {
            if (m_selectEff != null)
            {
                // Resets the world rotation each frame so the ring does not turn with the fish.
                m_selectEff.eulerAngles = Vector3.zero;

                if (m_selectEffHideTimer > 0)
                {
                    // Counts down only while positive; ShowSelectEff(true) sets it to one second.
                    m_selectEffHideTimer -= Time.deltaTime;
                    if (m_selectEffHideTimer <= 0)
                        HideSlectEff();
                }
            }
        }

        /// <summary>
        /// 显示高贵鱼的全身光环
        /// </summary>
        /// <param name="color"></param>
        public void ShowKingLightEff(Color color)
        {
            m_shineLight = ParticleManager.instance.PlayParticle(35038, m_hips, new Vector3(0.5f,0,0), Vector3.one * 2f, Vector3.zero);
            if (m_shineLight != null)
            {
                var tran = m_shineLight.transform;
                // Each child renderer's material is collected so colour changes reach every part
                // of the glow; Renderer.material yields that renderer's own instance.
                var pss = tran.GetComponentsInChildren<ParticleSystem>();
                if (pss != null)
                {
                    m_shineLightMats = new List<Material>();
                    foreach (var ps in pss)
                    {
                        var rend = ps.GetComponent<Renderer>();
                        if (rend != null)
                        {
                            m_shineLightMats.Add(rend.material);
                        }
                    }

                    SetLightColor(color);
                }
            }
        }

        #region Event
        // 死亡特效销毁
        public void OnDie()
        {
            if (m_selectEff != null)
            {
                GameObject.Destroy(m_selectEff.gameObject);
            }
        }
        #endregion

        private void UpdateEffDirect(GameObject eff)
        {
            if (eff == null)
            {
                return;
            }

            // 做判断有两个目的，第一颗鱼的朝向归0，手动调整粒子朝向和鱼模型朝向一致。当鱼转180度时，粒子会水平反转。

            float floatDir = (m_itf.trans.eulerAngles.y + 360) % 360;
            // Yaw is brought into [0,360), and bDir is true when yaw is within 90 degrees of 0,
            // which makes the x scale negative. For example, yaw 30 gives |30-180| = 150 > 90, so
            // it is mirrored; yaw 200 gives 20, so it is not.
            bool bDir = Mathf.Abs(floatDir - 180) > 90;
            Transform trans = eff.transform;
            Vector3 scale = trans.localScale;
            scale.x = Mathf.Abs(scale.x) * (bDir ? -1 : 1);
            trans.localScale = scale;
        }

        public void PlayDieEff()
        {
            Vector3 vect = m_hips.position;
            var ps = ParticleManager.instance.PlayParticle(35015, vect, 5f);

            // The death effect is scaled by the fish radius.
            UnityUtils.ScaleParticleInChildren(ps, m_itf.radius, false);
        }


        public void PlayBeAttEff(bool isPlayerSelf)
        {
            Vector3 vect = m_hips.position;
            var ps = ParticleManager.instance.PlayParticle(35035, vect, 1);

            //玩家自身特写
            if (isPlayerSelf && m_itf.type == BFEntityType.KingFish)
            {
                // The player's own king fish gets a second hit effect.
                ParticleManager.instance.PlayParticle(35124, vect, 1);
            }
        }

        public void SetLightColor(Color color)
        {
            m_shineLightMats.ForEach(mat => mat.SetColor("_Color", color));
        }

        public void SetLightAlpha(float alpha)
        {
            if (m_shineLightMats != null)
            {
                m_shineLightMats.ForEach(mat =>
                {
                    // Only alpha changes; the RGB set by SetLightColor is kept.
                    Color color = mat.GetColor("_Color");
                    color.a = alpha;
                    mat.SetColor("_Color", color);
                });
            }
        }

        #region SelectEff
        public GameObject ShowSelectEff(bool autoDestroy)
        {
            // Created on the first call and parented at the hips; later calls just reactivate it.
            if (m_selectEff == null)
            {
                int effId = m_itf.isPlayerSelf ? 35156 : 35197;
                m_selectEff = ParticleManager.instance.PlayParticle(effId).transform;
                m_selectEff.parent = m_hips.transform;
                m_selectEff.localPosition = UnityEngine.Vector3.zero;
            }
            else
            {
                m_selectEff.gameObject.SetActive(true);
            }

            m_selectEff.eulerAngles = UnityEngine.Vector3.zero;

            // Scale is radius * 1.3 divided by the hips' world x scale, capped at 3; for example,
            // radius 2 with hips scale 1 gives 2.6.
            float scale = Mathf.Abs(m_itf.radius * 1.3f / m_hips.lossyScale.x);
            
            m_selectEff.localScale = UnityEngine.Vector3.one * Mathf.Min(scale,3.0f);
            
            if (autoDestroy)
                m_selectEffHideTimer = 1;

            return m_selectEff.gameObject;
        }

        public void HideSlectEff()
        {
            if (m_selectEff != null)
                m_selectEff.gameObject.SetActive(false);
        }
        #endregion
    }
