/*
 * Runs a virtual joystick from TouchCtrler long-tap, drag and press events. A long-tap or drag
 * that hits no UI brings the stick up under the finger, while a press on the resting stick takes
 * hold of it where it is. While that finger owns the stick, drags move the inner block within a
 * 100-unit radius and report the block's normalized direction through dragCallBack. Release
 * returns the stick to its origin, hides it and reports a zero vector. Update keeps turning the
 * arrow toward the last block offset.
 */
using UnityEngine;

public class BFJoyStick
{
    public delegate void DragCallBack(Vector2 moveVec);
    /// <summary>
    /// Gets a unit direction while dragging, or a zero vector on release.
    /// </summary>
    public DragCallBack dragCallBack;

    // 基础控件
    private BoxCollider m_collider;
    private Transform m_stickTrans;
    private Transform m_blockTrans;
    private Transform m_arrowTrans;

    // 基础信息
    private bool m_enable;
    private bool m_isShow;
    private bool m_isIdle;

    /// <summary>
    /// True when the current touch began by pressing the stick itself; such drags skip the UI
    /// raycast and the maximum-distance check.
    /// </summary>
    private bool m_startInOriginArea;   // 触摸在摇杆原位
    private int m_fingerIdx;
    private Vector2 m_stickPos;
    private Vector2 m_stickOriginPos;
    /// <summary>
    /// Squared drag limit, (0.7 × screen height)²; for a 1080-pixel-high screen that is 756² =
    /// 571536.
    /// </summary>
    private float m_dragMaxDistSqrt;
    private Vector2 m_lastDragPos;
    /// <summary>
    /// Last non-zero block offset is kept after release, so the arrow keeps turning toward the last
    /// direction even after the block resets.
    /// </summary>
    private Vector3 m_blockLocalPos;

    private const float kBtnMoveRadius = 100f;   //adjust keys can be moved
    
    // stick -- GameObject
    public BFJoyStick(GameObject stick)
    {
        m_stickTrans = stick.transform;
        m_collider = stick.GetComponent<BoxCollider>();
        PrefabSlot slot = stick.GetComponent<PrefabSlot>();
        m_blockTrans = slot.GetObj<Transform>("block");
        m_arrowTrans = slot.GetObj<Transform>("arrow");

        m_dragMaxDistSqrt = Mathf.Pow(Screen.height * 0.7f, 2);
        m_enable = true;
        m_isIdle = true;

        // Rest screen position, read before the stick is hidden; ReleaseJoyStick moves the stick
        // back here.
        m_stickOriginPos = GlobalObjs.s_nguiCam.WorldToScreenPoint(m_stickTrans.position);
        SetStickActvie(false);

        RegistTouchEvent();
    }

    public void Destroy()
    {
        UnregistTouchEvent();
    }

    private void RegistTouchEvent()
    {
        TouchCtrler.onLongTap += OnLongTap;
        TouchCtrler.onDrag += OnDrag;
        TouchCtrler.onPress += OnPress;
    }

    private void UnregistTouchEvent()
    {
        TouchCtrler.onLongTap -= OnLongTap;
        TouchCtrler.onDrag -= OnDrag;
        TouchCtrler.onPress -= OnPress;
    }

    public void Update()
    {
        if (m_blockLocalPos != Vector3.zero) 
        {
            // Slerp with factor deltaTime×3 moves only part of the way each frame, so the arrow
            // turns gradually instead of snapping.
            Quaternion lookQua = Quaternion.LookRotation(m_blockLocalPos, -Vector3.forward);
            m_arrowTrans.rotation = Quaternion.Slerp(m_arrowTrans.rotation, lookQua, Time.deltaTime * 3f);
        }
    }

    public void SetStickActvie(bool active)
    {
        m_isShow = active;
        if (m_stickTrans != null)
        {
            m_stickTrans.gameObject.SetActive(active);
        }
    }

    private void OnLongTap(int fingerIdx, Vector2 pos)
    {
        // Touches that hit an NGUI object are ignored, so buttons under the finger keep working.
        if (UICamera.Raycast(pos)) {
            return;
        }
        if (m_isIdle) 
        {
            ActiveJoyStick(fingerIdx, pos);
        }
    }

    private void OnDrag(int fingerIdx, Vector2 startPos, Vector2 pos)
    {
        if (m_startInOriginArea) {
            if (!m_isIdle && m_fingerIdx == fingerIdx) {
                DragStick(pos, false);
            }
        }
        else {
            if (UICamera.Raycast(pos)) {
                return;
            }
            if (!m_isIdle) 
            {
                if (m_fingerIdx == fingerIdx)
                {
                    DragStick(pos, true);
                }
            }
            else 
            {
                // A drag while idle brings the stick up at the drag position, just as a long-tap
                // does.
                ActiveJoyStick(fingerIdx, pos);
            }
        }
    }

    private void OnPress(int fingerIdx, bool pressed, Vector2 pos)
    {
        if (!pressed) 
        {
            // Only the owning finger's release frees the stick, but any release clears
            // m_startInOriginArea.
            if (m_fingerIdx == fingerIdx) {
                m_blockTrans.localPosition = Vector3.zero;
                ReleaseJoyStick();
                // The block was just zeroed, so moveVec reports a zero vector.
                DragCallback();
            }
            m_startInOriginArea = false;
        }
        else if (m_isIdle && UICamera.Raycast(pos) 
                && UICamera.hoveredObject == m_stickTrans.gameObject) 
        {
            // Pressing the resting stick takes hold of it in place, without moving it to the
            // finger.
            m_isIdle = false;
            m_fingerIdx = fingerIdx;
            m_startInOriginArea = true;
            DragStick(pos, false);
        }
    }

    private void ActiveJoyStick(int fingerIdx, Vector2 pos)
    {
        m_fingerIdx = fingerIdx;
        m_isIdle = false;
        SetStickPos(pos);
        m_collider.enabled = false;
        SetStickActvie(true);
    }

    private void ReleaseJoyStick()
    {
        m_isIdle = true;
        m_lastDragPos = Vector2.zero;
        SetStickPos(m_stickOriginPos);
        // Re-enabling the collider lets a later press on the resting stick hit it through
        // UICamera.Raycast and the hover check in OnPress.
        m_collider.enabled = true;
        SetStickActvie(false);
    }

    private void SetStickPos(Vector2 pos)
    {
        m_stickPos = pos;
        Vector3 wPos = GlobalObjs.s_nguiCam.ScreenToWorldPoint(pos);
        Vector3 lPos = m_stickTrans.parent.InverseTransformPoint(wPos);
        m_stickTrans.localPosition = lPos;
    }

    private void DragStick(Vector2 pos, bool enaDragMaxDist)
    {
        // Repeated identical positions are ignored; m_lastDragPos is zero after a release.
        if (m_lastDragPos != pos)
        {
            Vector2 checkDragMax = pos - m_stickPos;
            // When the finger goes past the limit from the stick's centre, the stick jumps to the
            // previous drag position, so it follows the finger.
            if (enaDragMaxDist && checkDragMax.sqrMagnitude > m_dragMaxDistSqrt)
            {
                SetStickPos(m_lastDragPos);
            }
            Vector3 wPos = GlobalObjs.s_nguiCam.ScreenToWorldPoint(pos);
            Vector3 lPos = m_stickTrans.InverseTransformPoint(wPos);
            // 10000 is kBtnMoveRadius squared; a longer offset is clamped, e.g. (300,400) of
            // length 500 becomes (60,80).
            if (lPos.sqrMagnitude > 10000)
            {
                lPos = lPos.normalized * kBtnMoveRadius;
            }
            m_lastDragPos = pos;
            m_blockTrans.localPosition = lPos;
            m_blockLocalPos = lPos;
            DragCallback();
        }
    }

    private void DragCallback()
    {
        if (dragCallBack != null)
        {
            dragCallBack(moveVec);
        }
    }

    /// <summary>
    /// Drops z and normalizes; a zero offset stays zero.
    /// </summary>
    private Vector2 moveVec
    {
        get { 
            Vector3 pos = m_blockTrans.localPosition;
            return new Vector3(pos.x, pos.y).normalized;
        }
    }

    public bool enable
    {
        get { return m_enable; }
        // Acts only on a change, so events are never subscribed twice; disabling frees an active
        // stick and reports a zero vector.
        set {
            if (m_enable != value) 
            {
                m_enable = value;
                if (value) {
                    RegistTouchEvent();
                }
                else {
                    UnregistTouchEvent();
                    if (!m_isIdle) {
                        m_blockTrans.localPosition = Vector3.zero;
                        ReleaseJoyStick();
                        DragCallback();
                    }
                    m_startInOriginArea = false;
                    SetStickActvie(false);
                }
            }
        }
    }

    public bool isIdle
    {
        get { return m_isIdle; }
    }
}
