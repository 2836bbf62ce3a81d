using UnityEngine;

/// <summary>
/// A Catmull-Rom curve through its control nodes, one segment between each two; the end nodes are
/// repeated so that the curve passes through them, and an autoClose curve runs back to the first.
/// </summary>
public class Curve
{
    public Vector3[] m_controlNodesPosition;
    public bool autoClose;
    /// <summary>
    /// Pieces each segment is split into when its length is measured.
    /// </summary>
    public int interpolateAccracy = 4;

    public Curve(Vector3[] nodes, bool autoClose)
    {
        m_controlNodesPosition = nodes;
        this.autoClose = autoClose;
    }

    public int segmentCount
    {
        get { return autoClose ? m_controlNodesPosition.Length : m_controlNodesPosition.Length - 1; }
    }

    private Vector3 Node(int i)
    {
        int n = m_controlNodesPosition.Length;
        if (autoClose)
        {
            return m_controlNodesPosition[((i % n) + n) % n];
        }
        return m_controlNodesPosition[Mathf.Clamp(i, 0, n - 1)];
    }

    /// <summary>
    /// The point at t (0 to 1) along segment seg.
    /// </summary>
    public Vector3 GetPointIn(int seg, float t)
    {
        return CatmullRomSpline.Interp(new Vector3[] { Node(seg - 1), Node(seg), Node(seg + 1), Node(seg + 2) }, t);
    }

    /// <summary>
    /// The length of segment seg from t0 to t1, summed over straight steps of at most step.
    /// </summary>
    public float getSegmentLengthIn(int seg, float t0, float t1, float step)
    {
        float length = 0f;
        Vector3 last = GetPointIn(seg, t0);
        for (float t = t0; t < t1;)
        {
            t = Mathf.Min(t + step, t1);
            Vector3 p = GetPointIn(seg, t);
            length += Vector3.Distance(last, p);
            last = p;
        }
        return length;
    }
}
