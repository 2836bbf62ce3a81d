/*
 * Creates NGUI widgets (panels, sprites, labels, plain widgets, image buttons and inputs) by
 * cloning template objects that are built on first use. Each template is made once under
 * GlobalObjs.s_gamePanel and kept in a static field. Each create call instantiates a copy,
 * reparents it, sets its local scale to one, copies the parent's layer, then fills in depth,
 * pivot, size and content. Overloads funnel into one fullest method per kind; the overloads that
 * take only a sprite name resolve the atlas through SpriteAtlasManager. ExportToLua methods take
 * ints for enums and cast them.
 */
using System;
using UnityEngine;
using LuaInterface;

public class NGUIComponentFactory
{
	/// <summary>
	/// One template per widget kind, used as the source for Instantiate. A null check rebuilds a
	/// template if it has been destroyed.
	/// </summary>
	private static GameObject mSpriteGameObject = null;
	private static GameObject mLabelGameObject = null;
	private static GameObject mWidgetGameObject = null;
	private static GameObject mImageButtonGameObject = null;
	private static GameObject mPanelGameObject = null;

	private static GameObject SpriteClone()
	{
		if(mSpriteGameObject == null)
		{
			UISprite sprite = NGUITools.AddWidget<UISprite>(GlobalObjs.s_gamePanel);
			mSpriteGameObject = sprite.gameObject;
			mSpriteGameObject.transform.localScale = Vector3.one;
		}

		return (GameObject)UnityEngine.Object.Instantiate(mSpriteGameObject);
	}

	private static GameObject LabelClone()
	{
		if(mLabelGameObject == null)
		{
			UILabel label = NGUITools.AddWidget<UILabel>(GlobalObjs.s_gamePanel);
			mLabelGameObject = label.gameObject;
			mLabelGameObject.transform.localScale = Vector3.one;
		}

		return (GameObject)UnityEngine.Object.Instantiate(mLabelGameObject);
	}

	private static GameObject WidgetClone()
	{
		if(null == mWidgetGameObject)
		{
			UIWidget widget = NGUITools.AddWidget<UIWidget>(GlobalObjs.s_gamePanel);
			mWidgetGameObject = widget.gameObject;
			// The widget, button and panel templates are scaled to zero so the template itself is
			// not visible; every clone is reset to scale one when placed.
			mWidgetGameObject.transform.localScale = Vector3.zero;
		}

		return (GameObject)UnityEngine.Object.Instantiate(mWidgetGameObject);
	}

	private static GameObject ImageButtonClone()
	{
		if(null == mImageButtonGameObject)
		{
		    mImageButtonGameObject = NGUITools.AddChild(GlobalObjs.s_gamePanel);
		    mImageButtonGameObject.name = "ImageButton";

		    UIButton buttonImage = mImageButtonGameObject.AddComponent<UIButton>();
		    // The template's button is disabled so clones start inactive; createImageButton
		    // enables each clone only after setting its sprite names.
		    buttonImage.enabled = false;
		    mImageButtonGameObject.AddComponent<UIEventListener>();
		    mImageButtonGameObject.AddComponent<UISprite>();
		    mImageButtonGameObject.AddComponent<TweenColor>();
		    mImageButtonGameObject.AddComponent<BoxCollider>();

			mImageButtonGameObject.transform.localScale = Vector3.zero;
		}

		return (GameObject)UnityEngine.Object.Instantiate(mImageButtonGameObject);
	}

	private static GameObject PanelClone()
	{
		if(mPanelGameObject == null)
		{
			UIPanel panel = NGUITools.AddChild<UIPanel>(GlobalObjs.s_gamePanel);
			mPanelGameObject = panel.gameObject;
			mPanelGameObject.name = "panel";
			mPanelGameObject.transform.localScale = Vector3.zero;
			// Disabled on the template; createPanel re-enables each clone after giving it a depth.
			panel.enabled = false;
		}
		return (GameObject)UnityEngine.Object.Instantiate(mPanelGameObject);
	}
	
	[ExportToLua]
    static public GameObject createPanel(GameObject parent, string windowName, Vector3 position)
    {
		return createPanel(parent, windowName, position, true);
    }

	[NoToLua]
	static public GameObject createPanel(GameObject parent, string windowName, Vector3 position, bool followParentDepth)
	{
		// This method returns null for a missing parent. The other create methods have no such
		// check and dereference parent directly.
		if(parent == null)
		{
			return null;
		}
		
		int depth = 0;
		if(followParentDepth)
		{
			// Depth is one above the nearest UIPanel found from parent upward; for example, a
			// parent panel at depth 3 gives 4. A panel is assumed to be found.
			depth = NGUITools.FindInParents<UIPanel>(parent).depth + 1;
		}
		else
		{
			// Otherwise takes NGUI's next unused panel depth, which places the new panel above the
			// existing ones.
			depth = UIPanel.nextUnusedDepth;
		}
		
		GameObject obj = NGUIComponentFactory.PanelClone();
		Transform tran = obj.transform;
		tran.parent = parent.transform;
		tran.localScale = Vector3.one;
		UIPanel panel = obj.GetComponent<UIPanel>();
		panel.enabled = true;
		panel.depth = depth;
		obj.name = windowName;
		tran.localPosition = position;
		obj.layer = parent.layer;
		
		return obj;
	}

    [NoToLua]
    static public GameObject createImageButton(GameObject parent, string name, UIAtlas atlas, string normalName, string hoverName, string pressedName, string disName, Vector3 position, int depth = -1)
    {
		return createImageButton (parent, name, atlas, normalName, hoverName, pressedName, disName, Vector3.one, position, null, null, true, depth);
    }

	[NoToLua]
	static public GameObject createImageButton(GameObject parent, string name, UIAtlas atlas, string normalName, string hoverName, string pressedName, string disName, Vector3 size, Vector3 position, int depth = -1)
	{
		return createImageButton (parent, name, atlas, normalName, hoverName, pressedName, disName, size, position, null, null, false, depth);
	}

	[NoToLua]
	static private GameObject createImageButton(GameObject parent, string name, UIAtlas atlas, string normalName, string hoverName, string pressedName, string disName, Vector3 size, Vector3 position, UIFont font, string lbValue, bool makePixelPerfect, int m_depth = -1)
	{
		// A negative depth means the next free depth under parent; 0 or more is used as given.
		int depth = m_depth >= 0 ? m_depth : NGUITools.CalculateNextDepth(parent);
		
		GameObject clone = ImageButtonClone();
		Transform t = clone.transform;
		t.parent = parent.transform;
		t.localScale = Vector3.one;
		t.localPosition = position;
		clone.name = name;
		clone.layer = parent.layer;
		
		UISprite sprite = clone.GetComponent<UISprite>();
		sprite.depth = depth;
		sprite.atlas = atlas;
		sprite.spriteName = normalName;
		sprite.width = (int)size.x;
		sprite.height = (int)size.y;
		sprite.pivot = UIWidget.Pivot.Center;
		sprite.type = UIBasicSprite.Type.Simple;
		
		if (makePixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
		
		if(font != null)
		{
			// Adds a caption child only when a font is given. The public overloads all pass null,
			// so only the private font overload reaches this.
			UILabel label = createLabel(clone, "label", font, new Vector2(100, 32), new Vector3(0.5f, 0.5f, -1f), 32, -1);
			label.effectStyle = UILabel.Effect.Outline;
			label.text = lbValue;
			
			if(makePixelPerfect)
			{
				label.MakePixelPerfect();
			}
		}
		
		// Sizes the collider to the widget so the button receives touches; the template already
		// carries a BoxCollider, which this updates.
		NGUITools.AddWidgetCollider(clone);
		
		var button = clone.GetComponent<UIButton>();
		button.enabled = true;
		button.normalSprite = normalName;
		button.hoverSprite = hoverName;
		button.pressedSprite = pressedName;
		button.disabledSprite = disName;
		// On every hover change, in or out, the button is reset immediately to its Normal state.
		clone.GetComponent<UIEventListener>().onHover += delegate(GameObject goObj, bool state)
		{
			if(button != null)
				button.SetState(UIButtonColor.State.Normal, true);
		};
		

		return clone;
	}

	[NoToLua]
    static public GameObject createImageButton(GameObject parent, string name, string normalName, string hoverName, string pressedName, string disName, Vector3 position, int depth = -1)
    {
		// The atlas is looked up by the normal sprite name alone, so the hover, pressed and
		// disabled sprites have to live in that same atlas.
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(normalName);
		return createImageButton (parent, name, atlas, normalName, hoverName, pressedName, disName, Vector3.one, position, null, null, true, depth);
    }

	[NoToLua]
	static public GameObject createImageButton(GameObject parent, string name, string normalName, string hoverName, string pressedName, string disName, Vector3 size, Vector3 position, int depth = -1)
	{
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(normalName);
		return createImageButton (parent, name, atlas, normalName, hoverName, pressedName, disName, size, position, null, null, false, depth);
	}

	[NoToLua]
	static private GameObject createImageButton(GameObject parent, string name, string normalName, string hoverName, string pressedName, string disName, Vector3 size, Vector3 position, UIFont font, string lbValue, int depth = -1)
	{
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(normalName);
		return createImageButton (parent, name, atlas, normalName, hoverName, pressedName, disName, size, position, font, lbValue, false, depth);
	}
	
	[ExportToLua]
	static public GameObject createSprite(GameObject parent, string name, string spriteInAtlas, Vector3 size, Vector3 pos, int basicSprite_type, int pivot, int depth)
	{
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(spriteInAtlas);
		return NGUIComponentFactory.createSprite(parent, name, atlas, spriteInAtlas, size, pos, (UIWidget.Pivot)pivot, false, depth, (UIBasicSprite.Type)basicSprite_type);
	}

	[NoToLua]
	static public GameObject createSprite(GameObject parent, string name, string spriteInAtlas, Vector3 position, int depth = -1)
	{
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(spriteInAtlas);
		return createSprite(parent, name, atlas, spriteInAtlas, position, 1, depth);
	}

	[NoToLua]
	static public GameObject createSprite(GameObject parent, string name, UIAtlas atlas, string spriteInAtlas, Vector3 position, int sizeScale = 1, int depth = -1)
	{
		// The sprite is made pixel perfect and then scaled by the integer sizeScale; for example,
		// a 40x30 sprite with sizeScale 2 becomes 80x60.
		UISprite sprite = createSprite(parent, name, atlas, spriteInAtlas, Vector3.one, position, UIWidget.Pivot.Center, true, depth).GetComponent<UISprite>();
        sprite.width = sprite.width * sizeScale;
        sprite.height = sprite.height * sizeScale;
		return sprite.gameObject;
	}

    [NoToLua]
	static public GameObject createSprite(GameObject parent, string name, UIAtlas atlas, string spriteInAtlas, Vector3 size, Vector3 position, int depth = -1)
	{
		return createSprite(parent, name, atlas, spriteInAtlas, size, position, UIWidget.Pivot.Center, false, depth);
	}

    [NoToLua]
	static public GameObject createSprite(GameObject parent, string name, string spriteInAtlas, Vector3 size, Vector3 position, int depth = -1)
	{
		UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(spriteInAtlas);
		return createSprite(parent, name, atlas, spriteInAtlas, size, position, depth);
	}

	[NoToLua]
    static private GameObject createSprite(GameObject parent, string name, UIAtlas atlas, string spriteInAtlas, Vector3 size, Vector3 position, UIWidget.Pivot pivot, bool makePixelPerfect, int m_depth = -1, UIBasicSprite.Type type = UIBasicSprite.Type.Simple)
	{
		// Same depth rule: negative picks the next free depth, while 0 or more is kept.
		int depth = m_depth >= 0 ? m_depth : NGUITools.CalculateNextDepth(parent);
		GameObject child = SpriteClone();
        UISprite spriteTemp = child.GetComponent<UISprite>();
		Transform tran = child.transform;
		tran.parent = parent.transform;
		tran.localScale = Vector3.one;
		child.layer = parent.layer;
		spriteTemp.depth = depth;
        // When the atlas lookup gave null, the object is named name_@sprite so the requested
        // sprite shows in the hierarchy.
        spriteTemp.name = atlas != null ? name : string.Format("{0}_@{1}", name, spriteInAtlas);
		spriteTemp.atlas = atlas;
		spriteTemp.spriteName = spriteInAtlas;
		spriteTemp.pivot = pivot;
		spriteTemp.type = type;
		tran.localPosition = position;
		spriteTemp.width = (int)(size.x);//x size
		spriteTemp.height = (int)(size.y);//y size
		
		// Pixel perfect runs last and replaces the width and height set above with the sprite's
		// own size.
		if (makePixelPerfect)
		{
			spriteTemp.MakePixelPerfect();
		}
		
		return child;
	}
	
	[ExportToLua]
	public static GameObject createWidget(GameObject parent, string objectName, Vector3 position, int pivot, int depth)
	{
		return createWidget(parent, objectName, position, (UIWidget.Pivot)pivot, depth);
	}

    [NoToLua]
    public static GameObject createWidget(GameObject parent, string objectName, Vector3 position, UIWidget.Pivot pivot = UIWidget.Pivot.Center, int depth = -1)
    {
		// Unlike the other methods, 0 also counts as unset here, so a depth of 0 becomes the next
		// free depth.
		depth = depth > 0 ? depth : NGUITools.CalculateNextDepth(parent);
		
		GameObject child = WidgetClone();
		UIWidget widget = child.GetComponent<UIWidget>();
		Transform t = child.transform;
		t.parent = parent.transform;
		t.localScale = Vector3.one;
		widget.depth = depth;
		child.layer = parent.layer;
		widget.name = objectName;
		widget.pivot = pivot;
		t.localPosition = position;
		// Starts at the minimum 1x1 size; callers resize it as needed.
		widget.width = 1;
		widget.height = 1;
		
		return child;
    }
	
	[NoToLua]
    static public UILabel createLabel(GameObject parent, string labelName, UIFont font, Vector2 size, Vector3 position, int fontSize, int depth = -1) 
    {
		// Defaults: centered pivot, fixed text and effect colors, no effect, and multi-line on.
		return NGUIComponentFactory.createLabel(parent, labelName, font, size, position, UIWidget.Pivot.Center, 0xFFF7FDB8u, UILabel.Effect.None, 0xFF484848u, true, fontSize, depth);
    }

	[NoToLua]
	static public UILabel createLabel(GameObject parent, string labelName, UIFont font, Vector2 size, Vector3 position, UIWidget.Pivot pivot, int fontSize, int depth = -1) 
	{
		return NGUIComponentFactory.createLabel(parent, labelName, font, size, position, pivot, 0xFFF7FDB8u, UILabel.Effect.None, 0xFF484848u, true, fontSize, depth);
	}

	[NoToLua]
	static public UILabel createLabel(GameObject parent, string labelName, UIFont font, Vector2 size, Vector3 position, UIWidget.Pivot pivot, uint color, UILabel.Effect effect, uint effectColor, bool multiLine, int fontSize, int depth = -1) 
	{
		GameObject child = LabelClone();
		UILabel label = child.GetComponent<UILabel>();
		// Same rule: a negative depth means the next free depth under parent.
		if (depth < 0) depth = NGUITools.CalculateNextDepth(parent);
		Transform tran = child.transform;
		tran.parent = parent.transform;
		tran.localScale = Vector3.one;
		label.depth = depth;
		child.layer = parent.layer;
		child.name = labelName;
		label.bitmapFont = font;
		// Encoding is on, so markup inside the text, such as color tags, is interpreted rather
		// than shown.
		label.supportEncoding = true;
		label.effectStyle = effect;
		// Colors arrive as packed uints and are converted to Unity colors by
		// UnityUtils.ParseColorARGB.
		label.effectColor = UnityUtils.ParseColorARGB(effectColor);
		label.pivot = pivot;
		label.color = UnityUtils.ParseColorARGB(color);
		label.multiLine = multiLine;
		tran.localPosition = position;
		label.fontSize = fontSize;
		label.width = (int)size.x;
		label.height = (int)size.y;
		
		return label;
	}

	[NoToLua]
	public static UILabel createLabel(GameObject parent, string labelName, UIFont font, Vector3 position, int fontSize, uint color, UIWidget.Pivot pivot, int depth = -1)
	{
		// Passes maxLines 0, which NGUI treats as no line limit, and ResizeFreely, so the label
		// sizes itself to its text and needs no size argument.
		return createLabel(parent, labelName, font, position, fontSize, color, pivot, 0, UILabel.Overflow.ResizeFreely, depth);
	}

	[NoToLua]
	public static UILabel createLabel(GameObject parent, string labelName, UIFont font, Vector3 position, int fontSize, uint color, UIWidget.Pivot pivot, int maxLines, UILabel.Overflow overflow, int depth = -1)
	{
		depth = (depth >= 0 ? depth : NGUITools.CalculateNextDepth(parent));
		
		GameObject child = LabelClone();
		UILabel label = child.GetComponent<UILabel>();
		Transform tran = child.transform;
		tran.parent = parent.transform;
		tran.localScale = Vector3.one;
		label.depth = depth;
		child.layer = parent.layer;
		label.gameObject.name = labelName;
		label.bitmapFont = font;
		label.fontSize = fontSize;
        label.maxLineCount = maxLines;
		label.pivot = pivot;
		label.color = UnityUtils.ParseColorARGB(color);
		label.overflowMethod = overflow;
		tran.localPosition = position;
		
		return label;
	}

	[NoToLua]
	public static UIInput createInput(UILabel label, int maxChars, int lineCount)
	{
		GameObject go = label.gameObject;
		// Makes an existing label editable: the UIInput edits that label, limited to maxChars
		// characters and lineCount lines.
		UIInput input = go.AddComponent<UIInput>();
		input.label = label;
		input.characterLimit = maxChars;
		
		// A collider is added only when none exists, so the input can receive clicks without a
		// second collider.
		if(go.GetComponent<BoxCollider>() == null)
		{
			NGUITools.AddWidgetCollider(go);
		}
		label.maxLineCount = lineCount;
		return input;
	}

	#region clip and drag logic
	/// <summary>
	/// Lua entry point taking the movement as an int; it uses the manager's default pivot and
	/// softness.
	/// </summary>
	[ExportToLua]
	public static BaseScrollView CreateClipAndDrag(GameObject dragPanel, Vector4 dragCenterAndRange, int moveDiract)
	{
		return NGUIClipAndDragManager.CreateClipAndDrag(dragPanel, dragCenterAndRange, (UIScrollView.Movement)moveDiract);
	}

	[ExportToLua]
	public static void SetDragRange(GameObject target, UIScrollView scrollView, Vector3 boxCenter, Vector3 boxSize)
	{
		NGUIClipAndDragManager.SetDragRange(target, scrollView, boxCenter, boxSize);
	}
	#endregion
}
