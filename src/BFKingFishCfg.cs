/*
 * Loads king-fish settings from XML into a dictionary keyed by id; GetKingCfg returns the matching
 * entry or null. Each item holds display text, resource and skin ids, the follower fish id and
 * count, an AI file name, timing and speed values, and skill id arrays parsed from JSON
 * attributes. ParseColor turns a JSON array of four 0–255 numbers into a Unity Color.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using LitJson;

public class BFKingFishCfg
{
    private Dictionary<int, BFKingFishCfgItem> m_dic;

    public BFKingFishCfg()
    {
        m_dic = new Dictionary<int, BFKingFishCfgItem>();
    }

    public void Parse(XmlTextReader rd)
    {
        m_dic.Clear();
        while (rd.Read())
        {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            int id = XMLUtil.tryGetInt32(rd, "id", 0);
            string strDesc = XMLUtil.tryGetString(rd, "desc", string.Empty);
            string strHeadPic = XMLUtil.tryGetString(rd, "head_pic", string.Empty);
            int resId = XMLUtil.tryGetInt32(rd, "res", 0);
            int skinResId = XMLUtil.tryGetInt32(rd, "skin_res", 0);
            // Gives the follower fish id and how many followers there are; both fall back to 0.
            int followId = XMLUtil.tryGetInt32(rd, "follow_id", 0);
            int followNum = XMLUtil.tryGetInt32(rd, "follow_num", 0);
            string strAiFile = XMLUtil.tryGetString(rd, "ai", string.Empty);
            float intervel = XMLUtil.tryGetFloat(rd, "intervel", 0);
            float hitTime = XMLUtil.tryGetFloat(rd, "hit_time", 0);
            float attAniTime = XMLUtil.tryGetFloat(rd, "att_ani_max_time", 0);
            float baseSpd = XMLUtil.tryGetFloat(rd, "move_speed", 0);
            // LitJson maps these JSON array attributes, such as [1,2], directly to int[].
            int[] activeSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("active_skill"));
            int[] passvieSkills = JsonMapper.ToObject<int[]>(rd.GetAttribute("passive_skill"));

            // Add throws on a repeated id, so each king fish must appear only once.
            m_dic.Add(id,
                new BFKingFishCfgItem(id, strDesc, strHeadPic, resId, skinResId, followId,
                    followNum, strAiFile, intervel, hitTime, attAniTime, baseSpd, activeSkills, passvieSkills));
        }
        rd.Close();
    }

    private Color ParseColor(string str)
    {
        // White is returned for an empty string, or for JSON that does not hold exactly four
        // entries.
        Color color = Color.white;
        if (!string.IsNullOrEmpty(str))
        {
            JsonData jData = JsonMapper.ToObject(str);
            if (jData != null && jData.Count == 4)
            {
                int r, g, b;
                int a = 0;
                // Each entry is read back from its text form, and an entry that fails int.TryParse
                // counts as 0.
                int.TryParse(jData[0].ToString(), out r);
                int.TryParse(jData[1].ToString(), out g);
                int.TryParse(jData[2].ToString(), out b);
                int.TryParse(jData[3].ToString(), out a);
                // Dividing by 255f maps each channel into Unity's 0–1 range: [255,128,0,255] gives
                // (1, about 0.502, 0, 1).
                color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
            }
        }
        return color;
    }

    public BFKingFishCfgItem GetKingCfg(int kingFishId)
    {
        BFKingFishCfgItem cfg = null;
        m_dic.TryGetValue(kingFishId, out cfg);
        return cfg;
    }
}

public class BFKingFishCfgItem
{
    public int fishId;
    public string desc;
    public string headPic;
    public int resId;
    public int skinResId;
    public int followFishId;
    public int followFishNum;
    public string aiFile;
    public float intervel;
    public float hitTime;
    public float attAniMaxTime;
    public float baseSpeed;
    public int[] activeSkills;
    public int[] passiveSkills;

    public BFKingFishCfgItem(int fishId, string desc, string headPic, int resId, int skinResId, 
        int followFishId, int followFishNum, string aiFile, float intervel, float hitTime, float attAniMaxTime, float baseSpeed, int[] activeSkills, int[] passiveSkills)
	{
		this.fishId = fishId;
		this.desc = desc;
		this.headPic = headPic;
		this.resId = resId;
		this.skinResId = skinResId;
		this.followFishId = followFishId;
		this.followFishNum = followFishNum;
		this.aiFile = aiFile;
		this.intervel = intervel;
		this.hitTime = hitTime;
		this.attAniMaxTime = attAniMaxTime;
		this.baseSpeed = baseSpeed;
        this.activeSkills = activeSkills;
        this.passiveSkills = passiveSkills;
    }

}
