/*
 * A named TextAsset is loaded from one of two config bundles and wrapped in an XmlTextReader for
 * callers to walk. filterElement lets a read loop skip to the next row. The tryGet helpers then
 * read that row's attributes, parsing numbers with the invariant culture.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the XML config tables out of the config bundles, and attributes off their rows; a missing
/// or unreadable attribute gives the default.
/// </summary>
public class XMLUtil
{
    public static XmlTextReader GetEssentialXmlCfgByReader(string name)
    {
        return GetXmlCfgByReader(CfgBundleLoader.essentialConfAssetBundle, name);
    }

    public static XmlTextReader GetUnessentialXmlCfgByReader(string name)
    {
        return GetXmlCfgByReader(CfgBundleLoader.unessentialConfAssetBundle, name);
    }

    private static XmlTextReader GetXmlCfgByReader(AssetBundle bundle, string name)
    {
        // A missing bundle and a missing asset are handled alike.
        TextAsset txt = bundle != null ? bundle.LoadAsset(name, typeof(TextAsset)) as TextAsset : null;
        if (txt == null)
        {
            GameLogger.LogError("XMLUtil: no config " + name);
            // The caller gets a reader over an empty root element rather than null, so its read
            // loop finds no rows; the problem is only logged.
            return new XmlTextReader(new StringReader("<root/>"));
        }
        return new XmlTextReader(new StringReader(txt.text));
    }

    /// <summary>
    /// True for every node but an "item" element, the rows of a table.
    /// </summary>
    public static bool filterElement(XmlReader reader)
    {
        // An <item> element gives false; a text node or a <table> element gives true, so a loop
        // can skip forward while this holds.
        return reader.NodeType != XmlNodeType.Element || reader.Name != "item";
    }

    public static string tryGetString(XmlReader reader, string name, string defaultValue = "")
    {
        string value = reader.GetAttribute(name);
        // An attribute present with an empty value returns the empty string, not the default.
        return value == null ? defaultValue : value;
    }

    public static int tryGetInt32(XmlReader reader, string name, int defaultValue = 0)
    {
        int value;
        // "12" parses; "12.5", "1,2" and a missing attribute (null) all fail and give
        // defaultValue.
        return int.TryParse(reader.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static long tryGetInt64(XmlReader reader, string name, long defaultValue = 0)
    {
        long value;
        return long.TryParse(reader.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static float tryGetFloat(XmlReader reader, string name, float defaultValue = 0f)
    {
        float value;
        // NumberStyles.Float allows a decimal point and exponent, so "1.5e3" gives 1500, but "1,5"
        // fails.
        return float.TryParse(reader.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }
}
