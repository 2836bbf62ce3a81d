/*
 * Parses bullet definitions from XML item elements into a dictionary keyed by id, clearing earlier
 * entries first. GetCfg hands back the BFBulletCfgItem for an id, or null when it is absent.
 */
using System.Collections.Generic;
using System.Xml;

public class BFBulletCfg {
    private Dictionary<int, BFBulletCfgItem> m_dic;

    public BFBulletCfg() {
        m_dic = new Dictionary<int, BFBulletCfgItem>();
    }

    public void Parse(XmlTextReader rd) {

        m_dic.Clear();
        while (rd.Read()) {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            int id = XMLUtil.tryGetInt32(rd, "id");
            string desc = XMLUtil.tryGetString(rd, "desc");
            int prefabId = XMLUtil.tryGetInt32(rd, "prefab_id");
            float radius = XMLUtil.tryGetFloat(rd, "bullet_radius");
            float blastRange = XMLUtil.tryGetFloat(rd, "blast_radius");
            int blastParticle = XMLUtil.tryGetInt32(rd, "blast_particle");
            // The prefab_id attribute ends up in BFBulletCfgItem.resId and blast_radius in
            // blastRange. A duplicate id throws from Dictionary.Add.
            m_dic.Add(id, new BFBulletCfgItem(id, desc, prefabId, radius, blastRange, blastParticle));
        }
        rd.Close();
    }

    public BFBulletCfgItem GetCfg(int id) {
        BFBulletCfgItem cfg = null;
        m_dic.TryGetValue(id, out cfg);
        return cfg;
    }
}
