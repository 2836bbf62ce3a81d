/*
 * Simulates water ripples on a coarse height grid over the screen and applies their slopes to the
 * camera image as a normal texture. A 25 ms timer runs each wave step, alternating between two int
 * buffers, and writes each cell's x and y slope into a shared Color array. Update uploads that
 * array to a Texture2D and reads mouse or touch input, which the next timer tick turns into a
 * splash. OnRenderImage copies the frame to a temporary texture and blits it through the material
 * with the normal texture bound. OnEnable uses the timer that Awake creates.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MilaDor : MonoBehaviour
{
    public Material material;
    private Color colors;
    private Color[] pix;
    /// <summary>
    /// Both buffers are row-major with stride cols+1. They swap roles as previous and current
    /// height on each tick.
    /// </summary>
    private int[] bufferpix1;
    private int[] bufferpix2;
    private RenderTexture screencap;

    private RenderTextureFormat rtFormat = RenderTextureFormat.Default;
    private int column;
    private int row;
    /// <summary>
    /// Screen pixels per grid cell.
    /// </summary>
    private int sample_v;
    private int splashForce = 1000;
    private int modx;
    private int mody;
    private int cols;
    private int rows;
    private Texture2D norTex;

    private System.Timers.Timer t;
    private bool checkkey = false;

    private bool waterswitch = true;
    /// <summary>
    /// Selects which buffer is the source for the next wave step.
    /// </summary>
    private bool swapMe = true;
    private void OnEnable()
    {
        t.Enabled = true;
        waterswitch = true;
    }

    private void OnDisable()
    {
        t.Enabled = false;
        waterswitch = false;
    }

    private void splashAtPoint(int x, int y)
    {
        // Touching the eight neighbours requires 1 <= x <= cols-1 and 1 <= y <= rows-1.
        int index = y * (cols + 1) + x;
        bufferpix1[index] += splashForce;
        bufferpix1[index - 1] += splashForce;
        bufferpix1[index + 1] += splashForce;
        bufferpix1[index + (cols + 1)] += splashForce;
        bufferpix1[index + (cols + 1) + 1] += splashForce;
        bufferpix1[index + (cols + 1) - 1] += splashForce;
        bufferpix1[index - (cols + 1)] += splashForce;
        bufferpix1[index - (cols + 1) + 1] += splashForce;
        bufferpix1[index - (cols + 1) - 1] += splashForce;
    }

    public void splashAtDead(float a, float b)
    {
        if (waterswitch)
        {
            // Maps screen pixels onto grid cells, clamped so the 3x3 block stays inside the
            // buffer.
            modx = Mathf.Clamp((int)(cols * (a / Screen.width)), 1, cols - 1);
            mody = Mathf.Clamp((int)(rows * (b / Screen.height)), 1, rows - 1);
            splashAtPoint(modx, mody);
        }
    }

    /// <summary>
    /// Runs on the timer's thread-pool thread and only writes arrays; Update does the texture
    /// upload.
    /// </summary>
    private void swap(object source, System.Timers.ElapsedEventArgs e)
    {
        if (waterswitch)
        {
            int[] b;
            if (swapMe)
            {
                processRipples(bufferpix1, bufferpix2);
                b = bufferpix2;
            }
            else
            {
                processRipples(bufferpix2, bufferpix1);
                b = bufferpix1;
            }
            swapMe = !swapMe;
            // Stops one row short of the end, so the row-below lookup stays in range.
            for (int i = 0; i < b.Length - (cols + 1); i++)
            {
                int newIndex = i / rows * rows + (i % rows + 1);
                // A slope the size of one splash gives about ±1. Abs reflects the index at the
                // start of a block, so offset 0 reads offset 1.
                colors.r = (b[newIndex] - b[i / rows * rows + Mathf.Abs(i % rows - 1)]) * 1f / splashForce;
                newIndex = (i / (cols + 1) + 1) * (cols + 1) + i % (cols + 1);
                // With stride W in the first row, for example i=5, both lookups hit W+5, so g is 0
                // there.
                colors.g = (b[newIndex] - b[Mathf.Abs(i / (cols + 1) - 1) * (cols + 1) + i % (cols + 1)]) * 1f / splashForce;
                pix[i] = colors;
            }
        }

        if (checkkey)
        {
            // Adds to bufferpix1 after the step, whichever buffer was just written.
            splashAtPoint(column, row);
        }
    }

    private void Update()
    {
        norTex.SetPixels(pix);
        // Passing true also recalculates mipmaps.
        norTex.Apply(true);
        checkInput();
    }

    private void checkInput()
    {
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Keeps the point 10 cells from each edge, so with cols=95 a click at x=0 gives column
            // 10.
            column = (int)(Input.mousePosition.x / Screen.width * cols);
            if (column < 10)
            {
                column = 10;
            }
            else if (column > cols - 10)
            {
                column = cols - 10;
            }
            row = (int)(Input.mousePosition.y / Screen.height * rows);
            if (row < 10)
            {
                row = 10;
            }
            else if (row > rows - 10)
            {
                row = rows - 10;
            }
            checkkey = true;
        }
        else
        {
            checkkey = false;
        }
    }

    private void processRipples(int[] source, int[] dest)
    {
        int x;
        int row;
        int index = 0;
        for (row = 1; row < rows; row++)
        {
            for (x = 1; x < cols; x++)
            {
                index = row * (cols + 1) + x;
                // Half the sum of the four neighbours minus the older height held in dest. With
                // neighbours 1000, 0, 0, 0 and dest 0, this gives 500. Border cells are never
                // written.
                dest[index] = (((source[index - 1] + source[index + 1]
                    + source[index - (cols + 1)] + source[index + (cols + 1)]) >> 1) - dest[index]);
                // Damps by an eighth, so 500 becomes 438.
                dest[index] -= dest[index] >> 3;
            }
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Released again at the end of the same call.
        screencap = RenderTexture.GetTemporary(source.width, source.height, 0, rtFormat);
        material.SetTexture("_NorTex", norTex);
        Shader.SetGlobalTexture("sc", screencap);
        Graphics.Blit(source, screencap);
        Graphics.Blit(screencap, destination, material);
        RenderTexture.ReleaseTemporary(screencap);
    }

    public void FreeRipple()
    {
        // Only stops the timer, while waterswitch stays true.
        t.Enabled = false;
    }

    public void Reset()
    {

    }

    private void Awake()
    {
        t = new System.Timers.Timer(25);
        t.Elapsed += new System.Timers.ElapsedEventHandler(swap);
        t.AutoReset = true;
        splashForce = 1000;
        // At 1920x1080, sample_v is 20, giving cols=95, rows=53 and a 96x54 texture.
        if (Screen.width <= 1280 && Screen.width> 1000)
        {
            sample_v = 16;
        }
        else if (Screen.width > 1280)
        {
            sample_v = 20;
        }
        else if (SystemInfo.systemMemorySize < 800)
        {
            sample_v = 10;
        }
        else
        {
            sample_v = 16;
        }
        cols = Screen.width / sample_v - 1;
        rows = Screen.height / sample_v - 1;
        rtFormat = !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565)
            ? RenderTextureFormat.Default
            : RenderTextureFormat.RGB565;
        norTex = new Texture2D(cols + 1, rows + 1);
        colors = new Color(0.5f, 0.5f, 0.5f);
        pix = new Color[norTex.GetPixels().Length];
        // Its length, (cols+1)*(rows+1), sizes both height buffers.
        pix = norTex.GetPixels();
        bufferpix1 = new int[pix.Length];
        bufferpix2 = new int[pix.Length];
    }
}
