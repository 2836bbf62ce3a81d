/*
 * Loads map (gate) settings from XML into a dictionary keyed by gate_id; GetMapCfg returns the
 * matching entry or null. Vector attributes are JSON arrays read by ParseVector2 and ParseVector3,
 * which fall back to zero vectors. Scalar attributes have their own defaults, such as 60 for round
 * time, 5 for revive time and -30 for camera x.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class BFMapCfg
{
	private Dictionary<int, BFMapCfgItem> m_dic;

	public BFMapCfg()
	{
		m_dic = new Dictionary<int, BFMapCfgItem>();
	}

    public void Parse(System.Xml.XmlTextReader rd)
    {
        m_dic.Clear();
        while (rd.Read())
        {
            if (rd.NodeType != System.Xml.XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            // The dictionary key comes from the gate_id attribute, not from an id attribute.
            int id = XMLUtil.tryGetInt32(rd, "gate_id", 0);
            int type = XMLUtil.tryGetInt32(rd, "type", 0);
            string name = XMLUtil.tryGetString(rd, "name", string.Empty);
            int resId = XMLUtil.tryGetInt32(rd, "prefab_id", 0);
            // size and scale expect two-element JSON arrays and pos expects three; any other
            // length gives a zero vector.
            Vector2 size = ParseVector2(XMLUtil.tryGetString(rd, "size", string.Empty));
            Vector3 pos = ParseVector3(XMLUtil.tryGetString(rd, "pos", string.Empty));
            Vector2 scale = ParseVector2(XMLUtil.tryGetString(rd, "scale", string.Empty));
            float gameTime = XMLUtil.tryGetFloat(rd, "single_round_time", 60f);
            int reviveTime = XMLUtil.tryGetInt32(rd, "revive_time", 5);
            float camPosX = XMLUtil.tryGetFloat(rd, "camera_pos_x", -30f);
            float fishPosX = XMLUtil.tryGetFloat(rd, "fish_pos_x", 0f);
            // Add throws on a repeated gate_id.
            m_dic.Add(id, new BFMapCfgItem(id, type, name, resId, size, pos, scale, gameTime, reviveTime, camPosX, fishPosX));
        }
        rd.Close();
    }

    private Vector2 ParseVector2(string str)
    {
        Vector2 v = Vector2.zero;
        if (!string.IsNullOrEmpty(str))
        {
            JsonData jData = JsonMapper.ToObject(str);
            // Exactly two entries are needed: "[1.5,2]" gives (1.5, 2). Each number is read back
            // from its text through float.TryParse, so an entry that fails to parse becomes 0.
            if (jData != null && jData.Count == 2)
            {
                float x = 0;
                float y = 0;
                float.TryParse(jData[0].ToString(), out x);
                float.TryParse(jData[1].ToString(), out y);
                v = new Vector2(x, y);
            }
        }
        return v;
    }

    private Vector3 ParseVector3(string str)
    {
        Vector3 v = Vector3.zero;
        if (!string.IsNullOrEmpty(str))
        {
            JsonData jData = JsonMapper.ToObject(str);
            // Works like ParseVector2 but needs exactly three entries: "[0,-2,5]" gives (0, -2,
            // 5).
            if (jData != null && jData.Count == 3)
            {
                float x, y;
                float z = 0;
                float.TryParse(jData[0].ToString(), out x);
                float.TryParse(jData[1].ToString(), out y);
                float.TryParse(jData[2].ToString(), out z);
                v = new Vector3(x, y, z);
            }
        }
        return v;
    }

    public BFMapCfgItem GetMapCfg(int mapId)
    {
        BFMapCfgItem cfg = null;
        m_dic.TryGetValue(mapId, out cfg);
        return cfg;
    }
}

public class BFMapCfgItem
{
	public int id;
	public int type;
	public string name;
	public int resId;
	public Vector2 size;
	public Vector3 pos;
	public Vector2 scale;
	public float gameTime;
	public int reviveTime;
	public float camPosX;
	public float fishPosX;

    public BFMapCfgItem(int id, int type, string name, int resId, Vector2 size, Vector3 pos, Vector2 scale, float gameTime, int reviveTime, float camPosX, float fishPosX)
	{
		this.id = id;
		this.type = type;
		this.name = name;
		this.resId = resId;
		this.size = size;
		this.pos = pos;
		this.scale = scale;
		this.gameTime = gameTime;
		this.reviveTime = reviveTime;
		this.camPosX = camPosX;
        this.fishPosX = fishPosX;
    }
}
