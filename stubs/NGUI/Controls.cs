// Replacement for NGUI's controls, input, tweens and helpers: state and callbacks, driven by the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public State state { get; private set; }
    public virtual void SetState(State s, bool instant) { state = s; }
    public GameObject tweenTarget;
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.gray;
    public Color disabledColor = Color.gray;
    public float duration = 0.2f;
    protected virtual void OnPress(bool isPressed) { }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool m_value;
    private bool m_started;

    void Start()
    {
        if (!m_started) { m_started = true; Set(startsActive); }
    }

    public bool value
    {
        get { return m_started ? m_value : startsActive; }
        set
        {
            if (!m_started) { m_started = true; startsActive = value; }
            Set(value);
        }
    }

    // Turning one toggle of a group on turns the others off; onChange runs for each that changes.
    private void Set(bool state)
    {
        if (state && group != 0)
        {
            foreach (var t in FindObjectsOfType<UIToggle>())
                if (t != this && t.group == group && t.m_value) t.Set(false);
        }
        bool changed = m_value != state;
        m_value = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (!changed) return;
        var prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }

    void OnClick()
    {
        if (!enabled) return;
        if (!value || optionCanBeNone || group == 0) value = !value;
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();
    public static UIProgressBar current;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public Transform thumb;
    public int numberOfSteps;
    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            ForceUpdate();
            if (current != null) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
    public float alpha { get; set; } = 1f;

    // The foreground shows the value: a filled sprite's amount, or else its width.
    public void ForceUpdate()
    {
        var s = foregroundWidget as UIBasicSprite;
        if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
        else if (foregroundWidget != null && backgroundWidget != null) foregroundWidget.width = Mathf.RoundToInt(backgroundWidget.width * value);
    }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public static UIInput selection;
    public static UIInput current;
    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string m_value = "";

    public string value
    {
        get { return m_value; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == m_value) return;
            m_value = v;
            if (label != null) label.text = v;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
    public bool isSelected
    {
        get { return selection == this; }
        set { if (value) selection = this; else if (selection == this) selection = null; }
    }
    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public float momentumAmount = 35f;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public float scrollWheelFactor = 0.25f;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;
    public OnDragNotification onDrag;
    public OnDragNotification onMomentumMove;
    protected UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
        onAwake();
    }
    public virtual void onAwake() { }
    public bool isDragging { get; private set; }

    /// <summary>Moves the content by offset, as a drag does: the panel's clip region follows the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        var p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }
    public void MoveAbsolute(Vector3 absolute)
    {
        MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
    }
    /// <summary>A drag by delta from start to end: the notifications run as they would for a finger.</summary>
    public void Drag(Vector3 delta)
    {
        isDragging = true;
        if (onDragStarted != null) onDragStarted();
        MoveRelative(delta);
        if (onDrag != null) onDrag();
        isDragging = false;
        if (onDragFinished != null) onDragFinished();
        if (onStoppedMoving != null) onStoppedMoving();
    }
    public void Press(bool pressed) { isDragging = false; }
    public void ResetPosition()
    {
        var p = panel;
        if (p != null)
        {
            transform.localPosition += new Vector3(p.clipOffset.x, p.clipOffset.y, 0f);
            p.clipOffset = Vector2.zero;
        }
    }
    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
    public void UpdatePosition() { }
    public void UpdateScrollbars(bool recalculateBounds) { }
    public void InvalidateBounds() { }
    public void RestrictWithinBounds(bool instant) { }
    public void DisableSpring() { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive;
    public bool keepWithinPanel;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    public bool repositionNow { set { if (value) Reposition(); } }

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
        else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    // Lays the children out in cells, row by row (Horizontal) or column by column (Vertical).
    public void Reposition()
    {
        var list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i;
            int b = maxPerLine > 0 ? i / maxPerLine : 0;
            var pos = arrangement == Arrangement.Vertical ? new Vector3(cellWidth * b, -cellHeight * a, 0f) : new Vector3(cellWidth * a, -cellHeight * b, 0f);
            list[i].localPosition = new Vector3(pos.x, pos.y, list[i].localPosition.z);
        }
        if (onReposition != null) onReposition();
    }
}

public class UICamera : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
    }

    public static VoidDelegate onDragStart;
    public static VoidDelegate onDragEnd;
    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int touchCountRaycast;

    /// <summary>
    /// Whether a screen position falls on a visible UI widget with a collider; the widget hit becomes
    /// hoveredObject. Widgets are taken in the plane of their panels, nearest depth first; as in
    /// NGUI, one that is not drawn (alpha 0 with its parents, disabled or inactive) is passed over.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        int best = int.MinValue;
        foreach (var w in FindObjectsOfType<UIWidget>())
        {
            if (w.GetComponent<BoxCollider>() == null || !w.isVisible) continue;
            var cam = UiCamera(w);
            if (cam == null) continue;
            var corners = w.worldCorners;
            Vector3 a = cam.WorldToScreenPoint(corners[0]), c = cam.WorldToScreenPoint(corners[2]);
            if (inPos.x < Mathf.Min(a.x, c.x) || inPos.x > Mathf.Max(a.x, c.x) || inPos.y < Mathf.Min(a.y, c.y) || inPos.y > Mathf.Max(a.y, c.y)) continue;
            if (w.depth >= best) { best = w.depth; hoveredObject = w.gameObject; }
        }
        return hoveredObject != null;
    }

    private static Camera UiCamera(Component c)
    {
        foreach (var ui in FindObjectsOfType<UICamera>())
        {
            var cam = ui.GetComponent<Camera>();
            if (cam != null && c.transform.IsChildOf(ui.transform.root)) return cam;
        }
        return null;
    }

    /// <summary>A tap at a screen position: the widget hit gets OnPress, OnClick and its listener's onClick.</summary>
    public static bool Click(Vector3 screenPos)
    {
        if (!Raycast(screenPos)) return false;
        Click(hoveredObject);
        return true;
    }
    public static void Click(GameObject go)
    {
        currentTouch.pressed = currentTouch.current = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        currentTouch.pressed = currentTouch.current = null;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public object parameter;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public VoidDelegate onSubmit;
    public VoidDelegate onDragStart;
    public VoidDelegate onDragEnd;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public BoolDelegate onHover;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class EventDelegate
{
    public delegate void Callback();
    private readonly Callback m_callback;
    public bool oneShot;

    public EventDelegate(Callback call) { m_callback = call; }
    public bool isValid { get { return m_callback != null; } }
    public bool Execute()
    {
        if (m_callback == null) return false;
        m_callback();
        return true;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        var d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list != null && list.RemoveAll(d => d.m_callback == callback) > 0;
    }
    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (var d in list) if (d != null && d.isValid) return true;
        return false;
    }
    // One-shot delegates run once and are dropped.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
        {
            if (d == null) continue;
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        var go = new GameObject("GameObject");
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        var w = AddChild<T>(go);
        w.width = 100;
        w.height = 100;
        w.depth = depth;
        return w;
    }
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }
    public static BoxCollider AddWidgetCollider(this GameObject go)
    {
        var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        var w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector2 o = UIWidget.PivotOffset(w.pivot);
            box.center = new Vector3((0.5f - o.x) * w.width, (0.5f - o.y) * w.height, 0f);
            box.size = new Vector3(w.width, w.height, 0f);
        }
        return box;
    }
    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }
    public static T FindInParents<T>(Transform trans) where T : Component { return trans == null ? null : trans.GetComponentInParent<T>(); }
    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
    public static void SetActive(GameObject go, bool state, bool compatibilityMode) { if (go != null) go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    /// <summary>An RRGGBB (or RRGGBBAA) colour at offset.</summary>
    public static Color ParseColor(string text, int offset)
    {
        if (text == null || text.Length < offset + 6) return Color.white;
        int n = 0;
        bool eight = text.Length >= offset + 8;
        for (int i = 0; i < (eight ? 8 : 6); i++)
        {
            int d = Convert.ToInt32(text[offset + i].ToString(), 16);
            n = (n << 4) | d;
        }
        if (!eight) n = (n << 8) | 0xff;
        return new Color32((byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n);
    }
}
