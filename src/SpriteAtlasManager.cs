/*
 * Singleton that maps picture names to atlas ids from the picAtlasCfg XML and turns ids into
 * UIAtlas objects. It looks in its own map first and otherwise has ResourceManager instantiate the
 * atlas. Initialize must run before any lookup by name; until then every name resolves to -1 and
 * getAtlas returns null.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 导表出的图集管理
/// </summary>
public class SpriteAtlasManager
{
    private static readonly SpriteAtlasManager c_instance = null;
    private static readonly byte[] c_staticLocker = new byte[0];

    public static SpriteAtlasManager instance
    { get { return c_instance; } }

    private Dictionary<int, UIAtlas> m_atlasMap;
    private Dictionary<string, int> m_picAtlasMap;

    private SpriteAtlasManager()
    {
        m_atlasMap = new Dictionary<int, UIAtlas>();
    }

    /// <summary>
    /// Creates the single instance before first use, so instance is never null.
    /// </summary>
    static SpriteAtlasManager()
	{
		if (c_instance == null)
		{
			lock (c_staticLocker)
			{
				if (c_instance == null)
				{
                    c_instance = new SpriteAtlasManager();
				}
			}
		}
	}

    public void Initialize()
    {
        // If the config cannot be read, the map stays null and every name lookup fails.
        XmlTextReader XmlReader = XMLUtil.GetEssentialXmlCfgByReader("picAtlasCfg");
        m_picAtlasMap = null;
        if (XmlReader != null)
        {
            m_picAtlasMap = ParsePicAtlasCfg(XmlReader);
        }
    }

    /// <summary>
    /// Reads pic and id from each element that XMLUtil.filterElement does not skip. int.Parse
    /// throws on a missing or non-numeric id, and Dictionary.Add throws on a repeated picture name.
    /// </summary>
    public static Dictionary<string, int> ParsePicAtlasCfg(XmlTextReader reader)
    {
        Dictionary<string, int> d = new Dictionary<string, int>();

        while (reader.Read())
        {
            if (XMLUtil.filterElement(reader))
                continue;

            string picName = reader.GetAttribute("pic");
            int id = int.Parse(reader.GetAttribute("id"));
            d.Add(picName, id);
        }
        return d;
    }
    

    public UIAtlas getAtlas(string picName)
    {
        int id = GetAtlasID(picName);
        // Ids of 0 or below count as not found, so an id of 0 in the config is rejected as well.
        // An empty name returns null without an error here, since GetAtlasID already logged a
        // warning.
        if (id <= 0)
        {
            if (!string.IsNullOrEmpty(picName))
                GameLogger.LogError("atlasId <= 0, can not find pic atlas name = " + picName);
            return null;
        }

        UIAtlas atlas = getAtlas(id);
        if(atlas == null)
            GameLogger.LogError("can not find pic atlas, please check atlas is Loading ?  name = " + picName + ", atlasId = " + id);
        return atlas;
    }

    private int GetAtlasID(string picName)
    {
        if (m_picAtlasMap == null)
        {
            return -1;
        }

        if (string.IsNullOrEmpty(picName))
        {
            GameLogger.LogWarning("SpriteAtlasManager getAtlas Warning,picName:<null or \"\"");
            return -1;
        }

        int atlasId = -1;
        if (!m_picAtlasMap.TryGetValue(picName, out atlasId))
        {
            GameLogger.LogError(string.Format("SpriteAtlasManager getAtlas Error,picName:{0}", picName));
            return -1;
        }

        return atlasId;
    }

    public UIAtlas getAtlas(int atlasId)
    {
        UIAtlas atlas = null;
        if (m_atlasMap.ContainsKey(atlasId))
        {
            atlas = m_atlasMap[atlasId];
        }
        else
        {
            atlas = ResourceManager.instance.Instantiate<UIAtlas>(atlasId);
        }

        return atlas;
    }

    /// <summary>
    /// ResourceManager is asked to free the id whether or not the atlas was in this map.
    /// </summary>
    public void FreeAtlas(int atlasId)
    {
        if (m_atlasMap.ContainsKey(atlasId))
        {
            m_atlasMap.Remove(atlasId);
        }
        ResourceManager.instance.FreeResource(atlasId);
    }
}
