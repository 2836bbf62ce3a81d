using UnityEngine;

/// <summary>
/// 转换管理器，负责数字换转换显示，如1000 到 1k
/// </summary>
public class ConvertManager
{

    public static string TranslateNum(long num, bool isPic = true)
    {
        if (isPic)
        {
            return TranslateNumSprite(num);
        }
        else
        {
            return TranslateNumChinese(num);
        }
    }

    /// <summary>
    /// 1w 会根据本地得到一万 或者 10000
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    static string TranslateNumChinese(long num)
    {
        if (num >= 100000000)
        {
            // Keeps two decimals of 1e8 units by integer truncation: 123456789 / 1000000 = 123, /
            // 100f = 1.23.
            return num / 1000000 / 100f + I18NS.GetStr(12498u);
        }
        else if (num >= 10000)
        {
            // 123456 / 100 = 1234, / 100f = 12.34, truncated and not rounded.
            return num / 100 / 100f + I18NS.GetStr(7435u);
        }
        return num.ToString();
    }
    /// <summary>
    /// 返回的数字已经制定了好特殊的规则
    /// 如1w  1w变为2位数+小数1.20
    /// l 12px的图片,千、万、亿字的大小为13px*15px 
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    static string TranslateNumSprite(long num)
    {
        if (num >= 100000000)
        {
            // "yi" and "wan" are sprite names that take the place of the unit characters in the
            // number font.
            return num / 1000000 / 100f + "yi";
        }
        else if (num >= 10000)
        {
            return num / 100 / 100f + "wan";
        }
        return num.ToString();

    }
}
