using System.IO;
using UnityEngine;

/// <summary>
/// Where the game keeps its screen captures: a folder under persistentDataPath, made at start-up.
/// </summary>
public class ScreenCapture
{
    public static string folder { get; private set; }

    public static void Init()
    {
        folder = Path.Combine(Application.persistentDataPath, "ScreenCapture");
        Directory.CreateDirectory(folder);
    }
}
