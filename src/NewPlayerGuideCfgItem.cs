/*
 * Builds one guide step from an XML item node: the base class's Parse fills the plain fields by
 * attribute name, then the four coordinate attributes are kept as raw text and turned into
 * numbers. ConvertXmlElement must run before the vector fields or the *Str properties hold
 * anything but their defaults.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// One step of the new player guide, read from an item node of the guide table: the numbers,
/// texts and flags by attribute name, the positions and sizes from "x,y[,z]" texts.
/// </summary>
public class NewPlayerGuideCfgItem : ConfigItem
{
    public int moduleId;
    public int stepId;
    public int adjustStepId;
    public string name;
    public int guideType;
    public string dialogue;
    public Vector3 dialoguePos;
    public int dialogueArrow;
    public Vector3 centerPos;
    public float anchorX;
    public float anchorY;
    public Vector2 areaSize;
    public bool forceGuide;

    private string m_dialoguePosStr = string.Empty;
    private string m_centerPosStr = string.Empty;
    private string m_anchorStr = string.Empty;
    private string m_areaSizeStr = string.Empty;

    public string dialoguePosStr { get { return m_dialoguePosStr; } }
    public string centerPosStr { get { return m_centerPosStr; } }
    public string anchorStr { get { return m_anchorStr; } }
    public string areaSizeStr { get { return m_areaSizeStr; } }

    public override string GetKey()
    {
        // Built from both ids, with the base class's KeySpan placed between them.
        return moduleId + KeySpan + stepId;
    }

    public void ConvertXmlElement(XmlDocument doc, XmlNode node)
    {
        Parse(node);
        m_dialoguePosStr = Attr(node, "dialoguePos");
        m_centerPosStr = Attr(node, "centerPos");
        m_anchorStr = Attr(node, "anchor");
        m_areaSizeStr = Attr(node, "areaSize");
        // Numbers always returns three values, so this fixed indexing stays in range even for
        // "x,y" text or a missing attribute; dialoguePos "10,20" gives (10, 20, 0).
        float[] v = Numbers(m_dialoguePosStr);
        dialoguePos = new Vector3(v[0], v[1], v[2]);
        v = Numbers(m_centerPosStr);
        centerPos = new Vector3(v[0], v[1], v[2]);
        v = Numbers(m_anchorStr);
        anchorX = v[0];
        anchorY = v[1];
        v = Numbers(m_areaSizeStr);
        areaSize = new Vector2(v[0], v[1]);
    }

    private static string Attr(XmlNode node, string attrName)
    {
        XmlAttribute a = node.Attributes != null ? node.Attributes[attrName] : null;
        return a != null ? a.Value : string.Empty;
    }

    private static float[] Numbers(string text)
    {
        float[] r = new float[3];
        string[] parts = text.Split(',');
        for (int i = 0; i < parts.Length && i < r.Length; i++)
        {
            // A failed parse leaves the slot at 0, so empty text gives all zeros. Invariant
            // culture reads "1.5" as 1.5 on every device locale; parts after the third are
            // skipped.
            float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out r[i]);
        }
        return r;
    }
}
