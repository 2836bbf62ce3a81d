/*
 * Counts frames and, about once per real second, stores frames divided by elapsed seconds in a
 * static value read through curFps.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    private int m_frame = 0;
    private float m_lastTime = 0;
    private static int s_fps = 0;
    private GUIStyle m_lblStyle = null;
    
    public static void Init()
    {
        var tGo = new GameObject("Fps");
        tGo.AddComponent<Fps>();
    }

    void Start()
    {
        m_frame = 0;
        s_fps = 0;
        m_lastTime = 0;
    }

    void Update()
    {
        m_frame++;
        var tTimeInterval = Time.realtimeSinceStartup - m_lastTime;
        if (tTimeInterval >= 1)
        {
            // Truncates toward zero, so 62 frames over 1.03 s gives 60. The first window runs from
            // startup because m_lastTime starts at 0.
            s_fps = (int) (m_frame/tTimeInterval);
            m_frame = 0;
            m_lastTime = Time.realtimeSinceStartup;
        }
    }

    public static int curFps
    {
        get
        {
            return s_fps;
        }
    }
}
