/*
 * Static helpers for NGUI screens. They find children by name and set their position, sprite size
 * or label text, instantiate UI prefabs under a parent, and turn objects into clickable buttons.
 * They also lay out evenly spaced tags, start HOTween scale-pop and looping rotation animations,
 * and compare the screen aspect ratio with 16:9. Lookups return null or do nothing when no child
 * matches, so callers must check.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NGUIUtil {
    /// <summary>
    /// 设置主窗口spriteOK背景、size
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="spriteName"></param>
    /// <param name="size"></param>
    /// <param name="localPos"></param>
    public static void SetChildSprite(GameObject parent , string spriteName , Vector2 size, Vector3 localPos)
    {
        // FindChild matches direct children or a slash-separated path, so deeper descendants are
        // not found. A child that is found must carry a UISprite, and sizes are truncated, so 99.7
        // becomes 99.
        var trans = parent.transform.FindChild(spriteName);
        if (trans != null)
        {
            trans.localPosition = localPos;
            var sprite = trans.GetComponent<UISprite>();
            sprite.width = (int)size.x;
            sprite.height = (int)size.y;
        }
    }

    /// <summary>
    /// 设置主窗口childPosition
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="childName"></param>
    /// <param name="localPos"></param>
    public static void SetChildPosition( GameObject parent, string childName, Vector3 localPos)
    {
        var trans = parent.transform.FindChild(childName);
        if (trans != null)
        {
            trans.localPosition = localPos;
        }
    }

    /// <summary>
    /// 设置主窗口Label
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="labelName"></param>
    /// <param name="text"></param>
    public static void SetChildLabel(GameObject parent, string labelName, string text)
    {
        var trans = parent.transform.FindChild(labelName);
        if (trans != null)
        {
            var label = trans.GetComponent<UILabel>();
            // Unlike SetChildSprite, a child without a UILabel is skipped quietly.
            if (label != null)
            {
                label.text = text;
            }
        }
    }

    /// <summary>
    /// 在界面objs里寻找名为name的UI组件
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static T FindUIObject<T>(GameObject parent, string name) where T : UnityEngine.Component
    {
        // Passing true includes inactive objects, and the parent itself is checked too. The first
        // match in hierarchy order wins, so with duplicate names the earliest one is returned.
        var objs = parent.GetComponentsInChildren<T>(true);
        for (int i = 0, count = objs.Length; i < count; ++i)
        {
            if (objs[i].gameObject.name.Equals(name))
            {
                return objs[i];
            }
        }
        return null as T;
    }

    public static GameObject FindGameObject(GameObject parent, string name, bool tralverse=false)
    {
        // Depth-first recursion that tests each node before its children and stops at the first
        // hit, without building the array the other branch allocates.
        if (tralverse == true)
        {
            var tran = parent.transform;
            if (tran.name.Equals(name))
            {
                return tran.gameObject;
            }
            for (var i = 0; i < tran.childCount; i++)
            {
                var childTran = tran.GetChild(i);
                var tGO = FindGameObject(childTran.gameObject, name, tralverse);
                if (tGO != null)
                {
                    return tGO;
                }
            }
            return null;
        }
        else
        {
            // Uses the same search order and inactive-object coverage as FindUIObject, but matches
            // any object, since every GameObject has a Transform.
            var objs = parent.GetComponentsInChildren<Transform>(true);
            for (int i = 0, count = objs.Length; i < count; ++i)
            {
                if (objs[i].gameObject.name.Equals(name))
                {
                    return objs[i].gameObject;
                }
            }
            return null as GameObject;
        }
    }
    /// <summary>
    /// 初始化ui， 添加到父节点下
    /// </summary>
    /// <param name="resId"></param>
    /// <param name="parent"></param>
    /// <param name="localPos"></param>
    /// <param name="localAngle"></param>
    /// <param name="localScale"></param>
    public static GameObject InstantiateUI(int resId, GameObject parent, Vector3 localPos, Vector3 localAngle, Vector3 localScale)
    {
        // If the resource fails to instantiate, null is returned and no transform is touched.
        var obj = ResourceManager.instance.Instantiate<GameObject>(resId);
        if (obj != null)
        {
            var objTrans = obj.transform;
            // Assigning parent keeps the world pose and rewrites the local values, so position,
            // rotation and scale must be set after this line.
            objTrans.parent = parent.transform;
            objTrans.localPosition = localPos;
            objTrans.localEulerAngles = localAngle;
            objTrans.localScale = localScale;
        }
        return obj;
    }
    /// <summary>
    /// 初始化ui，添加到父节点下，保留原有缩放
    /// </summary>
    /// <param name="resId"></param>
    /// <param name="parent"></param>
    public static GameObject InstantiateUI(int resId, GameObject parent)
    {
        var obj = ResourceManager.instance.Instantiate<GameObject>(resId);
        if (obj != null)
        {
            var objTrans = obj.transform;
            objTrans.parent = parent.transform;
            // Resets the local pose to zero offset, zero rotation and unit scale.
            objTrans.localPosition = Vector3.zero;
            objTrans.localEulerAngles = Vector3.zero;
            objTrans.localScale = Vector3.one;
        }
        return obj;
    }

    /// <summary>
    /// 将go更变为按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="clickHandler"></param>
    /// <returns></returns>
    public static UIButtonEx MakeButton(GameObject go, Action<GameObject> clickHandler)
    {
        // The three-argument overload relies on this null return to skip setting the audio type.
        if (null == go)
        {
            GameLogger.LogError("MakeButton Error, null == go");
            return null;
        }
        // The collider lets the object receive clicks. An existing UIButtonEx is reused, and its
        // previous handler is replaced rather than combined.
        NGUITools.AddWidgetCollider(go);
        UIButtonEx button = go.GetComponent<UIButtonEx>();
        if (button == null)
        {
            button = go.AddComponent<UIButtonEx>();
        }
        button.onBtnClick = clickHandler;
        return button;
    }

    public static UIButtonEx MakeButton(GameObject go, Action<GameObject> clickHandler, BtnAudioType audioType)
    {
        UIButtonEx button = MakeButton(go, clickHandler);
        if (button != null)
        {
            button.audioType = audioType;
        }
        return button;
    }

    public static void CalculateTagParameter(float containWidth, float leftAndRightPadding, float tagInterval, int tagNum, ref float tagWidth, ref float firstPosX)
    {
        // Splits the width left after padding and gaps evenly, then centres the row on x = 0. With
        // width 600, padding 20, interval 10 and 4 tags, tagWidth is (600-40-30)/4 = 132.5 and
        // firstPosX is -3*142.5/2 = -213.75. tagNum must be at least 1.
        tagWidth = 1.0f * (containWidth - leftAndRightPadding * 2 - (tagNum - 1) * tagInterval) / tagNum;
        firstPosX = -(tagNum - 1) * (tagWidth + tagInterval) / 2;
    }

    /// <summary>
    /// 面板出现动作(done)
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="delay"></param>
    /// <param name="callBack"></param>
    public static void PanelAppear(GameObject panel, float delay = 0.0f, DelegateFunc callBack = null)
    {
        GameLogger.Assert(panel != null, "panel == null");
        var uiPanel = panel.GetComponent<UIPanel>();
        GameLogger.Assert(uiPanel != null, "uiPanel == null");

        var tweenPara = new TweenParms();
        // Scales along a curved path 1 → 0.85 → 1 over 0.8 seconds after the delay. EaseOutBack
        // overshoots slightly near the end, and callBack fires once the tween completes.
        tweenPara.Prop("localScale", new PlugVector3Path(AppearAniVector(), PathType.Curved));
        tweenPara.Ease(EaseType.EaseOutBack);
        tweenPara.Delay(delay);
        tweenPara.OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
        HOTween.To(panel.transform, 0.8f, tweenPara);
    }

    private static Vector3[] AppearAniVector(int direction = 1)
    {
        var vector = new Vector3[3];
        // direction multiplies only x, so -1 would mirror horizontally with the same dip. Both
        // callers here use the default of 1.
        vector[0] = new Vector3(direction * 1.0f, 1.0f, 1.0f);
        vector[1] = new Vector3(direction * 0.85f, 0.85f, 0.85f);
        vector[2] = new Vector3(direction * 1.0f, 1.0f, 1.0f);
        return vector;
    }

    /// <summary>
    /// 栏目组件显示(done)
    /// </summary>
    public static void WidgetAppear(GameObject widget, float delay = 0.0f)
    {
        // Same pop as PanelAppear, but with no null checks and no completion callback.
        var tweenPara = new TweenParms();
        tweenPara.Prop("localScale", new PlugVector3Path(AppearAniVector(), PathType.Curved));
        tweenPara.Delay(delay);
        tweenPara.Ease(EaseType.EaseOutBack);
        HOTween.To(widget.transform, 0.8f, tweenPara);
    }

    public static void LoopRotate(GameObject obj, Vector3 from, Vector3 to, float duration = 0.7f)
    {
        // Each call adds a new TweenRotation, so calling twice on one object leaves two tweens
        // driving its rotation. Loop restarts from "from" after each duration.
        var tweenRotation = obj.AddComponent<TweenRotation>();
        tweenRotation.from = from;
        tweenRotation.to = to;
        tweenRotation.duration = duration;
        tweenRotation.style = UITweener.Style.Loop;
        tweenRotation.PlayForward();
    }

    /// <summary>
    /// 屏幕比例折射到x（可能产生左右空白）
    /// </summary>
    public static float screenFactorX
    {
        get
        {
            // Gives the aspect ratio relative to 16:9, never below 1. A 2340x1080 screen gives
            // about 1.22, while 1920x1080 and 4:3 screens both give 1.
            var factor = 1.0f * Screen.width / Screen.height / (16.0f / 9.0f);
            return (factor < 1 ? 1 : factor);
        }
    }

    /// <summary>
    /// 屏幕比例折射到y（可能产生上下空白）
    /// </summary>
    public static float screenFactorY
    {
        get
        {
            // Gives the inverse ratio, also clamped at 1. A 4:3 screen such as 1024x768 gives
            // 1.33, while 16:9 or wider gives 1.
            var factor = (16.0f / 9.0f) / (1.0f * Screen.width / Screen.height);
            return (factor < 1 ? 1 : factor);
        }
    }
}
