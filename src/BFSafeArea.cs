/*
 * One rectangular safe area with a bordered NGUI view. It starts at the map's centre depth and
 * full map zone, creates its view and dispatches BF_SAFE_AREA_APPEAR. Sync takes a target
 * rectangle and duration. Update then interpolates the current rectangle with unscaled time,
 * refreshes the view and dispatches BF_SAFE_AREA_UPDATE with position and size on each moving
 * frame. The blink animation stops while the area moves and plays once it stops.
 */
using UnityEngine;

public class BFSafeArea
{
    private bool m_isMoving;
    private int m_tagId;
    private Vector3 m_curPos;
    private Vector2 m_curSize;

    private Vector3 m_startPos;
    private Vector2 m_startSize;
    private Vector3 m_targetPos;
    private Vector2 m_targetSize;
    private float m_duration;
    private float m_timer;

    private BFBorderView m_view;

    public BFSafeArea(int tagId)
    {
        m_tagId = tagId;
        m_curPos = new Vector3(BFCommon.fishPosDepth, 0, 0);
        m_curSize = BFCommon.mapZone;
        CreateView();
        EventDispatcher.instance.DispatchEvent("BF_SAFE_AREA_APPEAR", new object[] { this });
    }

    /// <summary>
    /// Each sync restarts from the current, possibly mid-move, rectangle. A time of zero or less
    /// applies the target to current and to the view at once.
    /// </summary>
    public virtual void Sync(BFSyncData.SafeArea data)
    {
        if (data != null)
        {
            InitUpdateParams(data);
            if (m_duration <= 0)
            {
                m_curPos = m_targetPos;
                m_curSize = m_targetSize;
                UpdateView();
                OnStopMove();
            }
            // Dispatched for every non-null sync, whether the change is instant or animated.
            EventDispatcher.instance.DispatchEvent("BF_SAFE_AREA_SYNC", new object[] { this });
        }
    }

    private void InitUpdateParams(BFSyncData.SafeArea data)
    {
        m_timer = 0;
        m_duration = data.time;
        // Starting from the current rectangle instead of the previous target keeps a re-sync in
        // mid-move continuous.
        m_startPos = m_curPos;
        m_startSize = m_curSize;
        // The position arrives in plane coordinates and is converted to world space; the size is
        // used as given.
        m_targetPos = BFCommon.PlanePosToWorldPos(data.pos);
        m_targetSize = data.size;
    }

    public virtual void Update()
    {
        // Once the timer reaches the duration, this is idle until the next Sync resets the timer.
        if (m_timer < m_duration)
        {
            m_timer += Time.unscaledDeltaTime;
            // For example, duration 2 and timer 0.5 give 0.25. Lerp clamps values above 1, so the
            // last frame lands exactly on the target.
            float percent = m_timer / m_duration;
            m_curPos = Vector3.Lerp(m_startPos, m_targetPos, percent);
            m_curSize = Vector2.Lerp(m_startSize, m_targetSize, percent);
            UpdateView();
            if (m_timer < m_duration)
            {
                // OnStartMove runs once, on the first frame still in progress; OnStopMove runs on
                // the frame the timer passes the duration.
                if (!m_isMoving) { OnStartMove(); }
            }
            else
            {
                OnStopMove();
            }
            EventDispatcher.instance.DispatchEvent("BF_SAFE_AREA_UPDATE", new object[] { m_curPos, m_curSize });
        }
    }

    public virtual void Destroy()
    {
        if (m_view != null)
        {
            GameObject.Destroy(m_view.gameObject);
            m_view = null;
        }
    }

    private void CreateView()
    {
        GameObject obj = NGUIComponentFactory.createWidget(GlobalObjs.s_gamePanel, "safearea", Vector3.zero, UIWidget.Pivot.Center, -1);
        m_view = obj.AddComponent<BFBorderView>();
        m_view.pos = m_curPos;
        m_view.size = m_curSize;
        m_view.color = Color.green;
        m_view.padding = Vector2.one * 3f;
    }

    private void UpdateView()
    {
        if (m_view != null)
        {
            m_view.pos = m_curPos;
            m_view.size = m_curSize;
        }
    }

    protected virtual void OnStartMove()
    {
        m_isMoving = true;
        if (m_view != null) { m_view.StopBlinkAni(); }
    }

    protected virtual void OnStopMove()
    {
        m_isMoving = false;
        if (m_view != null) { m_view.PlayBlinkAni(); }
    }

    public int tagId
    {
        get { return m_tagId; }
    }

    public Vector3 curPos
    {
        get { return m_curPos; }
    }

    public Vector2 curSize
    {
        get { return m_curSize; }
    }

    public Vector3 targetPos
    {
        get { return m_targetPos; }
    }

    public Vector2 targetSize
    {
        get { return m_targetSize; }
    }

    public bool isMoving
    {
        get { return m_isMoving; }
    }

    public float duration
    {
        get { return m_duration; }
    }
}
