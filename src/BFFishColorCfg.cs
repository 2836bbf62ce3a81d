/*
 * Loads per-colour settings from XML items keyed by color_id. Each item holds two colours given as
 * JSON arrays and two JSON maps from fish id to material id. Lookups fall back to defaults when an
 * id or fish is absent: material 0, a white effect colour and a fixed HP colour.
 */
using System.Collections.Generic;
using System.Xml;
using LitJson;
using UnityEngine;

public class BFFishColorCfg {
  private Dictionary<int, Item> m_dic;

  public BFFishColorCfg() {
    m_dic = new Dictionary<int, Item>();
  }

  public void Parse(XmlTextReader rd) {
    
    m_dic.Clear();
    while (rd.Read()) {
      if (rd.NodeType != XmlNodeType.Element)
        continue;
      if (rd.Name != "item")
        continue;

      int id = XmlConvert.ToInt32(rd.GetAttribute("color_id"));
      Color effColor = ParseColor(rd.GetAttribute("eff_color"));
      Color hpColor = ParseColor(rd.GetAttribute("hp_color"));
      Dictionary<int, int> kingMats = ParseMat(rd.GetAttribute("big_mat"));
      Dictionary<int, int> followMats = ParseMat(rd.GetAttribute("small_mat"));

      // A repeated color_id keeps the first item and silently drops later ones, where the other
      // tables throw.
      if(m_dic.ContainsKey(id) == false) {
        m_dic.Add(id, new Item(effColor, hpColor, kingMats, followMats));
      }
    }
    rd.Close();
  }

  private Color ParseColor(string str) {
    Color res = Color.white;
    if(string.IsNullOrEmpty(str) == false) {
      JsonData textColor = JsonMapper.ToObject(str);
      // Expects a four-element JSON array of components from 0 to 255. Any other shape keeps
      // white, and a component that fails int.TryParse becomes 0. Example: [255,0,0,128] gives (1,
      // 0, 0, about 0.502).
      if(textColor != null && textColor.Count == 4) {
        int r, g, b;
        int a = 0;
        int.TryParse(textColor[0].ToString(), out r);
        int.TryParse(textColor[1].ToString(), out g);
        int.TryParse(textColor[2].ToString(), out b);
        int.TryParse(textColor[3].ToString(), out a);
        res = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
      }
    } return res;
  }

  private Dictionary<int, int> ParseMat(string str) {
    JsonData json = JsonMapper.ToObject(str);
    // Expects an array of objects with fish and mat fields. An empty array gives null, which the
    // getters treat as no materials, and a repeated fish id makes Dictionary.Add throw.
    if(json != null && json.Count > 0) {
      Dictionary<int, int> dic = new Dictionary<int, int>();
      for(int i = 0, imax = (int)json.Count; i < imax; ++i) {
        JsonData item = json[i];
        int fish = int.Parse(item["fish"].ToString());
        int mat = int.Parse(item["mat"].ToString());
        dic.Add(fish, mat);
      }
      return dic;
    } return null;
  }

  private Item GetCfgItem(int colorId) {
    Item item = null;
    m_dic.TryGetValue(colorId, out item);
    return item;
  }

  public int GetKingMat(int colorId, int fishId) {
    Item item = GetCfgItem(colorId);
    if(item != null && item.kingMats != null && item.kingMats.ContainsKey(fishId)) {
      return item.kingMats[fishId];
    } return 0;
  }

  public int GetFollowMat(int colorId, int fishId) {
    Item item = GetCfgItem(colorId);
    if(item != null && item.followMats != null && item.followMats.ContainsKey(fishId)) {
      return item.followMats[fishId];
    } return 0;
  }

  public Color GetEffColor(int colorId) {
    Item item = GetCfgItem(colorId);
    if(item != null) {
      return item.effColor;
    } return Color.white;
  }

  public Color GetHpColor(int colorId) {
    Item item = GetCfgItem(colorId);
    if(item != null) {
      return item.hpColor;
    } return new Color(0f, 223.0f / 255.0f, 1);
  }

  private class Item {
    public Color effColor;
    public Color hpColor;
    public Dictionary<int, int> kingMats;
    public Dictionary<int, int> followMats;

    public Item(Color effColor, Color hpColor, Dictionary<int, int> kingMats, Dictionary<int, int> followMats) {
      this.effColor = effColor;
      this.hpColor = hpColor;
      this.kingMats = kingMats;
      this.followMats = followMats;
    }
  }
}
