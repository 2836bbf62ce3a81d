/*
 * A MonoBehaviour that creates a GameCore in Awake and forwards Start, the three update loops,
 * pause and focus to it.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
    GameCore m_gameCore;
    
    void Awake()
    {
        // Created in Awake, so it exists before Start and before every update call.
        m_gameCore = new GameCore();
        m_gameCore.OnAwake();
    }

    void Start()
    {
        m_gameCore.OnStart();
    }

    void Update()
    {
        m_gameCore.OnUpdate();
    }

    void LateUpdate()
    {
        m_gameCore.OnLateUpdate();
    }

    void FixedUpdate()
    {
        m_gameCore.OnFixedUpdate();
    }
    protected void OnApplicationPause(bool pauseState)
    {
        m_gameCore.OnApplicationPause(pauseState);
    }

    protected void OnApplicationFocus(bool hasFocus)
    {
        m_gameCore.OnApplicationFocus(hasFocus);
    }
}
