/*
 * Loads neutral unit settings from XML into a dictionary keyed by id. Each unit has a name, a
 * prefab id, an attract radius and a swallow radius; GetCfg returns the matching entry or null.
 */
using System.Collections.Generic;

public class BFNeutralUnitCfg
{
	private Dictionary<int, BFNeutralUnitItemCfg> m_dic;

	public BFNeutralUnitCfg()
	{
		m_dic = new Dictionary<int, BFNeutralUnitItemCfg>();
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

			int id = XMLUtil.tryGetInt32(rd, "id", 0);
			string name = XMLUtil.tryGetString(rd, "neutral_unit_name", string.Empty);
			int resId = XMLUtil.tryGetInt32(rd, "prefab_id", 0);
			// The attract_radius attribute is stored in the item's radius field.
			float radius = XMLUtil.tryGetFloat(rd, "attract_radius", 0);
			float swallowRadius = XMLUtil.tryGetFloat(rd, "swallow_radius", 0);
			// Add throws on a repeated unit id.
			m_dic.Add(id, new BFNeutralUnitItemCfg(id, name, resId, radius, swallowRadius));
		}
		rd.Close();
	}

	public BFNeutralUnitItemCfg GetCfg(int neutralId)
	{
		BFNeutralUnitItemCfg cfg = null;
		m_dic.TryGetValue(neutralId, out cfg);
		return cfg;
	}
}

public class BFNeutralUnitItemCfg
{
	public int id;
	public int resId;
	public string name;
	public float radius;
	public float swallowRadius; //吞噬中立生物要求的半径

    /// <summary>
    /// Takes name before resId, which differs from the field order, so pass arguments in the order
    /// of this signature.
    /// </summary>
    public BFNeutralUnitItemCfg(int id, string name,int resId, float radius, float swallowRadius)
	{
		this.id = id;
		this.resId = resId;
		this.name = name;
		this.radius = radius;
		this.swallowRadius = swallowRadius;
    }
}
