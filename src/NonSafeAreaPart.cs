/*
 * Draws the out-of-bounds effect along one side of the play area, chosen by its pivot. SetMapArea
 * fixes the full map rectangle, and SetSafeArea moves the effect from its map-edge start position
 * to the matching safe-area edge. Each Update shows the effect when the camera sees that edge or
 * the player is past it, and hides it otherwise. Showing and hiding are animated by scaling the
 * effect's first child, and the effect object is only created on the first show.
 */
using UnityEngine;

public class NonSafeAreaPart
{
    /// <summary>
    /// Length of both the collapse and the regrow tween.
    /// </summary>
    private const float SCALE_DURATION = 1;
    private BFBorderPivot m_pivot;
    private GameObject m_effectObj;
    private GameObject m_effectChild;
    private Vector3 m_startPos;
    private Vector3 m_childScale;

    private bool m_isShowing;
    private bool m_isDisappearing;

    private Vector3 m_mapAreaPos;
    private Vector2 m_mapAreaSize;
    private Vector3 m_safeAreaPos;
    private Vector2 m_safeAreaSize;

    private BFCamCtrler m_camCtrler;

    public NonSafeAreaPart(BFBorderPivot pivot)
    {
        m_pivot = pivot;
        m_camCtrler = BFLogicMgr.instance.camCtrler;
    }

    public void Update()
    {
        if (ShouldShow())
        {
            Appear();
        }
        else
        {
            Disappear();
        }
    }

    public void Destroy()
    {
        if (m_effectObj != null)
        {
            GameObject.Destroy(m_effectObj);
        }
    }

    public void SetMapArea(Vector3 areaPos, Vector2 areaSize)
    {
        m_mapAreaPos = areaPos;
        m_mapAreaSize = areaSize;
        SetSafeArea(areaPos, areaSize);
    }

    public void SetSafeArea(Vector3 areaPos, Vector2 areaSize)
    {
        m_safeAreaPos = areaPos;
        // Shrinks by 3 on each axis and clamps at zero: (2,10) becomes (-1,7) and then (0,7).
        m_safeAreaSize = areaSize - Vector2.one * 3f;

        if (m_safeAreaSize.x < 0) { m_safeAreaSize.x = 0; }
        if (m_safeAreaSize.y < 0) { m_safeAreaSize.y = 0; }
        UpdatePos();
    }

    private bool ShouldShow()
    {
        return m_camCtrler.IsTargetBorderInScreen(m_safeAreaPos, m_safeAreaSize, m_pivot)
                || m_camCtrler.IsPlayerOutOfBorder(m_safeAreaPos, m_safeAreaSize, m_pivot);
    }

    private void Appear()
    {
        // Created lazily on the first show. UpdatePos right after moves it from the map edge to
        // the current safe edge.
        if (m_effectObj == null)
        {
            CreateEffect();
            UpdatePos();
        }
        else if(!m_isShowing)
        {
            // Re-showing a hidden effect restores full scale and removes the leftover TweenScale
            // so the old collapse cannot resume.
            m_effectObj.SetActive(true);
            m_effectChild.transform.localScale = m_childScale;
            GameObject.Destroy(m_effectChild.GetComponent<TweenScale>());
        }
        else if (m_isDisappearing)
        {
            TweenScale ts = TweenScale.Begin(m_effectChild, SCALE_DURATION, m_childScale);
            // Reverses a collapse in progress and clears onFinished so the pending
            // OnDisappearAniEnd does not hide it.
            ts.onFinished = null;
        }
        m_isShowing = true;
        m_isDisappearing = false;
    }

    private void Disappear()
    {
        // Only one collapse runs at a time; a hidden or already-collapsing effect is left alone.
        if (m_isShowing && !m_isDisappearing)
        {
            m_isDisappearing = true;
            // Keeps the child's x scale and collapses y and z to zero.
            TweenScale ts = TweenScale.Begin(m_effectChild, SCALE_DURATION, new Vector3(m_childScale.x, 0, 0));
            ts.SetOnFinished(OnDisappearAniEnd);
        }
    }

    private void OnDisappearAniEnd()
    {
        m_isShowing = false;
        m_isDisappearing = false;
        if (m_effectObj != null)
        {
            m_effectObj.SetActive(false);
        }
    }

    private void CreateEffect()
    {
        m_effectObj = CreateEffectObj(m_pivot);
        // This map-edge placement is the base that UpdatePos offsets from.
        m_startPos = m_effectObj.transform.position;
        m_effectChild = m_effectObj.transform.GetChild(0).gameObject;
        m_childScale = m_effectChild.transform.localScale;
    }

    private GameObject CreateEffectObj(BFBorderPivot pivot)
    {
        GameObject obj = ResourceManager.instance.Instantiate<GameObject>(35233);
        if (obj != null)
        {
            obj.name = obj.name + "_" + pivot;
            float posz;
            float posy;
            float rotx;
            // Depends on the map size, so SetMapArea must come before the first show. A map 170
            // wide gives xOffset 10, so Left sits at z 3 and Right at z -3.
            float xOffset = (m_mapAreaSize.x - 150) / 2;
            float yOffset = (m_mapAreaSize.y - 150) / 2;
            switch (pivot)
            {
                case BFBorderPivot.Left:
                    posz = 13 - xOffset;
                    posy = 0;
                    rotx = 0;
                    break;
                case BFBorderPivot.Right:
                    posz = -(13 - xOffset);
                    posy = 0;
                    rotx = 180;
                    break;
                case BFBorderPivot.Top:
                    posz = 0;
                    posy = -(13 - yOffset);
                    rotx = 90;
                    break;
                case BFBorderPivot.Bottom:
                    posz = 0;
                    posy = 13 - yOffset;
                    rotx = 270;
                    break;
                default:
                    posz = posy = rotx = 0;
                    break;
            }
            obj.transform.localEulerAngles = new Vector3(rotx, 0, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = new Vector3(0, posy, posz);
        }
        return obj;
    }

    private void UpdatePos()
    {
        if (m_effectObj == null) { return; }
        Vector3 offset = Vector3.zero;
        switch (m_pivot)
        {
            case BFBorderPivot.Left:
                // Left and Right use the z position with the x size; Top and Bottom use the y
                // position with the y size.
                float safeAreaLeft = m_safeAreaPos.z - m_safeAreaSize.x / 2;
                float mapAreaLeft = m_mapAreaPos.z - m_mapAreaSize.x / 2;
                // For example, a map at z 0 with width 100 has its left edge at -50, and a safe
                // area at z 10 with width 40 has its left edge at -10, so the effect moves +40 on
                // z.
                offset.z += safeAreaLeft - mapAreaLeft;
                break;
            case BFBorderPivot.Right:
                float safeAreaRight = m_safeAreaPos.z + m_safeAreaSize.x / 2;
                float mapAreaRight = m_mapAreaPos.z + m_mapAreaSize.x / 2;
                offset.z += safeAreaRight - mapAreaRight;
                break;
            case BFBorderPivot.Top:
                float safeAreaTop = m_safeAreaPos.y + m_safeAreaSize.y / 2;
                float mapAreaTop = m_mapAreaPos.y + m_mapAreaSize.y / 2;
                offset.y += safeAreaTop - mapAreaTop;
                break;
            case BFBorderPivot.Bottom:
                float safeAreaBottom = m_safeAreaPos.y - m_safeAreaSize.y / 2;
                float mapAreaBottom = m_mapAreaPos.y - m_mapAreaSize.y / 2;
                offset.y += safeAreaBottom - mapAreaBottom;
                break;
        }
        m_effectObj.transform.position = m_startPos + offset;
    }
}
