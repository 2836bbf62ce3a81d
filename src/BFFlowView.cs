/*
 * Debug overlay drawn with immediate-mode GUI near the right edge. It shows frames per second and
 * the network traffic sent and received since Start, in whole kilobytes. Update measures FPS over
 * windows of just over a second, and a one-second BFTimer event refreshes the traffic totals.
 */
using UnityEngine;

public class BFFlowView : MonoBehaviour
{
    private int m_sendStart;
	private int m_recvStart;
    private int m_sendCnt;
    private int m_recvCnt;

    private int m_fps;
    private int m_frame;
    private float m_timer;

    void Start()
    {
        m_sendStart = RemoteConnection.sendCount;
		m_recvStart = RemoteConnection.recvCount;
		UpdateNetFlow();

        BFTimer.instance.AddEvent(UpdateNetFlow, 1.0f);
    }

    void OnDestroy()
    {
        BFTimer.instance.RemoveEvent(UpdateNetFlow);
    }

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(Screen.width - 150);
        GUILayout.BeginVertical();
        GUILayout.Label("FPS: " + m_fps.ToString());
        GUILayout.Label(string.Format("↑{0:N1}KB,↓{1:N1}KB", m_sendCnt, m_recvCnt));
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    void Update()
    {
        m_timer += Time.deltaTime;
        m_frame++;
        if (m_timer > 1.0f)
        {
            // Frames divided by elapsed time, e.g. 61 frames in 1.02 s gives 59.
            m_fps = (int)(m_frame / m_timer);
            m_timer = 0;
            m_frame = 0;
        }
    }
    
    void UpdateNetFlow()
    {
        // Totals are relative to the counts captured in Start and truncated, so 2047 bytes shows
        // as 1.
        var cnt = RemoteConnection.sendCount - m_sendStart;
        m_sendCnt = (int)(cnt / 1024.0f);

        cnt = RemoteConnection.recvCount - m_recvStart;
        m_recvCnt = (int)(cnt / 1024.0f);
    }
}
