/*
 * Renders camera c into a temporary render texture 1024 pixels wide, with the height set by the
 * screen aspect. It publishes that texture as a global shader texture named texname, and keeps c
 * at the main camera's position and rotation each frame.
 */
using UnityEngine;

public class ScreenTexObjNoDestoy : MonoBehaviour {
    public Camera c;
    public string texname = "sc";
    public float tc;
    public Camera main;
    int pixsize = 64;
    public static RenderTexture tt;
    void Start()
    {
        pixsize = 1024;
        if (main == null)
        {
            main = Camera.main;
        }
        if (c != null)
        {
			// For example, a 1920x1080 screen gives a height of round(1024*1080/1920) = 576.
			int pixsizeh = Mathf.RoundToInt((float)pixsize * ((float)Screen.height / (float)Screen.width));
            tt = RenderTexture.GetTemporary(pixsize, pixsizeh, 16, RenderTextureFormat.Default);
            tt.name = texname;
            c.targetTexture = tt;
            c.targetTexture.wrapMode = TextureWrapMode.Clamp;
            Shader.SetGlobalTexture(texname, tt);
        }
    }
    void Update()
    {
        if (main)
        {
            c.transform.position = main.transform.position;
            c.transform.rotation = main.transform.rotation;
        }
    }
}
