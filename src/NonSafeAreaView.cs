/*
 * Owns four NonSafeAreaPart instances, one per border side, and fans map and safe-area rectangles
 * and per-frame updates out to all of them. It subscribes to BF_SAFE_AREA_UPDATE on construction
 * and unsubscribes in Destroy, so moving safe areas reposition the border effects without direct
 * calls.
 */
using UnityEngine;

public class NonSafeAreaView
{
    private NonSafeAreaPart[] m_parts;

    public NonSafeAreaView()
    {
        int length = 4;
        m_parts = new NonSafeAreaPart[length];
        for (int i = 0; i < length; i++)
        {
            // Pivot values 0 to 3, one part per side.
            m_parts[i] = new NonSafeAreaPart((BFBorderPivot)i);
        }
        InitEvent();
    }

    public void Destroy()
    {
        if (m_parts != null)
        {
            for (int i = 0, imax = m_parts.Length; i < imax; i++)
            {
                m_parts[i].Destroy();
            }
        }
        UnInitEvent();
    }

    public void Update()
    {
        if (m_parts != null)
        {
            for (int i = 0, imax = m_parts.Length; i < imax; i++)
            {
                m_parts[i].Update();
            }
        }
    }

    private void InitEvent()
    {
        EventDispatcher.instance.Regist("BF_SAFE_AREA_UPDATE", OnSafeAreaUpdate);
    }

    private void UnInitEvent()
    {
        EventDispatcher.instance.UnRegist("BF_SAFE_AREA_UPDATE", OnSafeAreaUpdate);
    }

    private object OnSafeAreaUpdate(params object[] param)
    {
        if (param != null)
        {
            // The payload is the current position and size that BFSafeArea.Update dispatches.
            SetSafeArea((Vector3)param[0], (Vector2)param[1]);
        }
        return null;
    }

    /// <summary>
    /// Also resets each part's safe area to the full map, since NonSafeAreaPart.SetMapArea calls
    /// SetSafeArea.
    /// </summary>
    public void SetMapArea(Vector3 areaPos, Vector2 areaSize)
    {
        for (int i = 0, imax = m_parts.Length; i < imax; i++)
        {
            m_parts[i].SetMapArea(areaPos, areaSize);
        }
    }

    public void SetSafeArea(Vector3 areaPos, Vector2 areaSize)
    {
        for (int i = 0, imax = m_parts.Length; i < imax; i++)
        {
            m_parts[i].SetSafeArea(areaPos, areaSize);
        }
    }
}
