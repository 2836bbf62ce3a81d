// Engine stand-in: attributes, animation, audio, particles, colliders and IMGUI as state only; nothing plays or is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    // Plays named clips by advancing their time with the frame loop.
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();
        private AnimationClip m_clip;
        /// <summary>The default clip; missing art is a blank one named after the object.</summary>
        public AnimationClip clip
        {
            get { if (m_clip == null) m_clip = this[gameObject != null ? gameObject.name : "clip"].clip; return m_clip; }
            set { m_clip = value; }
        }
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationCullingType cullingType;

        /// <summary>A clip the object's art would hold: missing art is a blank one-second clip of that name.</summary>
        public AnimationState this[string name]
        {
            // A name that is not held adds a blank one-second state of that name and returns it,
            // where Unity returns null.
            get
            {
                if (name == null) return null;
                foreach (var s in m_states) if (s.name == name) return s;
                var clip = new AnimationClip { name = name };
                var state = new AnimationState { clip = clip, name = name };
                m_states.Add(state);
                return state;
            }
        }
        public int GetClipCount() { return m_states.Count; }
        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
        /// <summary>
        /// True for any name that is not null in this stub; Unity answers true only for a clip
        /// added to this component.
        /// </summary>
        public bool Contains(string name) { return name != null; }
        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            m_states.Add(new AnimationState { clip = c, name = newName, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
        public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
        public bool isPlaying { get { foreach (var s in m_states) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null && clip != null && clip.name == animation) { AddClip(clip, animation); s = this[animation]; }
            if (s == null) return false;
            foreach (var o in m_states) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            s.weight = 1f;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        /// <summary>
        /// The fade length and mode are ignored, and the clip starts at once at full weight; Unity
        /// blends over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public void Stop() { foreach (var s in m_states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in m_states) s.time = 0f; }
        /// <summary>
        /// Empty in this stub; Unity applies the current state of the enabled clips to the object
        /// at once.
        /// </summary>
        public void Sample() { }

        private void Update()
        {
            foreach (var s in m_states)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if ((mode == WrapMode.Once || mode == WrapMode.Default) && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>
        /// These Animator calls do nothing in this stub; Unity plays the state or sets the named
        /// controller parameter.
        /// </summary>
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // Hermite interpolation between the keys, as Unity evaluates a curve.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode;
        public WrapMode postWrapMode;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }
        public int AddKey(float time, float value)
        {
            var l = new List<Keyframe>(keys) { new Keyframe(time, value) };
            l.Sort((a, b) => a.time.CompareTo(b.time));
            keys = l.ToArray();
            return l.FindIndex(k => k.time == time);
        }
        /// <summary>
        /// preWrapMode and postWrapMode are ignored here, so outside the keys the first or last
        /// value is held; Unity loops or ping-pongs when the curve is set to.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                    + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    // Holds what is playing and at what volume; a clip stops by itself once its length has passed.
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public float spatialBlend;
        public int priority = 128;
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = clip != null; time = 0f; }
        /// <summary>
        /// The delay is ignored here and PlayDelayed does the same, so playback starts at once;
        /// Unity waits the given delay first.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { m_playing = false; time = 0f; }
        public void Pause() { m_playing = false; }
        public void UnPause() { m_playing = clip != null; }
        /// <summary>The clips asked for through PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        /// <summary>
        /// Only records the clip and drops the volume scale; Unity plays it alongside whatever the
        /// source already plays.
        /// </summary>
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
        private void Update()
        {
            if (!m_playing || clip == null) return;
            time += Time.deltaTime * pitch;
            if (time >= clip.length && !loop) m_playing = false;
            else if (clip.length > 0f) time %= clip.length;
        }
        /// <summary>
        /// Empty in this stub; Unity plays the clip from a temporary source at the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
        private bool m_playing;
        private float m_time;
        public float duration = 5f;
        public bool loop = true;
        public float startDelay;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float playbackSpeed = 1f;
        public bool playOnAwake = true;
        public int maxParticles = 1000;
        public float emissionRate = 10f;
        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        public bool isPaused { get; private set; }
        public float time { get { return m_time; } set { m_time = value; } }
        /// <summary>
        /// Always zero, and Emit, GetParticles and Clear do nothing, because this stub makes no
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public MainModule main { get { return new MainModule(this); } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_playing = true;
            isPaused = false;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_playing = false;
            m_time = 0f;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Stop(false);
        }
        public void Pause() { Pause(true); }
        /// <summary>
        /// The flag is ignored and children are never paused here, unlike Unity.
        /// </summary>
        public void Pause(bool withChildren) { m_playing = false; isPaused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { m_time += t; }
        public void Simulate(float t, bool withChildren, bool restart) { m_time = restart ? t : m_time + t; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return m_playing && (loop || m_time < duration + startLifetime); }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public float size { get; set; }
            public Color32 startColor { get; set; }
            public Color32 color { get; set; }
            public float rotation { get; set; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration { get { return m_ps.duration; } set { m_ps.duration = value; } }
            public bool loop { get { return m_ps.loop; } set { m_ps.loop = value; } }
            public float simulationSpeed { get { return m_ps.playbackSpeed; } set { m_ps.playbackSpeed = value; } }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// A box at the transform's position, sized by its lossy scale, whatever the collider's
        /// shape; Unity gives the world bounds of the shape itself.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
    }
    public class MeshCollider : Collider { public Mesh sharedMesh; }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// wordWrap and the normal background are not copied here, while Unity's copy takes every
        /// setting.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }
    public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUILayoutOption { }

    // Immediate-mode GUI: nothing is drawn and no button is ever clicked.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Never reports a click, and GUILayout.Button does the same; Unity returns true in the
        /// frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { return text; }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    // Unity's JsonUtility: public and [SerializeField] fields only, no properties.
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return System.Text.Json.JsonSerializer.Serialize(ToTree(obj), new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (var doc = System.Text.Json.JsonDocument.Parse(json))
            {
                var obj = Activator.CreateInstance(type, true);
                Fill(obj, doc.RootElement);
                return obj;
            }
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = System.Text.Json.JsonDocument.Parse(json)) Fill(objectToOverwrite, doc.RootElement);
        }

        private static IEnumerable<System.Reflection.FieldInfo> Fields(Type t)
        {
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
        }
        private static object ToTree(object v)
        {
            if (v == null || v is string || v.GetType().IsPrimitive) return v;
            if (v.GetType().IsEnum) return Convert.ToInt32(v);
            if (v is IList)
            {
                var l = new List<object>();
                foreach (var x in (IList)v) l.Add(ToTree(x));
                return l;
            }
            var d = new Dictionary<string, object>();
            foreach (var f in Fields(v.GetType())) d[f.Name] = ToTree(f.GetValue(v));
            return d;
        }
        private static void Fill(object obj, System.Text.Json.JsonElement e)
        {
            if (e.ValueKind != System.Text.Json.JsonValueKind.Object) return;
            foreach (var f in Fields(obj.GetType()))
            {
                System.Text.Json.JsonElement v;
                if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, Value(v, f.FieldType));
            }
        }
        private static object Value(System.Text.Json.JsonElement v, Type t)
        {
            if (v.ValueKind == System.Text.Json.JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == System.Text.Json.JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var x in v.EnumerateArray()) items.Add(Value(x, et));
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            var o = Activator.CreateInstance(t, true);
            Fill(o, v);
            return o;
        }
    }
}
