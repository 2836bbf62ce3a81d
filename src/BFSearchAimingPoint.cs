/*
 * Shows an aiming marker that follows a target fish. SetTarget snaps it onto the target and picks
 * the normal or red marker for unlocked or locked, and a null target hides it. Update moves it
 * toward the target's current position by at most m_speed per call.
 */
using UnityEngine;

public class BFSearchAimingPoint
    {
        private Transform m_container;
        private GameObject m_pointNor;
        private GameObject m_pointRed;

        private BFFish m_king;
        private BFFish m_target;

        private Vector3 m_curPos;
        private float m_offset;
        private float m_speed = 1;

        public BFSearchAimingPoint(BFKingFish king, float searchRadius)
        {
            m_king = king;
            // The first spot is two thirds of the search radius ahead of the king, and the marker
            // starts hidden.
            m_offset = searchRadius * 2 / 3;

            m_curPos = m_king.moveNow.pos + m_king.moveNow.forward * m_offset;
            m_container = new GameObject("AimingPoint").transform;
            m_container.localEulerAngles = Vector3.zero;
            m_container.localScale = Vector3.one * 7;
            m_container.position = m_curPos;

            m_pointNor = ParticleManager.instance.PlayParticle(35230, m_container);
            m_pointRed = ParticleManager.instance.PlayParticle(35231, m_container);

            m_pointRed.gameObject.SetActive(false);

            m_container.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            if (m_container != null)
                GameObject.Destroy(m_container.gameObject);
        }

        public void Update()
        {
            if (m_target != null)
            {
                var targetPos = m_target.moveNow.pos;

                if (m_curPos != targetPos)
                {
                    var vect = targetPos - m_curPos;
                    var sqrMagnitude = vect.sqrMagnitude;

                    // Moves a fixed step per call, not scaled by time. For example, a target 3.5
                    // away is reached after four calls: 2.5, 1.5 and 0.5 remain in turn, then it
                    // snaps.
                    if (sqrMagnitude > m_speed * m_speed)
                    {
                        m_curPos = m_curPos + vect.normalized * m_speed;
                    }
                    else
                    {
                        m_curPos = targetPos;
                    }

                    m_container.position = m_curPos;
                }
            }
        }

        public void SetTarget(BFFish target, bool lockTarget)
        {
            m_target = target;

            m_container.gameObject.SetActive(m_target != null);

            if (m_target != null)
            {
                m_curPos = m_target.moveNow.pos;
                
                m_container.transform.position = m_curPos;

                m_pointNor.SetActive(!lockTarget);
                m_pointRed.SetActive(lockTarget);
            }
        }
    }
