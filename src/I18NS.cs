using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's texts by id, read from the text table of the essential config bundle.
/// </summary>
public class I18NS
{
    private const string TEXT_CONFIG = "textConfig";

    private static I18NS s_instance;

    private Dictionary<int, string> m_texts = new Dictionary<int, string>();

    public static I18NS instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new I18NS();
            }
            return s_instance;
        }
    }

    public void initialize()
    {
        m_texts.Clear();
        XmlTextReader rd = XMLUtil.GetEssentialXmlCfgByReader(TEXT_CONFIG);
        while (rd.Read())
        {
            if (XMLUtil.filterElement(rd))
            {
                continue;
            }
            m_texts[XMLUtil.tryGetInt32(rd, "id")] = XMLUtil.tryGetString(rd, "text");
        }
        rd.Close();
    }

    public static string GetStr(uint id)
    {
        return instance.GetString((int)id);
    }

    /// <summary>
    /// An id missing from the table gives an empty text and a warning.
    /// </summary>
    public string GetString(int id)
    {
        string text;
        if (m_texts.TryGetValue(id, out text))
        {
            return text;
        }
        GameLogger.LogWarning("I18NS: no text " + id);
        return string.Empty;
    }

    /// <summary>
    /// For a text of entries such as "1:speed;2:attack" (entrySep ';', keySep ':'), the value of
    /// the entry with that key, or an empty text.
    /// </summary>
    public string GetSeparateResString(int id, int key, char entrySep, char keySep)
    {
        foreach (string entry in GetString(id).Split(entrySep))
        {
            int at = entry.IndexOf(keySep);
            int k;
            if (at > 0 && int.TryParse(entry.Substring(0, at), out k) && k == key)
            {
                return entry.Substring(at + 1);
            }
        }
        return string.Empty;
    }
}
