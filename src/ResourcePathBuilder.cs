/*
 * Builds resource paths for config names, editor asset locations and StreamingAssets URLs.
 */
using UnityEngine;

public class ResourcePathBuilder
{
    public static string buildEssentialConfigPath(string name)
    {
        return name;
    }

    public static string buildUnessentialConfigPath(string name)
    {
        return name;
    }

    public static string buildEditorFullPath(string path)
    {
        // GameDef.USE_RESOURCES_LOAD decides whether editor files are sought under Resources/Res
        // or RawAssets.
        if (GameDef.USE_RESOURCES_LOAD == true)
        {
            return Application.dataPath + "/Resources/Res/"+path;
        }
        else
        {
            return Application.dataPath + "/RawAssets/" + path;
        }
    }

    public static string buildUnityEditorPath(string path)
    {
        // Example: config/ai.bundle gives Assets/Resources/Res/config/ai.bundle.
        return "Assets/Resources/Res/" + path;
    }


    public static string GetStreamingUrl(string name)
    {
        string url = Application.streamingAssetsPath + "/" + name;
        return url;
    }
}
