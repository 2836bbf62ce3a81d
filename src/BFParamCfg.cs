/*
 * Reads key/value rows from XML into static fields, so the values are global for the whole
 * process. Only five keys are recognised, and unknown keys are skipped. Nothing is reset, so a
 * field whose key does not appear keeps its initial or earlier value.
 */
using System.Xml;

public class BFParamCfg
{
    //生物相关表达式中的flee, move, attack...此部分数据之间的锁步时间间隔
    public static float LogicFrameRate = 0.1f;
    //目前无尽模式下,主角大小达到此值,摄像机镜头会拉远,AI表达式会中断,角色设置为无敌
    public static float CameraViewAddedValue = 6;
    public static int ChatCacheMaxLimit;
    //当前鱼大小达到此值，则开始解锁新被动技能
    public static float UnlockPassiveSkillCnt = 5;
    public static float HighLadderQuitPeriod;
    public static float HighLadderBanTime;
    public static int HpPerSegment;

    /// <summary>
    /// int.Parse and float.Parse throw on malformed text, which ends the read before the reader is
    /// closed.
    /// </summary>
    public static void Parse(XmlTextReader rd)
    {
        while (rd.Read())
        {
            if (rd.NodeType != XmlNodeType.Element)
                continue;

            if (rd.Name != "item")
                continue;

            string key = XMLUtil.tryGetString(rd, "key", string.Empty);
            string value = XMLUtil.tryGetString(rd, "value", string.Empty);

            if (key == "chat_cache_max_limit")
            {
                ChatCacheMaxLimit = int.Parse(value);
            }
            else if (key == "unlock_skill_count")
            {
                // The field is a float, but its value is parsed as an integer, so text such as
                // "5.5" throws.
                UnlockPassiveSkillCnt = int.Parse(value);
            }
            else if (key == "ladder_match_quit_t")
            {
                HighLadderQuitPeriod = float.Parse(value);
            }
            else if (key == "ladder_match_limit_t")
            {
                HighLadderBanTime = float.Parse(value);
            }
            else if (key == "hp_per_segment")
            {
                HpPerSegment = int.Parse(value);
            }
        }
        rd.Close();
    }
}
