/*
 * Holds six screen anchor objects, bottom and top, each left, centre and right, and converts
 * positions given relative to one of them into another object's local space. InitAnchorPos must
 * run first: it finds the child named ScreenAnchor under a panel, keeps its component in a static
 * field and caches the anchors' local positions for the static getters.
 */
using UnityEngine;


public class ScreenAnchor : MonoBehaviour     //屏幕锚点
{
    public enum ScreenAnchorType
    {
        BottomLeft,
        BottomCenter,
        BottomRight,
        TopLeft,
        TopCenter,
        TopRight,
    }

    private static ScreenAnchor s_screenAnchor = null;
    private static Vector3 m_bottomLeft;
    private static Vector3 m_bottomCenter;
    private static Vector3 m_bottomRight;
    private static Vector3 m_topLeft;
    private static Vector3 m_topCenter;
    private static Vector3 m_topRight;

    public GameObject m_bottomLeftObj;     //底部左对齐锚点
    public GameObject m_bottomCenterObj;   //底部中对齐锚点
    public GameObject m_bottomRightObj;    //底部右对齐锚点
    public GameObject m_topLeftObj;        //顶部左对齐锚点
    public GameObject m_topCenterObj;      //顶部中对齐锚点
    public GameObject m_topRightObj;       //顶部右对齐锚点
    static bool m_isSet = false;

    public static Vector3 bottomLeft
    {
        get { return m_bottomLeft; }
    }

    public static Vector3 bottomCenter
    {
        get { return m_bottomCenter; }
    }

    public static Vector3 bottomRight
    {
        get { return m_bottomRight; }
    }

    public static Vector3 topLeft
    {
        get { return m_topLeft; }
    }

    public static Vector3 topCenter
    {
        get { return m_topCenter; }
    }

    public static Vector3 topRight
    {
        get { return m_topRight; }
    }

    public static void InitAnchorPos(GameObject gamePanel)
    {
        if (m_isSet)
        {
            return; 
        }
        // The flag is set before the lookup, so the method works only once even if no ScreenAnchor
        // child was found, and the cached positions are never refreshed afterwards.
        m_isSet = true;


        Transform tanchor = gamePanel.transform.Find("ScreenAnchor");

        if (null != tanchor)
        {
            s_screenAnchor = tanchor.GetComponent<ScreenAnchor>();
            m_bottomLeft = s_screenAnchor.m_bottomLeftObj.transform.localPosition;
            m_bottomCenter = s_screenAnchor.m_bottomCenterObj.transform.localPosition;
            m_bottomRight = s_screenAnchor.m_bottomRightObj.transform.localPosition;
            m_topLeft = s_screenAnchor.m_topLeftObj.transform.localPosition;
            m_topCenter = s_screenAnchor.m_topCenterObj.transform.localPosition;
            m_topRight = s_screenAnchor.m_topRightObj.transform.localPosition;
        }
    }

    /// <summary>
    /// 输入fairyUIAdapte中ScreenAnchorType类所对应的值
    /// </summary>
    public static Vector3 GetAnchorPos(int type, Vector3 relativepos, GameObject nguiTaget)
    {
        // Casts the number straight to the enum: 0 is BottomLeft through 5 is TopRight, so 4 gives
        // TopCenter.
        return GetAnchorPos((ScreenAnchorType)type, relativepos, nguiTaget);
    }

    /// <summary>
    /// Marked NoToLua, so only the int overload above is exported to Lua.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static Vector3 GetAnchorPos(ScreenAnchorType type, Vector3 relativepos, GameObject nguiTaget)
    {
        Vector3 pos = relativepos;
        // Bottom-left is the fallback for any number outside the enum; s_screenAnchor must have
        // been set by InitAnchorPos.
        Transform anchor = s_screenAnchor.m_bottomLeftObj.transform;
        switch (type)
        {
            case ScreenAnchorType.BottomLeft:
                anchor = s_screenAnchor.m_bottomLeftObj.transform;
                break;

            case ScreenAnchorType.BottomCenter:
                anchor = s_screenAnchor.m_bottomCenterObj.transform;
                break;

            case ScreenAnchorType.BottomRight:
                anchor = s_screenAnchor.m_bottomRightObj.transform;
                break;

            case ScreenAnchorType.TopLeft:
                anchor = s_screenAnchor.m_topLeftObj.transform;
                break;

            case ScreenAnchorType.TopCenter:
                anchor = s_screenAnchor.m_topCenterObj.transform;
                break;

            case ScreenAnchorType.TopRight:
                anchor = s_screenAnchor.m_topRightObj.transform;
                break;
        }

        // relativepos is read in the anchor's local space, turned into a world point, then
        // expressed in nguiTaget's local space, so the result suits localPosition of a child of
        // nguiTaget.
        pos = anchor.TransformPoint(pos);
        pos = nguiTaget.transform.InverseTransformPoint(pos);

        return pos;
    }

}                       //屏幕锚点
