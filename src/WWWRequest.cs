using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches a URL in the background and calls back on the main thread with whether it worked,
/// whether it ran out of time, and the text (or the error).
/// </summary>
public class WWWRequest : MonoBehaviour
{
    public const float TIMEOUT = 10f;

    public static void Request(string url, Action<bool, bool, string> callback)
    {
        GameObject go = new GameObject("WWWRequest");
        go.AddComponent<WWWRequest>().StartCoroutine(Fetch(go, url, callback));
    }

    private static IEnumerator Fetch(GameObject go, string url, Action<bool, bool, string> callback)
    {
        WWW www = new WWW(url);
        float start = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - start < TIMEOUT)
        {
            yield return null;
        }
        bool timeout = !www.isDone;
        bool ok = !timeout && string.IsNullOrEmpty(www.error);
        string result = timeout ? "timeout" : (ok ? www.text : www.error);
        Destroy(go);
        if (callback != null)
        {
            callback(ok, timeout, result);
        }
    }
}
