/*
 * Holds one instance of each configuration table and loads them all from XML on the first Init
 * call. Each table's source is read through XMLUtil.GetUnessentialXmlCfgByReader, and the reader
 * is handed to that table's Parse. Init runs the loaders in a fixed order and ends with the skill
 * manager's ReadCfg. Read-only properties expose the loaded tables. Callers reach the manager
 * through the lazily created static instance, and every table property is null until Init has run.
 */
using LitJson;

public class BFCfgMgr {
  /// <summary>
  /// Created on first access of instance, without any locking.
  /// </summary>
  private static BFCfgMgr s_instance;

  /// <summary>
  /// Set before parsing starts, so Init does its work at most once per manager, even if a parser
  /// throws partway through.
  /// </summary>
  private bool m_inited;

    /// <summary>
    /// 空军配置文件
    /// </summary>
    BFKingFishCfg m_kingFishCfg;

    /// <summary>
    /// 地图配置文件
    /// </summary>
    BFMapCfg m_mapCfg;

    /// <summary>
    /// 鱼食配置文件
    /// </summary>
    BFFishFoodCfg m_fishFoodCfg;

    /// <summary>
    /// 小弟配置文件
    /// </summary>
    BFFollowFishCfg m_followFishCfg;

    BFFollowGroupCfg m_followGroupCfg;

    /// <summary>
    /// 鱼等级配置文件
    /// </summary>
    BFFishLevelCfg m_fishLevelCfg;

    BFNeutralUnitCfg m_neutralUnitCfg;

    BFFishColorCfg m_fishColorCfg;

    BFNeutralMonsterCfg m_neutralMonsterCfg;

    BFBuffCfg m_buffCfg;

    /// <summary>
    /// 击杀说明文件
    /// </summary>
    BFkillTipsCfg m_killTipsCfg;

    /// <summary>
    /// 道具掉落表
    /// </summary>
    BFBuffDropCfg m_buffDropCfg;

    BFBulletCfg m_bulletCfg;

    /// <summary>
    /// 玩家头像等级
    /// </summary>
    BFAvatarLevelCfg m_avatarLevelCfg;

    /// <summary>
    /// 身价配置
    /// </summary>
    BFKingCharacterCfg m_kingCharacterCfg;

    public BFCfgMgr() {
        m_inited = false;
    }

    /// <summary>
    /// 配置初始化
    /// </summary>
    public void Init() {
        // The flag is raised before the first parser runs. An exception from any table therefore
        // leaves the later tables unloaded and their properties null, and calling Init again does
        // not retry.
        if(m_inited == false) {
            m_inited = true;
            // BFParamCfg is parsed through a static method and keeps no field here, so this
            // manager has no accessor for it.
            ParseParamCfg();
            ParseKingFishCfg();
            ParseMapCfg();
            ParseFishFoodCfg();
            ParseFollowFishCfg();
            ParseFollowGroupCfg();
            ParseFishLevelCfg();
            ParseNeutralUnitCfg();
            ParseFishColorCfg();
            ParseNeutralMonsterCfg();
            ParseBuffCfg();
            ParseKillTipsCfg();
            ParseBuffDropCfg();
            ParseBulletCfg();
            ParseAvatarLevelCfg();
            ParseKingCharacterCfg();
            // Skill configuration is read last, after every table above has been loaded.
            CSkill.CSkillMgr.instance.ReadCfg();
        }
    }

  private void ParseParamCfg() {
    BFParamCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfParamCfg"));
  }

  /// <summary>
  /// 解析空军配置表
  /// </summary>
  private void ParseKingFishCfg() {
    // Each loader builds a new table object, so a table is replaced rather than appended to. The
    // string passed to the XML helper selects which source is read.
    m_kingFishCfg = new BFKingFishCfg();
    m_kingFishCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfKingFishCfg"));
  }

  /// <summary>
  /// 解析地图配置表
  /// </summary>
  private void ParseMapCfg() {
    m_mapCfg = new BFMapCfg();
    m_mapCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfMapCfg"));
  }

  /// <summary>
  /// 解析鱼食配置表
  /// </summary>
  private void ParseFishFoodCfg() {
    m_fishFoodCfg = new BFFishFoodCfg();
    m_fishFoodCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfFishFoodCfg"));
  }

  /// <summary>
  /// 解析小弟配置表
  /// </summary>
  private void ParseFollowFishCfg() {
    m_followFishCfg = new BFFollowFishCfg();
    m_followFishCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfFollowFishCfg"));
  }

  private void ParseFollowGroupCfg() {
    m_followGroupCfg = new BFFollowGroupCfg();
    m_followGroupCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfFollowGroupCfg"));
  }
  
  /// <summary>
  /// 解析鱼等级配置表
  /// </summary>
  private void ParseFishLevelCfg() {
    m_fishLevelCfg = new BFFishLevelCfg();
    m_fishLevelCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfFishLevelCfg"));
  }

  private void ParseNeutralUnitCfg() {
    m_neutralUnitCfg = new BFNeutralUnitCfg();
    m_neutralUnitCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfNeutralUnitCfg"));
  }

  private void ParseFishColorCfg() {
    m_fishColorCfg = new BFFishColorCfg();
    // The key strings do not all follow the class names. This key, and the kill tips, buff drop,
    // bullet, avatar level and king character keys, lack the bf prefix, so renaming a class does
    // not change which source is read.
    m_fishColorCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("fishColorCfg"));
  }

  private void ParseNeutralMonsterCfg() {
    m_neutralMonsterCfg = new BFNeutralMonsterCfg();
    m_neutralMonsterCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfNeutralMonsterCfg"));
  }

  private void ParseBuffCfg() {
    m_buffCfg = new BFBuffCfg();
    m_buffCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bfBuffCfg"));
  }

    /// <summary>
    /// 解析击杀说明配置表
    /// </summary>
    private void ParseKillTipsCfg() {
        m_killTipsCfg = new BFkillTipsCfg();
        m_killTipsCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("killTipsCfg"));
    }

    /// <summary>
    /// 解析道具掉落配置表
    /// </summary>
    private void ParseBuffDropCfg() {
        m_buffDropCfg = new BFBuffDropCfg();
        m_buffDropCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("buffDropCfg"));
    }

    private void ParseBulletCfg() {
        m_bulletCfg = new BFBulletCfg();
        m_bulletCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("bulletCfg"));
    }

    /// <summary>
    /// 解析玩家头像等级配置
    /// </summary>
    private void ParseAvatarLevelCfg() {
        m_avatarLevelCfg = new BFAvatarLevelCfg();
        m_avatarLevelCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("avatarLevelCfg"));
    }

    /// <summary>
    /// 解析身价配置
    /// </summary>
    private void ParseKingCharacterCfg() {
        m_kingCharacterCfg = new BFKingCharacterCfg();
        m_kingCharacterCfg.Parse(XMLUtil.GetUnessentialXmlCfgByReader("kingCharacterCfg"));
    }

    public static BFCfgMgr instance{
    // Lazy creation only constructs the manager and does not call Init, so the tables stay null
    // until Init is called explicitly.
    get{if(s_instance == null) s_instance = new BFCfgMgr(); return s_instance; }
  }

  /// <summary>
  /// Each accessor returns the table object created by Init, or null before Init; none of them
  /// triggers loading.
  /// </summary>
  public BFKingFishCfg kingFishCfg{get{return m_kingFishCfg;}}
  public BFMapCfg mapCfg{get{return m_mapCfg;}}
  public BFFishFoodCfg fishFoodCfg{get{return m_fishFoodCfg;}}
  public BFFollowFishCfg followFishCfg{get{return m_followFishCfg;}}
  public BFFollowGroupCfg followGroupCfg{get{return m_followGroupCfg;}}
  public BFFishLevelCfg fishLevelCfg{get{return m_fishLevelCfg;}}
  public BFNeutralUnitCfg neutralUnitCfg{get{return m_neutralUnitCfg;}}
  public BFFishColorCfg fishColorCfg{get{return m_fishColorCfg;}}
  public BFNeutralMonsterCfg neutralMonsterCfg{get{return m_neutralMonsterCfg;}}
  public BFBuffCfg buffCfg{get{return m_buffCfg;}}
  public BFkillTipsCfg killTipsCfg{get{return m_killTipsCfg;}}
  public BFBuffDropCfg buffDropCfg{get{return m_buffDropCfg;}}
  public BFBulletCfg bulletCfg{get{return m_bulletCfg;}}
  public BFAvatarLevelCfg avatarLevelCfg{get{return m_avatarLevelCfg;}}
  public BFKingCharacterCfg kingCharacterCfg{get{return m_kingCharacterCfg;}}
}
