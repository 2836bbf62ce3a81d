/*
 * Holds two XML-loaded tables keyed by integer id: per-fish follower settings and per-group
 * follower movement and attack settings. Each Parse clears its dictionary, reads every "item"
 * element into an item object, then closes the reader; each GetCfg returns the stored entry or
 * null. A fish item carries a group id that can be looked up in the group table, but neither class
 * calls the other, so the link exists only in the data. Skill lists come from JSON array
 * attributes and are turned into int arrays with LitJson.
 */
using LitJson;
using System.Collections.Generic;

public class BFFollowFishCfg
{
	private Dictionary<int, BFFollowFishCfgItem> m_dic;

	public BFFollowFishCfg()
	{
		m_dic = new Dictionary<int, BFFollowFishCfgItem>();
	}

    public void Parse(System.Xml.XmlTextReader rd)
    {
        // Clearing before reading lets a repeated Parse replace the table instead of merging into
        // it.
        m_dic.Clear();
        while (rd.Read())
        {
            if (rd.NodeType != System.Xml.XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            int id = XMLUtil.tryGetInt32(rd, "id", 0);
            int resId = XMLUtil.tryGetInt32(rd, "res", 0);
            string strDesc = XMLUtil.tryGetString(rd, "desc", string.Empty);
            string strHeadPic = XMLUtil.tryGetString(rd, "head_pic", string.Empty);
            int gene = XMLUtil.tryGetInt32(rd, "gene", 0);
            string strAiFile = XMLUtil.tryGetString(rd, "ai", string.Empty);
            int group = XMLUtil.tryGetInt32(rd, "group", 0);
            // These attributes must hold JSON arrays such as [101,102], which LitJson maps
            // directly to int[].
            int[] activeSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("active_skill"));
            int[] passvieSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("passive_skill"));
            // Dictionary.Add throws on a repeated id, so each fish id must appear only once in the
            // data.
            m_dic.Add(id,new BFFollowFishCfgItem(id, resId, strDesc, strHeadPic, gene, strAiFile, group, activeSkills, passvieSkills));

        }
        rd.Close();
    }

    public BFFollowFishCfgItem GetCfg(int fishId)
    {
        BFFollowFishCfgItem cfg = null;
        // TryGetValue leaves cfg null when the id is absent, so callers get null for unknown fish.
        m_dic.TryGetValue(fishId, out cfg);
        return cfg;
    }
}

public class BFFollowFishCfgItem
{
    public int id;
	public int resId;
	public string desc;
	public string headPic;
	public int gene;
	public string aiFile;
	public int groupId;
    public int[] activeSkills;
    public int[] passiveSkills;
    public BFFollowFishCfgItem(int id, int resId, string desc, string headPic, int gene, string aiFile, int groupId, int[] activeSkills, int[] passiveSkills)
	{
        this.id = id;
		this.resId = resId;
		this.desc = desc;
		this.headPic = headPic;
		this.gene = gene;
		this.aiFile = aiFile;
		this.groupId = groupId;
        this.activeSkills = activeSkills;
        this.passiveSkills = passiveSkills;
    }
}

public class BFFollowGroupCfg
{
	private Dictionary<int, BFFollowGroupCfgItem> m_dic;

	public BFFollowGroupCfg()
	{
		m_dic = new Dictionary<int, BFFollowGroupCfgItem>();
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
			string desc = XMLUtil.tryGetString(rd, "desc", string.Empty);
			// Most of the group's floats fall back to 1, but search_radius and max_away_dist fall
			// back to 0.
			float intervel = XMLUtil.tryGetFloat(rd, "intervel", 1f);
			// x_offset and y_offset each hold a pair written in the "(a,b)" form that ParseVector2
			// expects.
			UnityEngine.Vector2 offsetX = ParseVector2(XMLUtil.tryGetString(rd, "x_offset", string.Empty));
			UnityEngine.Vector2 offsetY = ParseVector2(XMLUtil.tryGetString(rd, "y_offset", string.Empty));
			float angularv = XMLUtil.tryGetFloat(rd, "angular_velocity", 1f);
			float maxDistToKing = XMLUtil.tryGetFloat(rd, "max_distance", 1f);
			float minDistToKing = XMLUtil.tryGetFloat(rd, "min_distance", 1f);
			float moveSpd = XMLUtil.tryGetFloat(rd, "move_speed", 1f);
			float attackSpd = XMLUtil.tryGetFloat(rd, "attack_speed", 1f);
			float backSpd = XMLUtil.tryGetFloat(rd, "back_speed", 1f);
			float attackRate = XMLUtil.tryGetFloat(rd, "rate", 1f);
			float attackRange = XMLUtil.tryGetFloat(rd, "attack_range", 1f);
			float attInterval = XMLUtil.tryGetFloat(rd, "att_interval", 1f);
			string aiFile = XMLUtil.tryGetString(rd, "ai", string.Empty);
			float searchRadius = XMLUtil.tryGetFloat(rd, "search_radius", 0);
			float maxAwayDist = XMLUtil.tryGetFloat(rd, "max_away_dist", 0);
			// Add throws on a repeated group id, which stops parsing before the reader is closed.
			m_dic.Add(id, new BFFollowGroupCfgItem(id, desc, intervel, offsetX, offsetY, angularv, maxDistToKing, minDistToKing,
				moveSpd, attackSpd, backSpd, attackRate, attackRange, attInterval, aiFile, searchRadius, maxAwayDist));
		}
		rd.Close();
	}

    /// <summary>
    /// 形如：(2,-3)
    /// </summary>
    private UnityEngine.Vector2 ParseVector2(string str)
    {
        // Drops the first and last characters, splits the rest on commas and needs exactly two
        // parts: "(2,-3)" becomes "2,-3" and then (2, -3). A part that fails float.TryParse leaves
        // that component at 0. Strings of two or fewer characters, or with a different number of
        // parts, give Vector2.zero.
        if (!string.IsNullOrEmpty(str) && str.Length > 2)
        {
            string sub = str.Substring(1, str.Length - 2);
            string[] values = sub.Split(',');
            if (values.Length == 2)
            {
                UnityEngine.Vector2 vct2 = UnityEngine.Vector2.zero;
                float.TryParse(values[0], out vct2.x);
                float.TryParse(values[1], out vct2.y);
                return vct2;
            }
        }

        //error
        return UnityEngine.Vector2.zero;
    }

    public BFFollowGroupCfgItem GetCfg(int groupId)
    {
        BFFollowGroupCfgItem cfg = null;
        // Returns null for a group id that was not in the data.
        m_dic.TryGetValue(groupId, out cfg);
        return cfg;
    }
}

public class BFFollowGroupCfgItem
{
	public int id;
	public string desc;
	public float intervel;
	public UnityEngine.Vector2 offsetX;
	public UnityEngine.Vector2 offsetY;
	public float angleSpeed;
	public float maxDistToKing;
	public float minDistToKing;
	public float moveSpd;
	public float attackSpd; //attack &flee speed
	public float backSpd;
	public float attackRate;
	public float attackRange;
	public float attackInterval;
	public string aiFile;
	public float searchRadius; // 搜寻鱼的半径范围	
	public float maxAwayDist; // 从中心点开始所允许的最大距离	

	public BFFollowGroupCfgItem(int id, string desc, float intervel, UnityEngine.Vector2 offsetX, UnityEngine.Vector2 offsetY,
		float angleSpeed, float maxDistToKing, float minDistToKing, float moveSpd, float attackSpd, float backSpd, float attackRate,
		float attackRange, float attackInterval, string aiFile, float searchRadius, float maxAwayDist)
	{
		this.id = id;
		this.desc = desc;
		this.intervel = intervel;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.angleSpeed = angleSpeed;
		this.maxDistToKing = maxDistToKing;
		this.minDistToKing = minDistToKing;
		this.moveSpd = moveSpd;
		this.attackSpd = attackSpd;
		this.backSpd = backSpd;
		this.attackRate = attackRate;
		this.attackRange = attackRange;
		this.attackInterval = attackInterval;
		this.aiFile = aiFile;

        this.searchRadius = searchRadius;
        this.maxAwayDist = maxAwayDist;
	}
}
