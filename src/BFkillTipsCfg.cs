/*
 * Loads kill-count tip texts from XML into a list and returns the tip for an exact kill count.
 */
using System.Collections.Generic;
using System.Xml;

public class BFkillTipsCfg
{
    private List<Item> m_list;

    public BFkillTipsCfg()
    {
        m_list = new List<Item>();
    }

    public void Parse(XmlTextReader rd)
    {
        m_list.Clear();
        while (rd.Read())
        {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            // XmlConvert.ToInt32 throws if kill_times is missing or is not an integer.
            int times = XmlConvert.ToInt32(rd.GetAttribute("kill_times"));
            string tips = rd.GetAttribute("kill_tips");
            m_list.Add(new Item(times, tips));
        }
        rd.Close();
    }

    public Item GetCfgItem(int times)
    {
        // Returns the first item with that count, or null; a later duplicate of the same count is
        // never found.
        return m_list.Find(t => t.times == times);
    }

    public class Item
    {
        public int times;
        public string tips;

        public Item(int times, string tips)
        {
            this.times = times;
            this.tips = tips;
        }
    }
}
