/*
 * Turns off every particle renderer under this object when performance is low. On a device that
 * UnityUtils reports as low-end, they are switched off once and left off. Otherwise each frame
 * enables them when Fps.curFps is 25 or more and disables them below 25.
 */
using UnityEngine;
using System.Collections.Generic;

public class LowSet : MonoBehaviour
{
    List<Renderer> m_rds;
    ParticleRenderer[] m_ptr;

    /// <summary>
    /// Once set, Update stops checking the frame rate, so the renderers stay off.
    /// </summary>
    bool m_alwayslow = false;

    /// <summary>
    /// Starts true to match renderers that are enabled at load.
    /// </summary>
    private bool m_effActive = true;

    void Awake()
    {
        m_rds = new List<Renderer>();

        var ps = gameObject.GetComponentsInChildren<ParticleSystem>();
        if (ps.Length > 0)
        {
            for (int i = 0, icnt = ps.Length; i < icnt; ++i)
            {
                Renderer rd = ps[i].GetComponent<Renderer>();
                if (rd != null)
                {
                    m_rds.Add(rd);
                }
            }
        }
        // Legacy ParticleRenderer components are collected and switched along with the others.
        m_ptr = gameObject.GetComponentsInChildren<ParticleRenderer>();


        if (UnityUtils.IsLowDevice())
        {
            m_alwayslow = true;
            EffActive(false);
        }
    }

    void Update()
    {
        if (!m_alwayslow)
        {
            int curfps = Fps.curFps;
            if (curfps < 25)
            {
                EffActive(false);
            }
            else
            {
                EffActive(true);
            }
        }
    }

    void EffActive(bool active)
    {
        // Returning early when nothing has changed avoids touching every renderer on every frame.
        if (m_effActive == active)
        {
            return;
        }

        m_effActive = active;

        if (m_rds.Count > 0)
        {
            for (int i = 0, icnt = m_rds.Count; i < icnt; ++i)
            {
                if (m_rds[i] != null)
                {
                    m_rds[i].enabled = active;
                }
            }
        }
        if (m_ptr.Length > 0)
        {
            for (int i =0; i < m_ptr.Length; i ++)
            {
                if (m_ptr[i] != null)
                {
                    m_ptr[i].enabled = active;
                }
            }
        }
    }
}
