// Engine stand-in: cameras, renderers, materials, textures, shaders and lights hold the values the code sets; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_all = new List<Camera>();
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// Setting aspect is ignored here, and pixelWidth and pixelHeight always come from the
        /// screen; in Unity an assigned aspect overrides the screen ratio, and the pixel size
        /// follows the viewport rect and target texture.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// The projection matrix stays as assigned, identity by default, and the conversions below
        /// never read it; Unity derives it from fieldOfView, the clip planes and aspect.
        /// </summary>
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;

        public Camera() { s_all.Add(this); }

        // The camera tagged MainCamera, else the first live camera.
        public static Camera main
        {
            get
            {
                s_all.RemoveAll(c => c.m_destroyed);
                foreach (var c in s_all) if (c.gameObject != null && c.gameObject.activeInHierarchy && c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>
        /// current is always main here; in Unity it names the camera that is rendering at that
        /// moment.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { s_all.RemoveAll(c => c.m_destroyed); return s_all.ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        // A perspective projection looking down the camera's forward axis; screen (0,0) is bottom left.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = transform.InverseTransformPoint(world);
            if (orthographic)
            {
                float h = orthographicSize, w = h * aspect;
                return new Vector3((v.x / w * 0.5f + 0.5f) * pixelWidth, (v.y / h * 0.5f + 0.5f) * pixelHeight, v.z);
            }
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(v.z) < 1E-06f ? 1E-06f : v.z;
            float nx = v.x / (z * t * aspect), ny = v.y / (z * t);
            return new Vector3((nx * 0.5f + 0.5f) * pixelWidth, (ny * 0.5f + 0.5f) * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float nx = screen.x / pixelWidth * 2f - 1f, ny = screen.y / pixelHeight * 2f - 1f;
            Vector3 local;
            if (orthographic)
            {
                local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            }
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(nx * screen.z * t * aspect, ny * screen.z * t, screen.z);
            }
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 s = WorldToScreenPoint(world);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 vp) { return ScreenToWorldPoint(new Vector3(vp.x * pixelWidth, vp.y * pixelHeight, vp.z)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Ray ScreenPointToRay(Vector3 screen)
        {
            // The ray starts at the camera's own position, where Unity starts it on the near clip
            // plane.
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        /// <summary>
        /// Render draws nothing.
        /// </summary>
        public void Render() { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;
        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        public int maximumLOD { get; set; }
        /// <summary>
        /// Find never returns null here, even for a shader name that does not exist, where Unity
        /// gives null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
        public static void SetGlobalInt(string name, int value) { s_globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { s_globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_globals[name] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_globals[name] = value; }
        public static float GetGlobalFloat(string name) { object v; return s_globals.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public static Vector4 GetGlobalVector(string name) { object v; return s_globals.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public static Color GetGlobalColor(string name) { object v; return s_globals.TryGetValue(name, out v) && v is Color ? (Color)v : Color.clear; }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        private T Get<T>(string name, T def) { object v; return m_props.TryGetValue(name, out v) && v is T ? (T)v : def; }
        /// <summary>
        /// HasProperty is true only for names set on this material, where Unity asks the shader
        /// whether it declares the property.
        /// </summary>
        public bool HasProperty(string name) { return m_props.ContainsKey(name); }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }
        public void SetTexture(string name, Texture value) { m_props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void EnableKeyword(string keyword) { m_props["kw:" + keyword] = true; }
        public void DisableKeyword(string keyword) { m_props.Remove("kw:" + keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_props.ContainsKey("kw:" + keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_props) m_props[kv.Key] = kv.Value; }
    }

    public class Renderer : Component
    {
        public Material[] m_sharedMaterials = new Material[0];
        private bool m_enabled = true;
        private bool m_ownMaterials;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// isVisible checks only enabled and active state; in Unity it means some camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public bool receiveShadows;
        /// <summary>
        /// Bounds come from the transform's position and lossy scale, not from mesh geometry as in
        /// Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { m_sharedMaterials = new[] { value }; m_ownMaterials = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = (Material[])value.Clone(); m_ownMaterials = false; }
        }
        // Reading material gives this renderer its own copy, as Unity does.
        public Material material
        {
            get { MakeOwn(); return sharedMaterial; }
            set { sharedMaterial = value; m_ownMaterials = true; }
        }
        public Material[] materials
        {
            get { MakeOwn(); return sharedMaterials; }
            set { sharedMaterials = value; m_ownMaterials = true; }
        }
        private void MakeOwn()
        {
            if (m_ownMaterials) return;
            m_ownMaterials = true;
            if (m_sharedMaterials.Length == 0) m_sharedMaterials = new[] { new Material((Shader)null) };
            for (int i = 0; i < m_sharedMaterials.Length; i++)
                if (m_sharedMaterials[i] != null) m_sharedMaterials[i] = new Material(m_sharedMaterials[i]) { name = m_sharedMaterials[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 5f; public void Clear() { } }
    public class ParticleRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// mesh returns the shared mesh itself; in Unity reading mesh gives this filter its own
        /// copy.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        /// <summary>
        /// Neither recalculation does anything.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, ETC_RGB4 = 34 }

    // A texture keeps its pixels in memory; missing art is a blank texture.
    public class Texture2D : Texture
    {
        private Color[] m_pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_pixels = new Color[width * height];
            for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white;
        }
        public static Texture2D blackTexture
        {
            get
            {
                var t = new Texture2D(4, 4);
                for (int i = 0; i < t.m_pixels.Length; i++) t.m_pixels[i] = new Color(0f, 0f, 0f, 0f);
                return t;
            }
        }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            m_pixels = new Color[colors.Length];
            // Eight bits a channel keep only values from 0 to 1.
            for (int i = 0; i < colors.Length; i++)
            {
                var c = colors[i];
                m_pixels[i] = new Color(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b), Mathf.Clamp01(c.a));
            }
        }
        public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public int appliedCount { get; private set; }
        public void Apply() { Apply(true); }
        public void Apply(bool updateMipmaps) { appliedCount++; }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { appliedCount++; }
        /// <summary>
        /// LoadImage decodes nothing: any non-empty data gives true and leaves size and pixels as
        /// they were, where Unity decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            return true;
        }
        /// <summary>
        /// Both encoders return an empty array instead of image bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
        /// <summary>
        /// ReadPixels copies nothing from the screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5, DefaultHDR = 9 }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_temporary = new List<RenderTexture>();
        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; private set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            var t = new RenderTexture(width, height, depthBuffer, format);
            s_temporary.Add(t);
            return t;
        }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        public static void ReleaseTemporary(RenderTexture temp) { s_temporary.Remove(temp); }
        /// <summary>Temporary textures taken and not yet released.</summary>
        public static int temporaryCount { get { return s_temporary.Count; } }
    }

    public static class Graphics
    {
        /// <summary>Blits made so far (nothing is drawn).</summary>
        public static int blitCount { get; private set; }
        /// <summary>
        /// Blits only count; no pixels reach the destination.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { blitCount++; }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { blitCount++; }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { blitCount++; }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public LightType type = LightType.Directional;
    }
    public enum LightType { Spot, Directional, Point, Area }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        /// <summary>
        /// The quality level always reads 0, and setting it is ignored.
        /// </summary>
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        /// <summary>
        /// Every name maps to layer 0, every layer to Default and any mask request to 1; Unity
        /// looks these up in the project's layers, and an unknown name gives -1 there.
        /// </summary>
        public static int NameToLayer(string layerName) { return 0; }
        public static string LayerToName(int layer) { return "Default"; }
        public static int GetMask(params string[] layerNames) { return 1; }
    }
}
