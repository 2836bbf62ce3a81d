using UnityEngine;

/// <summary>
/// Switches this object's renderer off when Fps.curFps drops below 19 and back on above 25. Between
/// those values the state is left as it is, so a rate of 22 changes nothing.
/// </summary>
public class VeryLowSet : MonoBehaviour
{
    Renderer m_rd;

    private bool m_effActive = true;

    void Awake()
    {
        m_rd = gameObject.GetComponent<Renderer>();
    }

    void Update()
    {
        if (Fps.curFps < 19)
        {
            EffActive(false);
        }
        else
        {
            if (Fps.curFps > 25)
            {
                EffActive(true);
            }
        }
    }

    void EffActive(bool active)
    {
        if (m_effActive == active)
        {
            return;
        }

        m_effActive = active;
        if (m_rd != null)
        {
            m_rd.enabled = active;
        }
    }
}
