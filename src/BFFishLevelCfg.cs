/*
 * Loads per-fish, per-level stat rows from an XML reader into an ordered list and answers lookups
 * by fish id and level. Parse has to run first: it replaces the list's contents and closes the
 * reader it was given. GetCfg looks for an exact level match and otherwise falls back to a lower
 * level. The scale, radius and hp getters all go through GetCfg and return a fixed default when no
 * row fits.
 */
using System.Collections.Generic;

public class BFFishLevelCfg
{
	/// <summary>
	/// Rows are kept in document order, and that order decides which row GetCfg's fallback scan
	/// picks.
	/// </summary>
	private List<BFFishLevelCfgItem> m_list;

	public BFFishLevelCfg()
	{
		this.m_list = new List<BFFishLevelCfgItem>();
	}

	public void Parse(System.Xml.XmlTextReader rd)
	{
		// Clearing first means a second Parse replaces the rows rather than appending to them.
		this.m_list.Clear();
		while (rd.Read())
		{
			if (rd.NodeType != System.Xml.XmlNodeType.Element)
				continue;

			if (rd.Name != "item")
				continue;

			int fishId = XMLUtil.tryGetInt32(rd, "fish_id", 0);
			int fishLvl = XMLUtil.tryGetInt32(rd, "level", 0);
			int gene = XMLUtil.tryGetInt32(rd, "gene", 0);
			int hp = XMLUtil.tryGetInt32(rd, "hp", 0);
			int mp = XMLUtil.tryGetInt32(rd, "mp", 0);
			int mpRcrRate = XMLUtil.tryGetInt32(rd, "mp_recoverrate", 0);
			int damage = XMLUtil.tryGetInt32(rd, "damage", 0);
			float rate = XMLUtil.tryGetFloat(rd, "rate", 0);
			// Scale is the only field in this row with a fallback of 1 instead of 0, which matches
			// GetFishScale's default.
			float scale = XMLUtil.tryGetFloat(rd, "prefab_size", 1f);
			float radius = XMLUtil.tryGetFloat(rd, "radius", 0);

			this.m_list.Add(new BFFishLevelCfgItem(fishId, fishLvl, gene, hp, mp, mpRcrRate, damage, rate, scale, radius));
		}
		rd.Close();
	}

	public BFFishLevelCfgItem GetCfg(int fishId, int fishLevel)
	{
		BFFishLevelCfgItem cfg = this.m_list.Find(item => (item.fishId == fishId && item.level == fishLevel));
		if (cfg == null) // 没找到就找等级低一点的
		{
			// Scans from the end and takes the first row of this fish whose level is not above the
			// request. That is the last such row in file order, not necessarily the highest level.
			// Example: fish 3 is listed at levels 1, 2 and 5, in that order; asking for level 4
			// skips 5 and returns level 2. The result is null if the fish has no row at or below
			// the level.
			for (int i = this.m_list.Count - 1; i >= 0; i--)
			{
				BFFishLevelCfgItem item = this.m_list[i];
				if (item.fishId == fishId && item.level <= fishLevel)
				{
                    cfg = item;
					break;
				}
			}
		}
		return cfg;
	}

	public float GetFishScale(int fishId, int fishLevel)
    {
        // A scale of 1.0 leaves the model at unit size when no row matches.
        float fScale = 1.0f;
        BFFishLevelCfgItem levelCfg = GetCfg(fishId, fishLevel);
        if (levelCfg != null)
            fScale = levelCfg.scale;

        return fScale;
    }

    public float GetFishRadius(int fishId, int fishLevel)
    {
        float fRadius = default(float);
        BFFishLevelCfgItem levelCfg = GetCfg(fishId, fishLevel);
        if (levelCfg != null)
            fRadius = levelCfg.radius;

        return fRadius;
    }

    public int GetFishHp(int fishId, int fishLevel)
    {
        int nHp = default(int);
        BFFishLevelCfgItem cfg = GetCfg(fishId, fishLevel);
        if (cfg != null)
            nHp = cfg.hp;

        return nHp;
    }
}

public class BFFishLevelCfgItem
{
	public int fishId;
	public int level;
	public int gene;
	public int hp;
	public int mp;
	public int mpRecoverRate;
	public int damage;
	public float attRate;
	public float scale;
	public float radius;

    public BFFishLevelCfgItem(int fishId, int level, int gene, int hp, int mp, int mpRecoverRate, int damage, float attRate, float scale, float radius)
	{
		this.fishId = fishId;
		this.level = level;
		this.gene = gene;
		this.hp = hp;
		this.mp = mp;
		this.mpRecoverRate = mpRecoverRate;
		this.attRate = attRate;
		this.damage = damage;
		this.scale = scale;
		this.radius = radius;
    }
}
