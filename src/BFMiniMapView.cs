/*
 * Mirrors game entities and safe areas onto a minimap widget. Init locates the dot templates and
 * derives scale factors from the map background. UpdateItem then dispatches Born, Dead and Refresh
 * messages, each an object array keyed by an integer tag in slot 0. Created dots are clones of the
 * templates parented to the minimap and tracked in m_itemDic; safe areas also keep their child
 * widgets in m_safeAreaDic, and an entry there is what marks a tag as a safe area on refresh.
 * Positions and sizes pass through one world-to-plane conversion and the same factors, and the
 * line toward the target area is drawn from the self dot remembered in m_selfTag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bifish minimap view - display entities in minimap
/// </summary>
public class BFMiniMapView
{
    class SafeAreaItem
    {
        public UIWidget current;
        public UIWidget target;
        public UIWidget line;
    }

    class EntityItem
    {
        public BFMiniMapObjectType type;
        public Transform trans;
        public EntityItem(BFMiniMapObjectType type, Transform trans)
        {
            this.type = type;
            this.trans = trans;
        }
    }

    private GameObject m_parentPanel;
    private GameObject m_selfDot;
    private GameObject m_opponentDot;
    private GameObject m_neutralUnitDot;
    private GameObject m_vortexDot;
    private GameObject m_safeAreaPrefab;

    /// <summary>
    /// Minimap units per plane unit on each axis; both positions and widget sizes are multiplied by
    /// them.
    /// </summary>
    private float m_xFacotr;
    private float m_yfactor;

    /// <summary>
    /// Tag of the Self dot, or 0 when there is none; GetSelfItem treats only positive tags as set.
    /// </summary>
    private int m_selfTag;

    /// <summary>
    /// Every created item by tag, including safe areas; a Born message for a tag already present is
    /// ignored.
    /// </summary>
    private Dictionary<int, EntityItem> m_itemDic;
    private Dictionary<int, SafeAreaItem> m_safeAreaDic;

    /// <summary>
    /// init mimimap
    /// </summary>
    /// <param name="parent"></param>
    public void Init(GameObject parent)
    {
        m_parentPanel = parent;
        m_selfDot = NGUIUtil.FindGameObject(parent, "self");
        m_opponentDot = NGUIUtil.FindGameObject(parent, "opponent");
        m_neutralUnitDot = NGUIUtil.FindGameObject(parent, "neutral_unit");
        m_vortexDot = NGUIUtil.FindGameObject(parent, "vortex");
        m_safeAreaPrefab = NGUIUtil.FindGameObject(parent, "safeArea");

        UISprite minimap = NGUIUtil.FindUIObject<UISprite>(parent, "mapBg");

        // calculate the factor
        Vector2 mapZone = BFCommon.mapZone;
        // Usable map width is the sprite width minus its border, scaled by 0.76 and divided by the
        // zone width; for example, width 200, border 20 and zone 100 give (200 - 20) * 0.76 / 100
        // = 1.368.
        m_xFacotr = (minimap.width - minimap.border.x) * 0.76f / mapZone.x;
        m_yfactor = (minimap.height - minimap.border.y) * 0.76f / mapZone.y;

        m_itemDic = new Dictionary<int, EntityItem>();
        m_safeAreaDic = new Dictionary<int, SafeAreaItem>();
    }

    public void Destroy()
    {

    }

    public void UpdateItem(BFMiniMapItem item)
    {
        if (item == null)
        {
            return;
        }

        switch (item.type)
        {
            case BFMiniMapEventType.Born: CreateItem(item.param); break;
            case BFMiniMapEventType.Dead: DestroyItem(item.param); break;
            case BFMiniMapEventType.Refresh: RefreshItem(item.param); break;
        }
    }

    private void CreateItem(System.Object msg)
    {
        object[] param = msg as object[];

        // Born layout starts with tag and type. Safe areas continue with current position, current
        // size, target position, target size and moving flag; other types continue with visible
        // flag, position, forward and radius.
        int tag = (int)param[0];
        if (m_itemDic.ContainsKey(tag))
        {
            return;
        }

        BFMiniMapObjectType type = (BFMiniMapObjectType)param[1];
        Transform trans = null;
        if (type == BFMiniMapObjectType.SafeArea)
        {
            trans = CreateSafeAreaItem(tag, (Vector3)param[2], (Vector2)param[3], (Vector3)param[4], (Vector2)param[5], (bool)param[6]);
        }
        else
        {
            trans = CreateEntityItem(tag, type, (bool)param[2], (Vector3)param[3], (Vector3)param[4], (float)param[5]);
        }

        m_itemDic.Add(tag, new EntityItem(type, trans));
    }

    private void DestroyItem(System.Object msg)
    {
        object[] param = msg as object[];

        int tag = (int)param[0];
        // Unknown tags are ignored. A known tag is dropped from both dictionaries, and the self
        // tag is reset so no line is drawn from a removed dot.
        if (m_itemDic.ContainsKey(tag))
        {
            EntityItem item = m_itemDic[tag];
            Transform trans = item.trans;
            if (trans != null)
            {
                GameObject.Destroy(trans.gameObject);
            }

            m_itemDic.Remove(tag);
            m_safeAreaDic.Remove(tag);

            if (m_selfTag == tag)
            {
                m_selfTag = 0;
            }
        }
    }

    private void RefreshItem(System.Object msg)
    {
        object[] param = msg as object[];

        int tag = (int)param[0];
        if (m_itemDic.ContainsKey(tag))
        {
            EntityItem item = m_itemDic[tag];
            if (item.trans != null)
            {
                // Refresh layout has no type slot. Safe areas read position, size, target
                // position, target size and moving flag from slots 1 to 5; entities read visible
                // flag, position and forward from slots 1 to 3.
                if (IsSafeAreaItem(tag))
                {
                    UpdateSafeAreaItem(tag, (Vector3)param[1], (Vector2)param[2], (Vector3)param[3], (Vector2)param[4], (bool)param[5]);
                }
                else
                {
                    UpdateEntityItem(item, (bool)param[1], (Vector3)param[2], (Vector3)param[3]);
                }
            }
        }
    }

    private Transform CreateEntityItem(int tag, BFMiniMapObjectType type, bool isVisible, Vector3 pos, Vector3 forward, float radius)
    {
        Transform trans = InstantiatePrefab(type);
        // A hidden entity keeps the template's active state and a zero local position until a
        // visible Refresh places it.
        if (isVisible)
        {
            SetTransPos(trans, pos);
            SetTransRot(type, trans, forward);
            trans.gameObject.SetActive(true);
        }

        // judge if is self
        if (type == BFMiniMapObjectType.Self)
        {
            m_selfTag = tag;
        }
        else if (type == BFMiniMapObjectType.Vortex || type == BFMiniMapObjectType.VortexPreview)
        {
            // Radius is used only for vortices, where it becomes a widget twice that size on each
            // axis.
            SetWidgetRadius(trans.GetComponent<UIWidget>(), radius);

            if (type == BFMiniMapObjectType.VortexPreview)
            {
                // The preview variant fades instead of spinning: the alpha tween is turned on and
                // the rotation tween off.
                TweenAlpha tweenAlpha = trans.GetComponent<TweenAlpha>();
                if (tweenAlpha != null)
                {
                    tweenAlpha.enabled = true;
                }

                TweenRotation tweenRotation = trans.GetComponent<TweenRotation>();
                if (tweenRotation != null)
                {
                    tweenRotation.enabled = false;
                }
            }
        }

        return trans;
    }

    private void UpdateEntityItem(EntityItem item, bool isVisible, Vector3 pos, Vector3 forward)
    {
        if (isVisible)
        {
            SetTransPos(item.trans, pos);
            SetTransRot(item.type, item.trans, forward);
            item.trans.gameObject.SetActive(true);
        }
        else
        {
            item.trans.gameObject.SetActive(false);
        }
    }

    private Transform CreateSafeAreaItem(int tag, Vector3 curPos, Vector2 curSize, Vector3 targetPos, Vector2 targetSize, bool isMoving)
    {
        Transform trans = InstantiatePrefab(BFMiniMapObjectType.SafeArea);
        GameObject go = trans.gameObject;
        go.SetActive(true);

        SafeAreaItem safeAreaItem;
        // Child widgets are looked up once per tag and reused if the tag already has an entry.
        if (!m_safeAreaDic.TryGetValue(tag, out safeAreaItem))
        {
            safeAreaItem = new SafeAreaItem();
            safeAreaItem.current = NGUIUtil.FindUIObject<UIWidget>(go, "current");
            safeAreaItem.target = NGUIUtil.FindUIObject<UIWidget>(go, "target");
            safeAreaItem.line = NGUIUtil.FindUIObject<UIWidget>(go, "line");
            m_safeAreaDic.Add(tag, safeAreaItem);
        }

        UpdateSafeAreaItem(safeAreaItem, curPos, curSize, targetPos, targetSize, isMoving);
        return trans;
    }

    private void UpdateSafeAreaItem(int tag, Vector3 curPos, Vector2 curSize, Vector3 targetPos, Vector2 targetSize, bool isMoving)
    {
        SafeAreaItem safeAreaItem;
        if (m_safeAreaDic.TryGetValue(tag, out safeAreaItem))
        {
            UpdateSafeAreaItem(safeAreaItem, curPos, curSize, targetPos, targetSize, isMoving);
        }
    }

    private void UpdateSafeAreaItem(SafeAreaItem item, Vector3 curPos, Vector2 curSize, Vector3 targetPos, Vector2 targetSize, bool isMoving)
    {
        // update current
        UpdateSafeAreaPos(item.current, curPos, curSize);

        // compute target
        if (isMoving)
        {
            // The target outline is shown only while the area is moving; otherwise it is hidden
            // but keeps its last position, which the line check below still reads.
            item.target.gameObject.SetActive(true);
            UpdateSafeAreaPos(item.target, targetPos, targetSize);
        }
        else
        {
            item.target.gameObject.SetActive(false);
        }

        // update line
        UpdateSafeAreaLine(item.line, item.target);
    }

    private void UpdateSafeAreaPos(UIWidget safeArea, Vector3 pos, Vector3 size)
    {
        SetTransPos(safeArea.transform, pos);
        SetWidgetSize(safeArea, size);
    }

    private void UpdateSafeAreaLine(UIWidget line, UIWidget target)
    {
        bool isActive = false;
        Transform selfItem = GetSelfItem();
        // The line appears only when the self dot exists, is active, and lies outside the target
        // rectangle.
        if (selfItem != null && selfItem.gameObject.activeInHierarchy)
        {
            Vector3 targetPos = target.transform.localPosition;
            Vector2 targetSize = new Vector2(target.width, target.height);

            bool isInSafeArea = IsInSafeArea(selfItem, targetPos, targetSize);
            if (!isInSafeArea)
            {
                Vector3 selfPos = selfItem.localPosition;
                Vector3 dir = targetPos - selfPos;

                // The line widget is centred between the two dots, turned from +x toward the
                // target and stretched to their distance; for example, self (0,0) and target
                // (30,40) give centre (15,20) and width 50.
                line.transform.localPosition = (selfPos + targetPos) / 2;
                line.transform.localRotation = Quaternion.FromToRotation(Vector3.right, dir);
                line.width = (int)Vector3.Distance(selfPos, targetPos);
                isActive = true;
            }
        }

        line.gameObject.SetActive(isActive);
    }

    private bool IsSafeAreaItem(int tag)
    {
        return m_safeAreaDic.ContainsKey(tag);
    }

    private bool IsInSafeArea(Transform item, Vector3 areaPos, Vector2 areaSize)
    {
        Vector3 itemPos = item.localPosition;

        float halfWidth = areaSize.x / 2;
        // Axis-aligned test with inclusive edges: for centre (0,0) and size (10,4), (5,2) is
        // inside and (5.1,0) is not.
        if (itemPos.x < areaPos.x - halfWidth || itemPos.x > areaPos.x + halfWidth)
        {
            return false;
        }

        float halfHeight = areaSize.y / 2;
        if (itemPos.y < areaPos.y - halfHeight || itemPos.y > areaPos.y + halfHeight)
        {
            return false;
        }

        return true;
    }

    private Transform GetSelfItem()
    {
        EntityItem item;
        if (m_selfTag > 0 && m_itemDic.TryGetValue(m_selfTag, out item) && item != null)
        {
            return item.trans;
        }

        return null;
    }

    private GameObject GetItemPrefab(BFMiniMapObjectType type)
    {
        switch (type)
        {
            case BFMiniMapObjectType.Self:              return m_selfDot;
            case BFMiniMapObjectType.Opponent:          return m_opponentDot;
            case BFMiniMapObjectType.NeutralUnit:       return m_neutralUnitDot;
            case BFMiniMapObjectType.Vortex:            return m_vortexDot;
            case BFMiniMapObjectType.VortexPreview:     return m_vortexDot;
            case BFMiniMapObjectType.SafeArea:          return m_safeAreaPrefab;
            // Unlisted types fall back to the opponent dot.
            default:                                    return m_opponentDot;
        }
    }

    private Transform InstantiatePrefab(BFMiniMapObjectType type)
    {
        GameObject prefab = GetItemPrefab(type);
        // The clone is made under the template's parent, then moved under the minimap root with
        // its position reset and its scale set to one.
        GameObject obj = GameObject.Instantiate(prefab, prefab.transform.parent) as GameObject;

        Transform trans = obj.transform;
        trans.parent = m_parentPanel.transform;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        return trans;
    }

    private void SetTransPos(Transform trans, Vector3 pos)
    {
        Vector2 miniPos = BFCommon.WorldPosToPlanePos(pos);
        // World position is first flattened to the map plane, then scaled per axis; z is always 0.
        trans.transform.localPosition = new Vector3(miniPos.x * m_xFacotr, miniPos.y * m_yfactor, 0);
    }

    private void SetTransRot(BFMiniMapObjectType type, Transform trans, Vector3 vec)
    {
        // Only the Self dot is rotated; other dots keep their orientation.
        if (type != BFMiniMapObjectType.Self)
        {
            return;
        }

        Vector2 miniRot = BFCommon.WorldRotToPlaneRot(vec);
        
        // Vector2.Angle is unsigned, so the sign comes from the up component; for example, a
        // heading of (0,-1) gives 90, which then becomes -90.
        float angle = Vector2.Angle(miniRot, new Vector2(1, 0));
        if (Vector2.Dot(miniRot, Vector2.up) < 0)
        {
            angle = -angle;
        }

        trans.transform.localEulerAngles = new Vector3(0, 0, angle);
    }

    private void SetWidgetRadius(UIWidget widget, float radius)
    {
        SetWidgetSize(widget, new Vector2(radius * 2, radius * 2));
    }

    private void SetWidgetSize(UIWidget widget, Vector2 size)
    {
        if (widget != null)
        {
            // Sizes round up, so any positive size is at least 1; for example, radius 3 with
            // factor 1.368 gives 6 * 1.368 = 8.208, hence 9.
            int width = Mathf.CeilToInt(size.x * m_xFacotr);
            int height = Mathf.CeilToInt(size.y * m_yfactor);
            widget.width = width;
            widget.height = height;
        }
    }
}
