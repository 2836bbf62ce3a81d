// Replacement for NGUI's widgets and panels: they hold the state the code sets and reads back; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
    /// <summary>The alpha times that of the nearest rect above (a widget or a panel), as NGUI draws it.</summary>
    public virtual float finalAlpha
    {
        get
        {
            var parent = transform.parent == null ? null : transform.parent.GetComponentInParent<UIRect>();
            return parent == null ? alpha : alpha * parent.finalAlpha;
        }
    }
    public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    /// <summary>
    /// Setting pivot here only stores it, like rawPivot. In NGUI the pivot setter also moves the
    /// transform so the widget's corners stay where they were.
    /// </summary>
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }
    /// <summary>
    /// No minimum is enforced here, while NGUI clamps width and height to the widget's minWidth and
    /// minHeight.
    /// </summary>
    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public bool autoResizeBoxCollider;
    /// <summary>
    /// Visibility here ignores panel clipping. NGUI also requires that the panel has found the
    /// widget inside its clip region.
    /// </summary>
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; } }
    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get; set; }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }
    public void MakePixelPerfect() { }
    public virtual void MarkAsChanged() { }
    /// <summary>The four corners of the widget in world space, bottom left first, clockwise.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector2 o = PivotOffset(mPivot);
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            var t = transform;
            return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
        }
    }
    internal static Vector2 PivotOffset(Pivot p)
    {
        float x = p == Pivot.TopLeft || p == Pivot.Left || p == Pivot.BottomLeft ? 0f : p == Pivot.TopRight || p == Pivot.Right || p == Pivot.BottomRight ? 1f : 0.5f;
        float y = p == Pivot.BottomLeft || p == Pivot.Bottom || p == Pivot.BottomRight ? 0f : p == Pivot.TopLeft || p == Pivot.Top || p == Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public virtual Type type { get { return mType; } set { mType = value; } }
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public bool invert { get { return mInvert; } set { mInvert = value; } }
    public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    /// <summary>
    /// Always zero in this stub, where NGUI's UISprite gives its sprite's border from the atlas, so
    /// sliced layout maths sees no border.
    /// </summary>
    public Vector4 border { get { return Vector4.zero; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] private string mText = "";
    [SerializeField] private UIFont mFont;
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private Effect mEffectStyle = Effect.None;
    [SerializeField] private Color mEffectColor = Color.black;
    [SerializeField] private Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
    public int spacingX;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public bool useFloatSpacing;
    public bool multiLine = true;
    public int spacingY;
    public int maxLineCount;
    public bool supportEncoding = true;
}

public class UIPanel : UIRect
{
    public static int nextUnusedDepth
    {
        get
        {
            int d = int.MinValue;
            foreach (var p in FindObjectsOfType<UIPanel>()) d = Mathf.Max(d, p.depth);
            return d == int.MinValue ? 0 : d + 1;
        }
    }

    [SerializeField] private int mDepth;
    [SerializeField] private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] private Vector2 mClipOffset = Vector2.zero;

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int sortingOrder;
    public int startingRenderQueue = 3000;
    public UIPanel.RenderQueue renderQueue = RenderQueue.Automatic;
    public bool widgetsAreStatic;
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    /// <summary>Moving the clip region tells onClipMove, as a scroll view's drag does.</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }
    public delegate void OnClippingMoved(UIPanel panel);
    public OnClippingMoved onClipMove;
    /// <summary>The corners of the clip region in world space, bottom left first, clockwise.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
            // With no clipping, the screen's pixel size is taken as panel-local units. NGUI takes
            // the corners from the camera that draws the panel when there is one.
            float hw = mClipping == UIDrawCall.Clipping.None ? Screen.width * 0.5f : mClipRange.z * 0.5f;
            float hh = mClipping == UIDrawCall.Clipping.None ? Screen.height * 0.5f : mClipRange.w * 0.5f;
            var t = transform;
            return new[] { t.TransformPoint(cx - hw, cy - hh, 0f), t.TransformPoint(cx - hw, cy + hh, 0f), t.TransformPoint(cx + hw, cy + hh, 0f), t.TransformPoint(cx + hw, cy - hh, 0f) };
        }
    }
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public List<UIDrawCall> drawCalls = new List<UIDrawCall>();

    public enum RenderQueue { Automatic, StartAt, Explicit }

    public bool IsVisible(Vector3 worldPos)
    {
        // NGUI also treats ConstrainButDontClip as no clipping and calls nothing visible when the
        // panel's alpha is near zero. Here ConstrainButDontClip clips like the other modes, and
        // alpha is ignored.
        if (mClipping == UIDrawCall.Clipping.None) return true;
        Vector3 p = transform.InverseTransformPoint(worldPos);
        float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
        return Mathf.Abs(p.x - cx) <= mClipRange.z * 0.5f && Mathf.Abs(p.y - cy) <= mClipRange.w * 0.5f;
    }
    public void Refresh() { }
    public void SetDirty() { }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
    public int renderQueue;
}

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class SpriteData
    {
        public string name;
    }
    public Material spriteMaterial;
    public List<SpriteData> spriteList = new List<SpriteData>();
    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }
    public SpriteData GetSprite(string name)
    {
        foreach (var s in spriteList) if (s.name == name) return s;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
    public int defaultSize = 16;
    public Material material;
}
