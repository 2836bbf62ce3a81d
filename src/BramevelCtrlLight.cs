/*
 * Drives global shader state for the scene. Awake caps the render width at 1280, sets 30 fps on
 * mobile and resets the shared statics and shader globals. Each Update fades brightness and
 * opening values in, publishes several scaled time values, measures frames per second into the
 * static m_curFPS, and pushes a matrix taken from ll.
 */
using UnityEngine;

public class BramevelCtrlLight : MonoBehaviour
{
    /// <summary>
    /// The public statics are shared by every instance and can be changed from anywhere. Update
    /// reads texlodfloat and offset each frame.
    /// </summary>
    public static bool movebgkey;
    public static float texlodfloat;
    public static int state;
    float timeopen;
    float timeopen2; float timeopen3 = 1f;
    public static float offset=0;
    public static bool Ingame;
    public static GameObject lightCam;
    static float lightbright = 0;
    public static float movebg = 0;
    public static bool bglightkey = false;
    public static bool bglightkey2 = false;
    float movebglook = 0;
    void Awake()
    {
        movebgkey = true;
        screenw = Screen.width;
        Shader.WarmupAllShaders();
        lightbright = 0;
        setSelHard(false);
        accspeed = 0.2f;
        movespeed = 1f;
        movebg = 0;
        texlodfloat = -1f;
        m_texlodfloat = -1f;
        Shader.SetGlobalFloat("_level", m_texlodfloat);
        bglightkey2 = true;
        Shader.SetGlobalFloat("bweight", 0f);
        Shader.SetGlobalTexture("sc2", Texture2D.blackTexture);
        // The height is scaled to keep the aspect ratio. For example, 1920x1080 becomes 1280 x
        // round(1080/1920*1280) = 1280x720.
        if (screenw>1280)
        {
            screenw = 1280;

            Screen.SetResolution(screenw, Mathf.RoundToInt((float)Screen.height / (float)Screen.width * screenw), true );
        }
        if (Application.isMobilePlatform)
        {
            Application.targetFrameRate = 30;
        }
        gameObject.transform.position = new Vector3(0, 0, 0);
        gc = Color.white;
        // w is 0 so that shaders treat the value as a direction, not a point.
        Shader.SetGlobalVector("lightdir", new Vector4(transform.forward.x, transform.forward.y, transform.forward.z, 0));
        Shader.SetGlobalFloat("rp", 3);
    }

    public static void openlight(bool key)
    {
        if (key)
        {
            if (lightCam != null)
                lightCam.SetActive(true);
        }
        else
        {
            if (lightCam != null)
                lightCam.SetActive(false);
        }
    }
    /// <summary>
    /// Turning hard mode on also resets lightbright to 0, so Update fades the brightness back in
    /// from dark.
    /// </summary>
    public static void setSelHard(bool key)
    {

        if (key)
        {
            Shader.SetGlobalFloat("_hard", 2.8f);
            lightbright = 0;
        }
        else
            Shader.SetGlobalFloat("_hard", 0f);
    }
    public static float movespeed = 1f;
    public static float accspeed = 1f;
    void Start()
    {
        bglightkey = true;
        Shader.SetGlobalColor("envcolor3", new Color(1, 1, 1, 1));
        timeopen = 0.6f;
        timeopen2 = 0f;
        timeopen3 = 1f;
        m_lastRealTime = 0;
        m_tmpTimer = 0;
    }

    public static float timea = 0, timeadd, timea1, timea2, timea3;
    float timef = 0, timefx = 0;

    public bramevelLight ll;
    Matrix4x4 cm;
    public Color gc;

    void Update()
    {
        // Brightness rises at 0.2 per second, so it goes from 0 to 1 in about 5 seconds. After
        // that it is no longer written.
        if (BramevelCtrlLight.lightbright < 1f)
        {
            BramevelCtrlLight.lightbright += Time.deltaTime * 0.2f;
            Shader.SetGlobalFloat("lightbright", BramevelCtrlLight.lightbright);
        }

        // m_texlodfloat holds the last value sent, so _level is set only when texlodfloat changes.
        if (m_texlodfloat != texlodfloat)
        {
            m_texlodfloat = texlodfloat;
            Shader.SetGlobalFloat("_level", texlodfloat);
        }
        if (addtime > 0f)
        {
            addtime -= Time.deltaTime * 0.1f;
        }
        // offset shifts only the three derived values. For example, after 100 s with offset 0,
        // timea is 4, timea1 0.08, timea2 0.4 and timea3 0.8.
        timea += Time.deltaTime * 0.04f;
        timeadd = timea + offset;
        timea1 = timeadd * 0.02f;
        timea2 = timeadd * 0.1f;
        timea3 = timeadd * 0.2f;
        Shader.SetGlobalFloat("timea", timea);
        Shader.SetGlobalFloat("timea1", timea1);
        Shader.SetGlobalFloat("timea2", timea2);
        Shader.SetGlobalFloat("timea3", timea3);
        timef += Time.deltaTime;
        timefx += Time.deltaTime;

        // timeopen starts at 0.6 in Start and climbs 0.3 per second until it passes 1.1, which
        // takes about 1.7 seconds.
        if (timeopen < 1.1f)
        {
            timeopen += Time.deltaTime * 0.3f;
            Shader.SetGlobalFloat("timeopen", timeopen);
        }

        // timeopen3 follows 1 - timeopen2 only while timeopen2 is under 0.5, then holds just above
        // 0.5 as timeopen2 keeps rising to 0.99.
        if (timeopen2 < 0.99f)
        {
            timeopen2 += Time.deltaTime * 0.3f;
            if (timeopen2 < 0.5)
            {

                timeopen3 = 1f - timeopen2;
            }
            Shader.SetGlobalFloat("timeopen2", timeopen2);
            Shader.SetGlobalFloat("timeopen3", timeopen3);
        }
        Shader.SetGlobalFloat("timef", timefx);
        Shader.SetGlobalFloat("timex", timef);
       
        // Real time is used so that the FPS count ignores Time.timeScale.
        m_realDeltaTime = Time.realtimeSinceStartup - m_lastRealTime;
        m_lastRealTime = Time.realtimeSinceStartup;
        // Accumulate FPS data over time
        m_tmpTimer += m_realDeltaTime;
        m_tmpFrame++;

        // Each time more than one second has built up, the frame count becomes m_curFPS.
        // Subtracting 1 instead of zeroing keeps the remainder.
        if (m_tmpTimer > 1f)
        {
            m_tmpTimer -= 1;
            m_curFPS = m_tmpFrame;
            m_tmpFrame = 0;
        }
        Shader.SetGlobalColor("envcolor2", gc);
        if (ll != null)
        {
            // If ll is null, cm keeps its previous value and is still sent.
            cm = ll.outer;
        }
        Shader.SetGlobalMatrix("projM2", cm);
    }
    public static int m_curFPS;
    public float addtime; bool savepowerkey;

    ResourceRequest lpg;
    GameObject lpg_I;
    float m_texlodfloat;
    int screenw;

    private float m_lastRealTime = 0f;
    private float m_realDeltaTime = 0f;
    private float m_tmpTimer = 0f;
    private int m_tmpFrame = 0;
}
