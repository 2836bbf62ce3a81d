using System;
using UnityEngine;

/// <summary>
/// Put on a cached particle effect by ParticleManager: once LimitTime has passed the effect is
/// hidden and handed back through onFinishedCallBack so that it can be played again.
/// </summary>
public class ParticleTimer : MonoBehaviour
{
    public int id;
    public Action<int, ParticleTimer> onFinishedCallBack;

    private float m_limitTime;
    private float m_passTime;

    /// <summary>
    /// Setting it starts the count again.
    /// </summary>
    public float LimitTime
    {
        get { return m_limitTime; }
        set
        {
            m_limitTime = value;
            m_passTime = 0f;
        }
    }

    void Update()
    {
        m_passTime += Time.deltaTime;
        if (m_passTime < m_limitTime)
        {
            return;
        }
        gameObject.SetActive(false);
        if (onFinishedCallBack != null)
        {
            onFinishedCallBack(id, this);
        }
    }
}
