/*
 * Sets up the main camera, works out how much of the fish plane it shows, keeps the camera root
 * following the player, and answers visibility questions against that view. Init must run first:
 * InitMainCam caches the camera that CalculateBoarder and every visibility test read. Init also
 * hides the fish and food containers, and InitStart shows them again. Each test projects the
 * camera and entity positions with BFCommon.WorldPosToPlanePos and compares them with a rectangle
 * centred on the camera, m_viewRangeHalfX by m_viewRangeHalfY. Destroy puts the root back at the
 * origin and removes the position handler that Init registered.
 */
using UnityEngine;

// 客户端摄像机管理类，操控摄像机的各种输入输出
public class BFCamCtrler
{
    /// <summary>
    /// When false, IsInScreen, and so IsInClientLogicView, reports every entity as visible; the
    /// other tests ignore this flag.
    /// </summary>
    public bool warFogToggle = true;    // 战争迷雾开关

    private Camera m_cam;                // 主摄像机
    private Transform m_camTrans;        // 主摄像机Transform
    private Transform m_camRoot;         // 主摄像机父节点

    private GameObject m_lightCamObj;    // 光源相机

    // 摄像机能看到的范围
    private float m_viewRangeHalfX;
    private float m_viewRangeHalfY;
    /// <summary>
    /// Half the map extent minus half the view extent, plus a 2-unit margin, per axis; set in
    /// CalculateBoarder.
    /// </summary>
    private float m_boarderX; // 水平偏移
    private float m_boarderY; // 垂直偏移

    //---------------------------------------------
    // public member
    //---------------------------------------------
    public void Init()
    {
        // InitMainCam has to come first because CalculateBoarder reads m_cam's field of view and
        // aspect.
        InitMainCam();
        InitLightCam();
        CalculateBoarder();
        // 默认鱼和食物的父节点应该是隐藏的，等动画播放完成激活
        ActiveEntityObjs(false);

        // 事件注册播放器当前位置，用来更新cam的root节点
        EventDispatcher.instance.Regist("BF_PLAYER_POS_UPDATE", UpdatePos);
    }

    private void InitMainCam()
    {
        m_cam = GlobalObjs.s_mainCam;
        m_camTrans = m_cam.transform;
        BFCommon.cam = m_cam;
        m_camRoot = GlobalObjs.s_camRoot.transform;
    }

    private void InitLightCam()
    {
    }

    /// <summary>
    /// Visible half height is the depth gap times tan(fov/2), and half width is that times aspect.
    /// Example: fov 60, gap 20, aspect 16/9 gives halfY ≈ 11.55 and halfX ≈ 20.53; a 100×60 map
    /// then gives boarderX ≈ 31.47 and boarderY ≈ 20.45. It is public and can be rerun after the
    /// camera's fov or aspect changes; it also publishes the full view size to BFCommon.viewRange.
    /// </summary>
    public void CalculateBoarder()
    {
        // 计算长宽
        var rate = Mathf.Tan(m_cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        // Abs makes the result independent of which depth is larger.
        m_viewRangeHalfY = Mathf.Abs(BFCommon.fishPosDepth - BFCommon.cameraPosDepth) * rate;
        m_viewRangeHalfX = m_viewRangeHalfY * m_cam.aspect;

        GameLogger.LogYellow(string.Format("BFCamCtrler screenHalfWorldWidth={0},screenHalfWorldHeight={1}", m_viewRangeHalfX, m_viewRangeHalfY));

        // 重新计算边界
        var mapArea = BFCommon.mapZone;
        const float offsetHalfY = 2f;
        m_boarderX = 0.5f * mapArea.x - m_viewRangeHalfX + offsetHalfY;
        m_boarderY = 0.5f * mapArea.y - m_viewRangeHalfY + offsetHalfY;
        BFCommon.viewRange = new Vector2(m_viewRangeHalfX * 2, m_viewRangeHalfY * 2);
    }

    private void ActiveEntityObjs(bool active)
    {
        GlobalObjs.s_fishContainer.SetActive(active);
        GlobalObjs.s_foodContainer.SetActive(active);
    }

    // 正式开始游戏
    public void InitStart()
    {
        // 界面出完了才开始激活fish和food，不然后面出现的list会抛异常
        ActiveEntityObjs(true);
    }

    // 摄像机停止移动
    public void Destroy()
    {
        // 重制原位
        m_camRoot.position = Vector3.zero;

        // 移除事件
        EventDispatcher.instance.UnRegist("BF_PLAYER_POS_UPDATE", UpdatePos);
    }

    /// <summary>
    /// Handler for BF_PLAYER_POS_UPDATE; param[0] must be a Vector3. A gap over 20 units (squared
    /// 400) snaps the root to the position; a smaller gap closes 6·deltaTime of the distance per
    /// call, about a tenth per frame at 60 fps.
    /// </summary>
    private object UpdatePos(params object[] param)
    {
        if (param != null)
        {
            Vector3 pos = (Vector3)param[0];
            // The x component is overwritten with the camera depth, so only the other two axes
            // follow the player.
            pos.x = BFCommon.cameraPosDepth;
            Vector3 offset = pos - m_camRoot.position;
            if (offset.sqrMagnitude > 400f)
            {
                m_camRoot.position = pos;
            }
            else
            {
                // 慢慢移动过来，防止突然瞬移
                m_camRoot.position += offset * Time.deltaTime * 6f;
            }
        }
        return null;
    }

    // 根据在屏幕上的显示去计算   entityPos为世界坐标
    public bool IsInScreen(Vector3 entityPos, float entitRadius)
    {
        // The entity counts as a square of half size entitRadius and is rejected only when it lies
        // wholly beyond one side of the view. Example: camera x 0, halfX 20, radius 2: an entity
        // at x 21.9 is in view (left edge 19.9), one at 22.1 is not.
        if (!warFogToggle)
            return true;

        var camPos = BFCommon.WorldPosToPlanePos(m_camTrans.position);
        var entityPos2D = BFCommon.WorldPosToPlanePos(entityPos);

        float dis = entityPos2D.x + entitRadius;
        if (dis < camPos.x - m_viewRangeHalfX)
            return false;
        dis = entityPos2D.x - entitRadius;
        if (dis > camPos.x + m_viewRangeHalfX)
            return false;
        dis = entityPos2D.y + entitRadius;
        if (dis < camPos.y - m_viewRangeHalfY)
            return false;
        dis = entityPos2D.y - entitRadius;
        if (dis > camPos.y + m_viewRangeHalfY)
            return false;

        return true;
    }

    // 使用指定边界判断
    public bool IsBorderInScreen(Vector3 entityPos, Vector2 entitySize)
    {
        // Same rectangle test as IsInScreen, but with separate half width and half height and no
        // warFogToggle check; an edge exactly on the view edge still counts as inside.
        var camPos = BFCommon.WorldPosToPlanePos(m_camTrans.position);
        var entityPos2D = BFCommon.WorldPosToPlanePos(entityPos);

        float left = camPos.x - m_viewRangeHalfX;
        float right = camPos.x + m_viewRangeHalfX;

        float dir = entitySize.x / 2;
        float edge = entityPos2D.x - dir;
        if (edge > right)
            return false;

        edge = entityPos2D.x + dir;
        if (edge < left)
            return false;

        // Here "top" holds the smaller y and "bottom" the larger.
        float top = camPos.y - m_viewRangeHalfY;
        float bottom = camPos.y + m_viewRangeHalfY;

        dir = entitySize.y / 2;
        edge = entityPos2D.y - dir;
        if (edge > bottom)
            return false;

        edge = entityPos2D.y + dir;
        if (edge < top)
            return false;

        return true;
    }

    // 目标区域内边界是否在镜头内部, areaPos是中心点
    public bool IsTargetBorderInScreen(Vector3 areaPos, Vector2 areaSize, BFBorderPivot pivot)
    {
        var camPos = BFCommon.WorldPosToPlanePos(m_camTrans.position);
        var areaPos2D = BFCommon.WorldPosToPlanePos(areaPos);
        // Tests only the one edge that pivot picks, and that edge must lie strictly inside the
        // view span on its axis.
        if (pivot == BFBorderPivot.Left || pivot == BFBorderPivot.Right)
        {
            float left = camPos.x - m_viewRangeHalfX;
            float right = camPos.x + m_viewRangeHalfX;

            float dir = areaSize.x / 2;
            var key = pivot == BFBorderPivot.Left ? (areaPos2D.x - dir) : (areaPos2D.x + dir);
            return key > left && key < right;
        }
        else
        {
            float top = camPos.y - m_viewRangeHalfY;
            float bottom = camPos.y + m_viewRangeHalfY;

            float dir = areaSize.y / 2;
            // In this branch any pivot other than Top, including Bottom, uses the lower edge y −
            // half height.
            var key = pivot == BFBorderPivot.Top ? (areaPos2D.y + dir) : (areaPos2D.y - dir);
            return key > top && key < bottom;
        }
    }

    // 判断玩家是否超出边界
    public bool IsPlayerOutOfBorder(Vector3 areaPos, Vector2 areaSize, BFBorderPivot pivot)
    {
        // The camera centre stands for the player: the result is true once it has passed the
        // chosen edge of the area. A pivot outside the four cases returns false.
        var camPos = BFCommon.WorldPosToPlanePos(m_camTrans.position);
        var areaPos2D = BFCommon.WorldPosToPlanePos(areaPos);
        float xDir = areaSize.x / 2;
        float yDir = areaSize.y / 2;
        switch (pivot)
        {
            case BFBorderPivot.Left:
                {
                    var key = areaPos2D.x - xDir;
                    return camPos.x < key;
                }
            case BFBorderPivot.Right:
                {
                    var key = areaPos2D.x + xDir;
                    return camPos.x > key;
                }
            case BFBorderPivot.Top:
                {
                    var key = areaPos2D.y + yDir;
                    return camPos.y > key;
                }
            case BFBorderPivot.Bottom:
                {
                    var key = areaPos2D.y - yDir;
                    return camPos.y < key;
                }
        }
        return false;
    }

    // 指定实体的边界，多少偏差值内是否存在镜头附近
    public bool IsBorderNearPlayer(Vector3 entityPos, Vector2 entitySize, float offset)
    {
        // True if any of the four edges is within offset of the camera centre, measured on that
        // edge's own axis only; the other coordinate is not checked. Example: width 10 at x 50,
        // camera x 44, offset 2: the left edge 45 is 1 away, so true.
        var camPos = BFCommon.WorldPosToPlanePos(m_camTrans.position);
        var entityPos2D = BFCommon.WorldPosToPlanePos(entityPos);

        float dir = entitySize.x / 2;
        float edge = entityPos2D.x - dir;
        if (Mathf.Abs(edge - camPos.x) < offset)
            return true;
        edge = entityPos2D.x + dir;
        if (Mathf.Abs(edge - camPos.x) < offset)
            return true;

        dir = entitySize.y / 2;
        edge = entityPos2D.y - dir;
        if (Mathf.Abs(edge - camPos.y) < offset)
            return true;
        edge = entityPos2D.y + dir;
        if (Mathf.Abs(edge - camPos.y) < offset)
            return true;

        return false;
    }

    // 客户端逻辑处理可视对象
    public bool IsInClientLogicView(Vector3 entityPos)
    {
        // The radius is the configured margin, so objects just outside the screen still count, and
        // warFogToggle applies.
        return IsInScreen(entityPos, BFParamCfg.CameraViewAddedValue);
    }

    // entityPos是平面坐标
    public bool IsInClientLogicView(Vector2 entityPos)
    {
        // Converts back to world coordinates because IsInScreen projects onto the plane itself.
        return IsInScreen(BFCommon.PlanePosToWorldPos(entityPos), BFParamCfg.CameraViewAddedValue);
    }

    // 世界坐标值长度转换到屏幕长度处理
    public float WorldLenToScreenLen(float worldLen)
    {
        // 1280是iPhone等比例的微调宽度
        return worldLen / m_viewRangeHalfX * 1280f;
    }

};
