/*
 * Base for items read from XML config, each giving a key for lookup.
 */
using System.Xml;
using UnityEngine;

public abstract class ConfigItem
{
    /// <summary>
    /// 分割符号
    /// </summary>
    public const string KeySpan = "_";

    public abstract string GetKey();

    protected ConfigItem()
    {
    }

    public virtual void OnItemParsed()
    {
    }

    /// <summary>
    /// OnItemParsed runs even when parsing fails; the result is true only for
    /// ObjectParser.Result.OK.
    /// </summary>
    public virtual bool Parse(XmlNode node)
    {
        object itemObj = this;
        ObjectParser.Result result = ObjectParser.Parse(node, ref itemObj, GetType());
        OnItemParsed();
        return result == ObjectParser.Result.OK;
    }
}
