/*
 * Maps a character type id to a name and a list of attribute codes, one per level, all loaded from
 * XML. GetAtrType turns a 1-based level into the matching code, cast to SyncAtrType. It returns
 * None when the type is unknown or the level is past the end of the list.
 */
using System.Collections.Generic;
using System.Xml;

public class BFKingCharacterCfg
{
    private Dictionary<int, Item> m_dic;

    public BFKingCharacterCfg()
    {
        m_dic = new Dictionary<int, Item>();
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

            // XmlConvert.ToInt32 throws if the type attribute is missing or is not an integer.
            int type = XmlConvert.ToInt32(rd.GetAttribute("type"));
            Item character = new Item();
            character.name = rd.GetAttribute("name");
            string strAtrUp = rd.GetAttribute("atr_up");
            // Drops the first and last characters and splits the rest on commas, so "(4,2,7)"
            // gives {4, 2, 7}; int.Parse throws on any part that is not an integer.
            string[] arr = strAtrUp.Substring(1, strAtrUp.Length - 2).Split(',');
            character.atrUp = new int[arr.Length];
            for (int i = 0, imax = character.atrUp.Length; i < imax; i++)
            {
                character.atrUp[i] = int.Parse(arr[i]);
            }

            // Add throws on a repeated type id.
            m_dic.Add(type, character);
        }
        rd.Close();
    }

    public Item GetCfg(int id)
    {
        Item item = null;
        m_dic.TryGetValue(id, out item);
        return item;
    }

    public SyncAtrType GetAtrType(int id, int level)
    {
        Item cfg = GetCfg(id);
        // Levels count from 1: with three codes, level 3 reads atrUp[2] and level 4 returns None.
        if (cfg != null && cfg.atrUp != null && level <= cfg.atrUp.Length)
            return (SyncAtrType)cfg.atrUp[level - 1];

        return SyncAtrType.None;
    }

    public class Item
    {
        public string name;
        public int[] atrUp;
    }
}
