/*
 * Loads neutral monster settings from XML into a dictionary keyed by id; GetCfg returns the
 * matching entry or null. Each item carries a name, type, hp, an integer move speed, a prefab id
 * and scale, a radius, hit and attack-animation times, and active and passive skill id arrays. The
 * skill arrays are read from JSON attributes with LitJson. Parse clears the table before reading
 * and closes the reader when done.
 */
using System.Collections.Generic;
using LitJson;

public class BFNeutralMonsterCfg
{
    private Dictionary<int, BFNeutralMonsterItemCfg> m_dic;

    public BFNeutralMonsterCfg()
    {
        m_dic = new Dictionary<int, BFNeutralMonsterItemCfg>();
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
            string name = XMLUtil.tryGetString(rd, "monster_name", string.Empty);
            int type = XMLUtil.tryGetInt32(rd, "type", 0);
            int hp = XMLUtil.tryGetInt32(rd, "hp", 0);
            // Move speed is held as an int here, unlike the float speeds in the king and follower
            // tables.
            int moveSpeed = XMLUtil.tryGetInt32(rd, "move_speed", 0);
            int prefabId = XMLUtil.tryGetInt32(rd, "prefab_id", 0);
            // prefab_size falls back to 0 here, whereas the fish level table falls back to 1.
            float prefabScale = XMLUtil.tryGetFloat(rd, "prefab_size", 0);
            float radius = XMLUtil.tryGetFloat(rd, "radius", 0);
            float hitTime = XMLUtil.tryGetFloat(rd, "hit_time", 0);
            float attAniTime = XMLUtil.tryGetFloat(rd, "att_ani_max_time", 0);
            int[] activeSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("active_skill"));
            int[] passvieSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("passive_skill"));
            // Add throws on a repeated monster id.
            m_dic.Add(id, new BFNeutralMonsterItemCfg(id, name, type, hp, moveSpeed, prefabId, prefabScale, radius, hitTime, attAniTime, activeSkills, passvieSkills));
        }
        rd.Close();
    }

    public BFNeutralMonsterItemCfg GetCfg(int id)
    {
        BFNeutralMonsterItemCfg cfg = null;
        m_dic.TryGetValue(id, out cfg);
        return cfg;
    }
}

public class BFNeutralMonsterItemCfg
{
    public int id;
    public string name;
    public int type;
    public int hp;
    public int moveSpd;
    public int prefabId;
    public float prefabScale;
    public float radius;
    public float hitTime;
    public float attAniMaxTime;
    public int[] activeSkills;
    public int[] passiveSkills;

    public BFNeutralMonsterItemCfg(int id, string name, int type, int hp, int moveSpd, int prefabId, float prefabScale, float radius, float hitTime, float attAniTime, int[] activeSkills, int[] passiveSkills)
	{
		this.id = id;
		this.name = name;
		this.type = type;
		this.hp = hp;
		this.moveSpd = moveSpd;
		this.prefabId = prefabId;
		this.prefabScale = prefabScale;
		this.radius = radius;
		this.hitTime = hitTime;
		// The constructor's attAniTime parameter fills the attAniMaxTime field.
		this.attAniMaxTime = attAniTime;
        this.activeSkills = activeSkills;
        this.passiveSkills = passiveSkills;
    }
}
