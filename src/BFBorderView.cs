/*
 * Draws an NGUI sprite border over a world-space area given by pos and size. Awake instantiates a
 * prefab under this object and takes its sprite and animation from the PrefabSlot. Each Update
 * then asks the camera controller whether the border should show. It projects pos from the game
 * camera onto the NGUI camera, and resizes or recolours the sprite only when size or color
 * changed. If no sprite was found, Update does nothing.
 */
using UnityEngine;

public class BFBorderView : MonoBehaviour
{
    public Vector3 pos;
    public Vector2 size;
    public Vector2 padding;
    private Animation m_animation;
    public Color color = Color.white;
    public bool visibleNearPlayer;
    private UISprite m_sprite;
    /// <summary>
    /// (-1, -1) matches no real size, so the first visible Update always sets the sprite size.
    /// </summary>
    private Vector2 m_lastSize = new Vector2(-1, -1);
    /// <summary>
    /// m_lastColor records the color last applied to the sprite, so a color is applied only when it changes.
    /// </summary>
    private Color m_lastColor = Color.white;
    private bool m_isVisible = true;


    void Awake()
    {
        GameObject go = ResourceManager.instance.Instantiate<GameObject>(35099);
        if (go != null)
        {
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            PrefabSlot ps = go.GetComponent<PrefabSlot>();
            if (ps != null) {
                m_sprite = ps.GetObj("sprite") as UISprite;
                m_animation = ps.GetObj("animation") as Animation;
            }
        }
    }

    void Update()
    {
        if (m_sprite != null)
        {
            UpdateVisible();
            // Hidden borders skip position, size and colour work; pending changes are applied once
            // the border shows again, because m_lastSize and m_lastColor are still stale.
            if (!m_isVisible) return;
            UpdateSpritePos();
            if (m_lastSize != size)
            {
                UpdateSpriteSize();
            }
            if (m_lastColor != color)
            {
                m_sprite.color = color;
                m_lastColor = color;
            }
        }
    }

    private void UpdateSpritePos()
    {
        Vector3 pos1 = BFCommon.cam.WorldToScreenPoint(pos);
        // Depth is dropped so the sprite lands at the projected screen point on the NGUI camera.
        pos1.z = 0f;
        Vector3 pos2 = GlobalObjs.s_nguiCam.ScreenToWorldPoint(pos1);
        m_sprite.transform.position = pos2;
    }

    public void UpdateSpriteSize()
    {
        // Padding is added before conversion, but m_lastSize records only size, so changing
        // padding alone does not trigger a resize from Update; this method is public so callers
        // can force it. The NGUI width and height are truncated to int.
        Vector3 sizeTmp = size + padding;
        Vector2 sizeNGUI = BFCommon.WorldSizeToNGUISize(sizeTmp);
        m_sprite.width = (int)sizeNGUI.x;
        m_sprite.height = (int)sizeNGUI.y;
        m_lastSize = size;
    }

    private void UpdateVisible()
    {
        bool showBorder;
        if (visibleNearPlayer)
        {
            showBorder = BFLogicMgr.instance.camCtrler.IsBorderNearPlayer(pos, size, 1);
        }
        else
        {
            showBorder = BFLogicMgr.instance.camCtrler.IsBorderInScreen(pos, size);
        }
        // SetActive is called only on a change, not every frame.
        if (m_isVisible != showBorder)
        {
            m_isVisible = showBorder;
            m_sprite.gameObject.SetActive(showBorder);
        }
    }

    public void PlayBlinkAni()
    {
        if (m_animation != null){
            m_animation.Play();
        }
    }

    public void StopBlinkAni(){
        if (m_animation != null){
            m_animation.Stop();
        }
    }
}
