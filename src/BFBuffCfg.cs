/*
 * Reads buff definitions from the item elements of an XML reader into a dictionary keyed by
 * buff_id. Integer attributes are turned into the BuffType, BuffOverlayRule and SyncAtrType enums.
 * GetCfg returns the Item for an id, or null. Parse reads the reader to its end and closes it, so
 * each reader serves one call.
 */
using System.Collections.Generic;
using System.Xml;

public class BFBuffCfg {
    private Dictionary<int, Item> m_dic;

    public BFBuffCfg() {
        m_dic = new Dictionary<int, Item>();
    }
    public void Parse(XmlTextReader rd) {

        // Cleared so that parsing again replaces the previous table.
        m_dic.Clear();
        while (rd.Read()) {
            if (rd.NodeType != XmlNodeType.Element)
                continue;


            if (rd.Name != "item")
                continue;

            int id = XMLUtil.tryGetInt32(rd, "buff_id");
            string desc = XMLUtil.tryGetString(rd, "buff_desc");
            string icon = XMLUtil.tryGetString(rd, "buff_icon");
            int prefabId = XMLUtil.tryGetInt32(rd, "prefab_id");
            float prefabScale = XMLUtil.tryGetFloat(rd, "prefab_scale");
            // Integer codes are cast straight to the enums, so a code with no named member still
            // gives an enum value rather than an error.
            BuffType type = (BuffType)XMLUtil.tryGetInt32(rd, "buff_type");
            float duration = XMLUtil.tryGetFloat(rd, "duration");
            float delay = XMLUtil.tryGetFloat(rd, "delay");
            BuffOverlayRule rule = (BuffOverlayRule)XMLUtil.tryGetInt32(rd, "overlay_rule");
            float existTime = XMLUtil.tryGetFloat(rd, "exist_time");
            SyncAtrType atrType = (SyncAtrType)XMLUtil.tryGetInt32(rd, "atr_type");
            float atrValue = XMLUtil.tryGetFloat(rd, "atr_value");
            // This attribute goes through XmlConvert directly, so an item without cal_type makes
            // XmlConvert.ToInt32 throw.
            int valueType = System.Xml.XmlConvert.ToInt32(rd.GetAttribute("cal_type"));
            int particleId = XMLUtil.tryGetInt32(rd, "particle_id");
            int particleLayer = XMLUtil.tryGetInt32(rd, "particle_layer");

            // A repeated buff_id makes Dictionary.Add throw, which ends the parse before rd.Close
            // runs.
            m_dic.Add(id, new Item(id, desc, icon, type, duration, delay, rule, atrType, atrValue, valueType, particleId, particleLayer));
        }
        rd.Close();
    }

    /// <summary>
    /// Returns null for an id that was not loaded, so callers must check the result before using
    /// it.
    /// </summary>
    public Item GetCfg(int id) {
        Item cfg = null;
        m_dic.TryGetValue(id, out cfg);
        return cfg;
    }

    /// <summary>
    /// Holds one parsed row. Its fields are public and writable, and GetCfg hands out the same
    /// object each time, so changing a field changes it for every later lookup of that id.
    /// </summary>
    public class Item {
        public int id;
        public string desc;
        public string icon;
        public BuffType type;
        public float duration;
        public float delay;
        public BuffOverlayRule rule;
        public SyncAtrType atrType;
        public float atrValue;
        public int valueType;
        public int particleId;
        public int particleLayer;

        public Item(int id, string desc, string icon, BuffType type, float duration, float delay, BuffOverlayRule rule, SyncAtrType atrType, float atrValue, int valueType, int particleId, int particleLayer) {
            this.id = id;
            this.desc = desc;
            this.icon = icon;
            this.type = type;
            this.duration = duration;
            this.delay = delay;
            this.rule = rule;
            this.atrType = atrType;
            this.atrValue = atrValue;
            this.valueType = valueType;
            this.particleId = particleId;
            this.particleLayer = particleLayer;
        }
    }
}
