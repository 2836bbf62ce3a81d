using System.Collections;
using LitJson;

public class JsonUtil
{
    /// <summary>
    /// True when data is a JSON object holding every one of the keys.
    /// </summary>
    public static bool IsDataContainkeys(JsonData data, params string[] keys)
    {
        if (data == null || !data.IsObject)
        {
            return false;
        }
        IDictionary dic = data;
        foreach (string key in keys)
        {
            if (!dic.Contains(key))
            {
                return false;
            }
        }
        return true;
    }
}
