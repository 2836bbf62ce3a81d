/*
 * Loads a PNG from the streaming assets folder in a coroutine on a new GameObject. It re-encodes
 * the image into PNG bytes in a static field, then runs the callback passed to StartLoadGameIcon.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameIcon : MonoBehaviour
{
    public static byte[] s_gameIcon = null;

    public static void StartLoadGameIcon(Action cb)
    {
        var gameObj = new GameObject("GameIconLoader");
        var gameIcon = gameObj.AddComponent<GameIcon>();
        // Init runs right after AddComponent, before Unity calls Start, so m_cb is already set
        // when the coroutine finishes.
        gameIcon.Init(cb);
    }

    public Action m_cb = null;
    
    public void Init(Action cb)
    {
        m_cb = cb;
    }

    void Start ()
    {
        StartCoroutine(CoLoadGameIcon());   
    }
    
    IEnumerator CoLoadGameIcon()
    {
        var www = new WWW("file://" + Application.streamingAssetsPath + "/gameIcon/I_57.png");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            var tTex = www.texture;
            s_gameIcon = tTex.EncodeToPNG();
        }

        // The callback runs even if loading failed, and s_gameIcon then keeps its earlier value.
        if (m_cb != null)
        {
            m_cb();
        }
        yield return null;
    }
}
