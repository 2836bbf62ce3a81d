/*
 * Joystick-style skill button. OnDrag moves the icon as a stick, clamped to a 40-unit radius,
 * turns the drag offset into a world aim direction and shows a range effect that subclasses create
 * in CreateRangeEff. OnUpdate turns that effect toward the aim. On release the stick recentres and
 * the skill fires along the effect's forward while the effect is visible, or untargeted otherwise.
 */
using UnityEngine;

// 拖拖拽拽发炮, 摆动遥感, 有技能释放范围提示
public class BFSkillViewItemDrag : BFSkillViewItemAtt
{
    protected Transform m_bgTrans;
    protected Transform m_stickTrans;
    protected Transform m_rangeEffTrans;
    protected Vector2 m_lastDragPos;
    protected Vector3 m_direct;             // 方向
    protected int m_rangeEffResId;
    private const float kStickMoveRadius = 40f;

    protected override void InitUI()
    {
        base.InitUI();
        m_bgTrans = transform;
        // The icon itself is the stick knob, and this button's transform is the frame its offset
        // is measured in.
        m_stickTrans = m_icon.transform;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (m_rangeEffTrans != null && m_rangeEffTrans.forward != m_direct)
        {
            m_rangeEffTrans.rotation = BFCommon.GetLookRotation(m_rangeEffTrans, m_direct, Time.deltaTime);
        }
    }

    /// <summary>
    /// Replaces the base tap logic: the hold time and IsTrigger are not checked, and only the
    /// release acts.
    /// </summary>
    protected override void OnBtnPress(GameObject target, bool isPressed, Vector2 pos)
    {
        if (!isPressed)
        {
            PlayAudio();
            m_stickTrans.localPosition = Vector3.zero;
            if (m_rangeEffTrans != null && m_rangeEffTrans.gameObject.activeSelf)
            {
                // Fires along the effect's current forward, which may still be turning toward
                // m_direct.
                Attack(m_rangeEffTrans.forward);
                m_rangeEffTrans.gameObject.SetActive(false);
            }
            else
            {
                Attack();
            }
        }
    }

    protected void OnDrag(Vector2 pos)
    {
        // Drags are ignored while the local player is dead.
        if (BFLogicMgr.instance.playCtrler.localPlayer.isDead)
            return;

        ShowRangeEff();

        Vector2 dragPos = UICamera.currentTouch.pos;
        // The stick and aim are recomputed only when the touch has moved.
        if (m_lastDragPos != dragPos)
        {
            m_lastDragPos = dragPos;
            Vector3 localPos = GetStickLocalPos(dragPos);

            // 摇动方向
            if (m_rangeEffTrans != null)
            {
                // The planar stick offset becomes a world direction for the range effect.
                Vector3 planeRot = BFCommon.PlaneRotToWorldRot(new Vector2(localPos.x, localPos.y));
                m_direct = planeRot.normalized;
            }

            // 摇柄
            if (m_stickTrans != null)
            {
                // 40*40 is kStickMoveRadius squared. Example: an offset of (60,80) has length 100
                // and is scaled to (24,32).
                if (localPos.sqrMagnitude > 40 * 40)
                {
                    localPos = localPos.normalized * kStickMoveRadius;
                }
                m_stickTrans.localPosition = localPos;
            }
        }
    }

    private void ShowRangeEff()
    {
        if (m_rangeEffTrans == null)
        {
            CreateRangeEff();
        }
        else
        {
            m_rangeEffTrans.gameObject.SetActive(true);
        }
    }

    protected virtual void CreateRangeEff() { }

    protected virtual void Attack(params object[] param)
    {
        if (param != null && param.Length > 0)
        {
            Vector3 rot = (Vector3)param[0];
            // The target point is 10 units from the king along the aim direction.
            m_skillData.TriggerSkill(m_king.moveNow.pos + rot * 10);
        }
        else
        {
            m_skillData.TriggerSkill();
        }
    }

    /// <summary>
    /// Converts screen to NGUI world and then into the button's local space, so the result is the
    /// offset from the button's centre.
    /// </summary>
    private Vector3 GetStickLocalPos(Vector2 touchPos)
    {
        Vector3 worldPosition = GlobalObjs.s_nguiCam.ScreenToWorldPoint(touchPos);
        return m_bgTrans.InverseTransformPoint(worldPosition);
    }
}
