/*
 * Builds a lookup of drop definitions keyed by id from the item elements of an XML reader. Each
 * entry is stored as a BFBuffDropCfgItem that also carries a buff_id value. GetCfg returns null
 * for ids that were not loaded.
 */
using System.Collections.Generic;
using System.Xml;

public class BFBuffDropCfg {
    private Dictionary<int, BFBuffDropCfgItem> m_dic;

    public BFBuffDropCfg() {
        m_dic = new Dictionary<int, BFBuffDropCfgItem>();
    }
    public void Parse(XmlTextReader rd) {
        // The dictionary is not cleared here. A second Parse adds to the existing entries and
        // throws on any id already present.
        while (rd.Read()) {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            int id = XMLUtil.tryGetInt32(rd, "id");
            string desc = XMLUtil.tryGetString(rd, "desc");
            int prefabId = XMLUtil.tryGetInt32(rd, "prefab_id");
            float prefabScale = XMLUtil.tryGetFloat(rd, "prefab_scale");
            float radius = XMLUtil.tryGetFloat(rd, "radius");
            float existTime = XMLUtil.tryGetFloat(rd, "exist_time");
            int buffId = XMLUtil.tryGetInt32(rd, "buff_id");

            m_dic.Add(id, new BFBuffDropCfgItem(id, desc, prefabId, prefabScale, radius, existTime, buffId));
        }
        rd.Close();
    }


    public BFBuffDropCfgItem GetCfg(int id) {
        BFBuffDropCfgItem cfg = null;
        m_dic.TryGetValue(id, out cfg);
        return cfg;
    }
}
