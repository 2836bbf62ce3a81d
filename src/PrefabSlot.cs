/*
 * Inspector-filled table of named object references for a UI prefab, with helpers that look up an
 * entry by name and configure it as an NGUI widget. GetObj is the single lookup every setter uses;
 * each setter logs and returns null when the name has no entry, and otherwise applies the value or
 * handler and returns the widget.
 */
using System;
using UnityEngine;

public class PrefabSlot : MonoBehaviour 
{
    [Serializable]
    public class Item
    {
        public string name;
        public UnityEngine.Object obj;
    }

    public Item[] items = new Item[0];

    public UnityEngine.Object GetObj(string name)
    {
        if (string.IsNullOrEmpty(name))
        { return null; }

        // Linear search with exact string comparison, so the first entry with the name wins; a
        // null or empty name returns null before the loop.
        for (int i = 0, count = items.Length; i < count; i++)
        {
            Item item = items[i];
            if (item.name.Equals(name))
            {
                return item.obj;
            }
        }

        return null;
    }


    public T GetObj<T>(string name) where T : UnityEngine.Object
    {
        UnityEngine.Object o = GetObj(name);
        // A GameObject entry yields its T component; any other entry is returned only if it is
        // itself a T.
        GameObject gameobj = o as GameObject;
        if (gameobj != null)
        {
            return gameobj.GetComponent<T>();
        }

        return o as T;
    }

    public UIButtonEx SetBtnClicked(string name, Action<GameObject> onClicked)
    {
        UnityEngine.Object obj = GetObj(name);
        if (null == obj)
        {
            GameLogger.LogError("SetButtonClicked Error, null == target, name:" + name);
            return null;
        }

        // The entry may be the UIButtonEx itself or a GameObject carrying it. onBtnClick is
        // assigned, so a second call replaces the earlier handler.
        UIButtonEx btn = obj as UIButtonEx;
        if (!btn)
        {
            GameObject goObj = obj as GameObject;
            btn = goObj.GetComponent<UIButtonEx>();
        }
        btn.onBtnClick = onClicked;

        return btn;
    }

    public UILabel SetLabel(string name, string txt)
    {
        UnityEngine.Object obj = GetObj(name);
        if (null == obj)
        {
            GameLogger.LogError("SetLabel Error, null == target, obj:" + gameObject.name + ",name:" + name);
            return null;
        }

        // Unlike SetBtnClicked, the entry here must be the UILabel component itself.
        UILabel lb = obj as UILabel;
        lb.text = txt;

        return lb;
    }

    public UIToggle SetToggle(string name, Action<bool> onValueChange)
    {
        UnityEngine.Object obj = GetObj(name);
        if (null == obj)
        {
            GameLogger.LogError("SetToggle Error, null == target, name:" + name);
            return null;
        }

        UIToggle toggle = obj as UIToggle;
        // Adds a closure rather than replacing handlers, so each call registers one more listener;
        // toggle.value is read when the event fires.
        EventDelegate.Add(toggle.onChange, () =>
        {
            if (onValueChange != null)
            {
                onValueChange(toggle.value);
            }
        });

        return toggle;
    }

    public UIInput SetInput(string name, string txt)
    {
        return SetInput(name, txt, null);
    }

    public UIInput SetInput(string name, string txt, Action<string> onSubmit)
    {
        UnityEngine.Object obj = GetObj(name);
        if (null == obj)
        {
            GameLogger.LogError("SetInput Error, null == target, name:" + name);
            return null;
        }

        UIInput input = obj as UIInput;
        input.value = txt;
        EventDelegate.Add(input.onSubmit, () =>
        {
            if (onSubmit != null)
            {
                onSubmit(input.value);
            }
        });

        return input;
    }

    public UISprite SetSprite(string name, string sprName)
    {
        return SetSprite(name, sprName, false);
    }

    public UISprite SetSprite(string name, string sprName, bool makePixelPerfect)
    {
        UnityEngine.Object obj = GetObj(name);
        if (null == obj)
        {
            GameLogger.LogError("SetSprite Error, null == target, name:" + name);
            return null;
        }

        UISprite sprite = obj as UISprite;

        // The atlas is looked up by sprite name; when none is found, the sprite name is still set
        // on the widget, but the error is logged and null returned.
        UIAtlas atlas = SpriteAtlasManager.instance.getAtlas(sprName);
        if (null == atlas)
        {
            sprite.spriteName = sprName;
            GameLogger.LogError("SetSprite Error, null == atlas, sprName:" + sprName);
            return null;
        }

        sprite.atlas = atlas;
        sprite.spriteName = sprName;
        if (makePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }

        return sprite;
    }

}
