/*
 * Loads a per-level table from XML item elements into a dictionary keyed by the level attribute
 * and answers lookups by level. Parse must run before GetCfg can return anything.
 */
using System.Collections.Generic;
using System.Xml;

public class BFAvatarLevelCfg {
    private Dictionary<int, Item> m_dic = new Dictionary<int, Item>();

    public void Parse(XmlTextReader rd) {
        // Clearing first makes a repeated Parse replace the table instead of merging into it. A
        // level that appears twice in one file makes Dictionary.Add throw.
        m_dic.Clear();
        while (rd.Read()) {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            // XmlConvert.ToInt32 throws on a missing attribute, so every item needs all seven
            // attributes to load.
            int level = XmlConvert.ToInt32(rd.GetAttribute("level"));
            Item item = new Item();
            item.expMax = XmlConvert.ToInt32(rd.GetAttribute("exp"));
            item.hpMin = XmlConvert.ToInt32(rd.GetAttribute("min_hp"));
            item.hpMax = XmlConvert.ToInt32(rd.GetAttribute("max_hp"));
            item.atkMin = XmlConvert.ToInt32(rd.GetAttribute("min_damage"));
            item.atkMax = XmlConvert.ToInt32(rd.GetAttribute("max_damage"));
            item.spdMin = XmlConvert.ToInt32(rd.GetAttribute("min_speed"));
            item.spdMax = XmlConvert.ToInt32(rd.GetAttribute("max_speed"));
            m_dic.Add(level, item);
        }
        rd.Close();
    }

    public Item GetCfg(int level) {
        Item cfg = null;
        m_dic.TryGetValue(level, out cfg);
        return cfg;
    }

    public class Item {
        public int expMax;
        public int hpMin;
        public int hpMax;
        public int atkMin;
        public int atkMax;
        public int spdMin;
        public int spdMax;
    }
}
