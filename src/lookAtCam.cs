using UnityEngine;

/// <summary>
/// Each frame, pulses this object's scale and turns it to face a camera. The camera is the one set
/// in the inspector, or else the active main camera, or else an object named "NGUICamera".
/// </summary>
public class lookAtCam : MonoBehaviour
{
    public Transform m_camTrans;
    Transform m_tans;

    void Start()
    {
        m_tans = transform;

        if (m_camTrans != null)
            return;

        if (Camera.main != null && Camera.main.gameObject.activeSelf)
        {
            m_camTrans = Camera.main.transform;
            return;
        }

        GameObject ui = null;
        ui = GameObject.Find("NGUICamera");

        if (ui != null)
        {
            m_camTrans = ui.transform;
        }
    }

    float m_deltTime = 0;

    void OnEnable()
    {
        m_formula = 0;
        m_deltTime = 0;
    }

    float m_formula = 0;

    void Update()
    {
        m_deltTime += Time.deltaTime;
        // The sine runs at 25 rad/s, a period of about 0.25 s, so the scale swings between 1 and
        // 1.16.
        m_formula = (Mathf.Sin(m_deltTime * 25) + 1) * 0.08f;
        m_tans.localScale = Vector3.one * (m_formula + 1);
        m_tans.LookAt(m_camTrans);
    }
}
