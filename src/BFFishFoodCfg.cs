/*
 * Maps food ids to BFFishFoodItemCfg rows parsed from XML item elements. Parse clears the table
 * first, and GetCfg returns null for an unknown id.
 */
using System.Collections.Generic;
using LitJson;
using System.Xml;
using UnityEngine;

public class BFFishFoodCfg {
  private Dictionary<int, BFFishFoodItemCfg> m_dic;

  public BFFishFoodCfg() {
    m_dic = new Dictionary<int, BFFishFoodItemCfg>();
  }

  public void Parse(XmlTextReader rd) {
    
    m_dic.Clear();
    while (rd.Read()) {
      if (rd.NodeType != XmlNodeType.Element)
        continue;
      if (rd.Name != "item")
        continue;

      int id = XMLUtil.tryGetInt32(rd, "id");
      int resId = XMLUtil.tryGetInt32(rd, "res");
	  string desc = XMLUtil.tryGetString(rd, "desc");
	  int score = XMLUtil.tryGetInt32(rd, "score");
	  float radius = XMLUtil.tryGetFloat(rd, "radius");

      // A repeated id throws from Dictionary.Add, which skips the rd.Close call below.
      m_dic.Add(id, new BFFishFoodItemCfg(id, resId, desc, score, radius));
    }
    rd.Close();
  }
  
  /// <summary>
  /// 取得鱼食配置表
  /// </summary>
  public BFFishFoodItemCfg GetCfg(int foodId) {
    BFFishFoodItemCfg cfg = null;
    m_dic.TryGetValue(foodId, out cfg);
    return cfg;
  }
}
