/*
 * Pins a UI marker at the screen position of a world point, recomputing it every frame so it
 * follows the camera, and destroys the marker 0.6 s after creation.
 */
using UnityEngine;

// 触摸地图生成箭头的数据
public class BFTouchViewItem
{
    private Vector3 m_touchPos;
    private Transform m_trans;
    private Transform m_uiParent;
    private float m_timer;

    public BFTouchViewItem(Vector3 touchPos, Transform trans)
    {
        m_touchPos = touchPos;
        m_trans = trans;
        // The parent is cached because positions are converted into its local space.
        m_uiParent = m_trans.parent;
        m_trans.localPosition = WorldToUIPos(touchPos);
    }

    public void Destroy()
    {
        if (m_trans != null)
        {
            GameObject.Destroy(m_trans.gameObject);
        }
    }

    public void Update()
    {
        if (m_trans == null)
            return;

        KeepScreenPos();
    }

    private void KeepScreenPos()
    {
        m_trans.localPosition = WorldToUIPos(m_touchPos);

        float delta = Time.deltaTime;
        m_timer += delta;
        // Once destroyed, m_trans tests as null, so Update stops and BFSkillViewItemAtt removes
        // this item.
        if (m_timer > 0.6f)
        {
            Destroy();
        }
    }

    protected Vector3 WorldToUIPos(Vector3 worldPos)
    {
        // World to screen through the game camera, then screen to NGUI world at depth 0, then into
        // the parent's local space.
        Vector3 vPosition = BFCommon.cam.WorldToScreenPoint(worldPos);
        Vector3 vP = GlobalObjs.s_nguiCam.ScreenToWorldPoint(new Vector3(vPosition.x, vPosition.y, 0f));
        // y的值不一样，不能直接赋值
        return m_uiParent.InverseTransformPoint(vP);
    }

    #region 获取属性
    public Transform uiTrans
    {
        get { return m_trans; }
    }
    #endregion
}
