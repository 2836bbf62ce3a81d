// Replacement for Holoville.HOTween: tweens of a target's fields and properties, moved over the frames of the engine loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Tweens live in a static list that a hidden MonoBehaviour, created on the first Add, steps
    /// each frame by Time.deltaTime. A component leaves that list when it completes, when it
    /// throws, or when its UnityEngine.Object target has been destroyed. A Tweener reads each
    /// member's start value by reflection on its first Apply, then sets the member by interpolating
    /// towards the end value with an eased fraction. A Sequence takes its members out of the global
    /// list and moves each one itself, from its own time offset. It fires each callback once, when
    /// the sequence's time passes that callback's key.
    /// </summary>
    public enum EaseType
    {
        EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce, AnimationCurve, Linear
    }

    public enum PathType { Linear, Curved }

    public interface IHOTweenComponent
    {
        float duration { get; }
        float elapsed { get; }
        bool isComplete { get; }
    }

    public class TweenEvent
    {
        public IHOTweenComponent tween { get; internal set; }
        public object[] parms { get; internal set; }
    }

    public class SequenceParms
    {
        internal int m_loops = 1;
        public SequenceParms Loops(int loops) { m_loops = loops; return this; }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> m_props = new List<KeyValuePair<string, object>>();
        internal EaseType m_ease = EaseType.EaseOutQuad;
        internal float m_delay;
        internal TweenDelegate.TweenCallback m_onComplete;
        internal TweenDelegate.TweenCallbackWParms m_onCompleteWParms;
        internal object[] m_onCompleteParms;

        /// <summary>The field or property to move, to an end value or along a path plug-in.</summary>
        public TweenParms Prop(string propName, object endValOrPlugin)
        {
            m_props.Add(new KeyValuePair<string, object>(propName, endValOrPlugin));
            return this;
        }
        public TweenParms Ease(EaseType easeType) { m_ease = easeType; return this; }
        public TweenParms Delay(float delay) { m_delay = delay; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback function) { m_onComplete = function; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            m_onCompleteWParms = function;
            m_onCompleteParms = funcParms;
            return this;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        private readonly object m_target;
        private readonly TweenParms m_parms;
        private readonly List<PropTween> m_tweens = new List<PropTween>();
        private bool m_started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            m_target = target;
            m_duration = duration;
            m_parms = parms ?? new TweenParms();
            m_delay = m_parms.m_delay;
        }
        public object target { get { return m_target; } }

        protected override void Apply(float time)
        {
            if (!m_started)
            {
                m_started = true;
                foreach (var p in m_parms.m_props) m_tweens.Add(new PropTween(m_target, p.Key, p.Value));
            }
            float t = m_duration <= 0f ? 1f : Mathf.Clamp01(time / m_duration);
            float e = t >= 1f ? 1f : Easing.Evaluate(m_parms.m_ease, t);
            foreach (var p in m_tweens) p.Set(e);
        }
        protected override void Completed()
        {
            if (m_parms.m_onComplete != null) m_parms.m_onComplete();
            if (m_parms.m_onCompleteWParms != null)
                m_parms.m_onCompleteWParms(new TweenEvent { tween = this, parms = m_parms.m_onCompleteParms });
        }
        public override bool IsLinkedTo(object target) { return ReferenceEquals(target, m_target); }
        internal override void CollectTargets(List<object> targets) { if (!targets.Contains(m_target)) targets.Add(m_target); }
        internal override void CollectTweeners(object target, List<Tweener> result) { if (IsLinkedTo(target)) result.Add(this); }
        internal override bool TargetGone { get { var o = m_target as UnityEngine.Object; return m_target is UnityEngine.Object && !o; } }

        // One moving member: from its value when the tween starts to the end value, or along a path.
        private class PropTween
        {
            private readonly object m_obj;
            private readonly PropertyInfo m_prop;
            private readonly FieldInfo m_field;
            private readonly object m_from;
            private readonly object m_to;

            public PropTween(object obj, string name, object to)
            {
                m_obj = obj;
                var type = obj.GetType();
                m_prop = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m_prop == null) m_field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m_prop == null && m_field == null) throw new ArgumentException("HOTween: " + type.Name + " has no member " + name);
                m_from = m_prop != null ? m_prop.GetValue(obj, null) : m_field.GetValue(obj);
                m_to = to;
            }

            public void Set(float t)
            {
                object v;
                var plug = m_to as ABSTweenPlugin;
                if (plug != null) v = plug.Evaluate(m_from, t);
                else if (m_from is float) v = Mathf.LerpUnclamped((float)m_from, Convert.ToSingle(m_to), t);
                else if (m_from is int) v = (int)Math.Round(Mathf.LerpUnclamped((int)m_from, Convert.ToSingle(m_to), t));
                else if (m_from is Vector3) v = Vector3.LerpUnclamped((Vector3)m_from, (Vector3)m_to, t);
                else if (m_from is Vector2) v = (Vector2)Vector3.LerpUnclamped((Vector2)m_from, (Vector2)m_to, t);
                else if (m_from is Color)
                {
                    Color a = (Color)m_from, b = (Color)m_to;
                    v = new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
                }
                else if (m_from is Quaternion) v = Quaternion.LerpUnclamped((Quaternion)m_from, (Quaternion)m_to, t);
                else v = t >= 1f ? m_to : m_from;
                if (m_prop != null) m_prop.SetValue(m_obj, v, null);
                else m_field.SetValue(m_obj, v);
            }
        }
    }

    public class Sequence : ABSTweenComponent
    {
        private readonly List<KeyValuePair<float, ABSTweenComponent>> m_items = new List<KeyValuePair<float, ABSTweenComponent>>();
        private readonly List<KeyValuePair<float, Action>> m_callbacks = new List<KeyValuePair<float, Action>>();
        private float m_lastTime = -1f;

        // A new sequence waits for Play, as HOTween's does.
        public Sequence() : this(null) { }
        /// <summary>
        /// The parms argument is ignored, so a Loops count has no effect and a sequence here plays
        /// only once, unlike HOTween, where SequenceParms.Loops makes the sequence repeat.
        /// </summary>
        public Sequence(SequenceParms parms)
        {
            m_paused = true;
            HOTween.Add(this);
        }

        public void AppendCallback(TweenDelegate.TweenCallback callback) { InsertCallback(m_duration, callback); }
        public void AppendCallback(GameObject sendMessageTarget, string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            InsertCallback(m_duration, sendMessageTarget, methodName, value, options);
        }
        public void AppendCallback(TweenDelegate.TweenCallbackWParms callback, params object[] callbackParms) { InsertCallback(m_duration, callback, callbackParms); }
        public void InsertCallback(float time, TweenDelegate.TweenCallback callback) { AddCallback(time, () => callback()); }
        public void InsertCallback(float time, GameObject sendMessageTarget, string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            AddCallback(time, () => sendMessageTarget.SendMessage(methodName, value, options));
        }
        public void InsertCallback(float time, TweenDelegate.TweenCallbackWParms callback, params object[] callbackParms)
        {
            AddCallback(time, () => callback(new TweenEvent { tween = this, parms = callbackParms }));
        }
        private void AddCallback(float time, Action a)
        {
            m_callbacks.Add(new KeyValuePair<float, Action>(time, a));
            m_duration = Mathf.Max(m_duration, time);
        }

        public float AppendInterval(float duration) { m_duration += duration; return m_duration; }
        public float PrependInterval(float duration)
        {
            Shift(duration);
            m_duration += duration;
            return m_duration;
        }
        public float Append(IHOTweenComponent twMember) { return Insert(m_duration, twMember); }
        public float Prepend(IHOTweenComponent twMember)
        {
            Shift(twMember.duration);
            return Insert(0f, twMember);
        }
        public float Insert(float time, IHOTweenComponent twMember)
        {
            var c = (ABSTweenComponent)twMember;
            HOTween.Remove(c);
            c.m_paused = false;
            m_items.Add(new KeyValuePair<float, ABSTweenComponent>(time, c));
            m_duration = Mathf.Max(m_duration, time + c.m_delay + c.duration);
            return m_duration;
        }
        private void Shift(float by)
        {
            for (int i = 0; i < m_items.Count; i++) m_items[i] = new KeyValuePair<float, ABSTweenComponent>(m_items[i].Key + by, m_items[i].Value);
            for (int i = 0; i < m_callbacks.Count; i++) m_callbacks[i] = new KeyValuePair<float, Action>(m_callbacks[i].Key + by, m_callbacks[i].Value);
        }
        /// <summary>
        /// The parms argument is ignored here as well, so Clear only empties the sequence and
        /// rewinds it.
        /// </summary>
        public void Clear(SequenceParms parms)
        {
            m_items.Clear();
            m_callbacks.Clear();
            m_duration = 0f;
            Rewind();
        }
        /// <summary>
        /// The id is ignored in this stub, so the result only tells whether the sequence itself is
        /// running and not paused, unlike HOTween, which looks for a member tween with that id.
        /// </summary>
        public bool IsTweening(int id) { return !m_paused && !isComplete; }
        public bool IsTweening(string id) { return !m_paused && !isComplete; }
        public bool IsTweening(object target)
        {
            if (m_paused || isComplete) return false;
            foreach (var i in m_items) if (i.Value.IsLinkedTo(target)) return true;
            return false;
        }
        public List<object> GetTweenTargets()
        {
            var r = new List<object>();
            CollectTargets(r);
            return r;
        }
        public List<Tweener> GetTweenersByTarget(object target)
        {
            var r = new List<Tweener>();
            CollectTweeners(target, r);
            return r;
        }

        protected override void Apply(float time)
        {
            foreach (var i in m_items)
            {
                float local = time - i.Key;
                if (local >= 0f) i.Value.Goto(local);
            }
            foreach (var c in m_callbacks)
                if (c.Key > m_lastTime && c.Key <= time) c.Value();
            m_lastTime = time;
        }
        protected override void Rewound() { m_lastTime = -1f; foreach (var i in m_items) i.Value.Rewind(); }
        protected override void Completed() { }
        public override bool IsLinkedTo(object target)
        {
            foreach (var i in m_items) if (i.Value.IsLinkedTo(target)) return true;
            return false;
        }
        internal override void CollectTargets(List<object> targets) { foreach (var i in m_items) i.Value.CollectTargets(targets); }
        internal override void CollectTweeners(object target, List<Tweener> result) { foreach (var i in m_items) i.Value.CollectTweeners(target, result); }
    }

    public static class HOTween
    {
        private static readonly List<ABSTweenComponent> s_tweens = new List<ABSTweenComponent>();
        private static HOTweenDriver s_driver;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms);
            Add(t);
            return t;
        }
        public static Tweener To(object target, float duration, string propName, object endVal)
        {
            return To(target, duration, new TweenParms().Prop(propName, endVal));
        }
        /// <summary>Stops the tweens of a target where they are; returns how many.</summary>
        public static int Kill(object target)
        {
            int n = s_tweens.RemoveAll(t => t.IsLinkedTo(target));
            return n;
        }
        public static bool IsTweening(object target)
        {
            foreach (var t in s_tweens) if (!t.m_paused && !t.isComplete && t.IsLinkedTo(target)) return true;
            return false;
        }

        internal static void Add(ABSTweenComponent t)
        {
            if (s_driver == null) s_driver = new GameObject("HOTween").AddComponent<HOTweenDriver>();
            s_tweens.Add(t);
        }
        internal static void Remove(ABSTweenComponent t) { s_tweens.Remove(t); }

        internal static void Update(float dt)
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (t.TargetGone) { s_tweens.Remove(t); continue; }
                if (t.m_paused) continue;
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    s_tweens.Remove(t);
                    Debug.LogException(e);
                    continue;
                }
                if (t.isComplete) s_tweens.Remove(t);
            }
        }
    }

    internal class HOTweenDriver : MonoBehaviour
    {
        void Update() { HOTween.Update(Time.deltaTime); }
    }

    namespace Core
    {
        public class TweenDelegate
        {
            public delegate void TweenCallback();
            public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
        }

        public abstract class ABSTweenComponent : IHOTweenComponent
        {
            internal float m_duration;
            internal float m_delay;
            internal bool m_paused;
            private float m_elapsed;
            private float m_delayElapsed;
            private bool m_complete;

            public float duration { get { return m_duration; } }
            public float elapsed { get { return m_elapsed; } }
            public bool isComplete { get { return m_complete; } }
            public bool isPaused { get { return m_paused; } }

            public void Play() { m_paused = false; if (m_complete) return; }
            public void Pause() { m_paused = true; }
            public void Kill() { HOTween.Remove(this); m_paused = true; }
            public void Rewind()
            {
                m_elapsed = m_delayElapsed = 0f;
                m_complete = false;
                Rewound();
                Apply(0f);
            }
            public void Restart()
            {
                Rewind();
                m_paused = false;
                HOTween.Remove(this);
                HOTween.Add(this);
            }

            internal void Advance(float dt)
            {
                if (m_complete) return;
                if (m_delayElapsed < m_delay)
                {
                    m_delayElapsed += dt;
                    if (m_delayElapsed < m_delay) return;
                    dt = m_delayElapsed - m_delay;
                }
                Goto(m_elapsed + dt);
            }
            internal void Goto(float time)
            {
                if (m_complete) return;
                m_elapsed = Mathf.Min(time, m_duration);
                Apply(m_elapsed);
                if (m_elapsed >= m_duration)
                {
                    m_complete = true;
                    Completed();
                }
            }

            protected abstract void Apply(float time);
            protected abstract void Completed();
            protected virtual void Rewound() { }
            public abstract bool IsLinkedTo(object target);
            internal abstract void CollectTargets(List<object> targets);
            internal abstract void CollectTweeners(object target, List<Tweener> result);
            internal virtual bool TargetGone { get { return false; } }
        }

        internal static class Easing
        {
            public static float Evaluate(EaseType ease, float t)
            {
                string name = ease.ToString();
                // AnimationCurve is treated as linear here, unlike HOTween, which follows the
                // curve passed through a TweenParms.Ease overload that takes an AnimationCurve, an
                // overload this stub does not have.
                if (ease == EaseType.Linear || ease == EaseType.AnimationCurve) return t;
                Func<float, float> f = In(name.Substring(name.StartsWith("EaseInOut") ? 9 : name.StartsWith("EaseOut") ? 7 : 6));
                if (name.StartsWith("EaseInOut")) return t < 0.5f ? f(t * 2f) / 2f : 1f - f(2f - t * 2f) / 2f;
                if (name.StartsWith("EaseOut")) return 1f - f(1f - t);
                return f(t);
            }

            private static Func<float, float> In(string kind)
            {
                switch (kind)
                {
                    case "Sine": return t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
                    case "Quad": return t => t * t;
                    case "Cubic": return t => t * t * t;
                    case "Quart": return t => t * t * t * t;
                    case "Quint": return t => t * t * t * t * t;
                    case "Expo": return t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                    case "Circ": return t => 1f - Mathf.Sqrt(1f - t * t);
                    case "Back": return t => t * t * (2.70158f * t - 1.70158f);
                    case "Elastic": return t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
                    case "Bounce": return t => 1f - Bounce(1f - t);
                    default: return t => t;
                }
            }

            private static float Bounce(float t)
            {
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            }
        }
    }

    namespace Plugins
    {
        /// <summary>Moves a Vector3 along its points, straight from one to the next or on a curve through them.</summary>
        public class PlugVector3Path : ABSTweenPlugin
        {
            private readonly Vector3[] m_path;
            private readonly PathType m_type;
            public PlugVector3Path(Vector3[] p_path) : this(p_path, PathType.Curved) { }
            public PlugVector3Path(Vector3[] p_path, PathType p_type)
            {
                m_path = p_path;
                m_type = p_type;
            }
            internal override object Evaluate(object from, float t)
            {
                int n = m_path.Length;
                if (n == 0) return from;
                if (n == 1 || t <= 0f) return t <= 0f ? m_path[0] : m_path[n - 1];
                if (t >= 1f) return m_path[n - 1];
                float f = t * (n - 1);
                int i = Mathf.Min((int)f, n - 2);
                float local = f - i;
                if (m_type == PathType.Linear) return Vector3.LerpUnclamped(m_path[i], m_path[i + 1], local);
                Vector3 p0 = m_path[Mathf.Max(i - 1, 0)], p1 = m_path[i], p2 = m_path[i + 1], p3 = m_path[Mathf.Min(i + 2, n - 1)];
                float l2 = local * local, l3 = l2 * local;
                return 0.5f * (2f * p1 + (p2 - p0) * local + (2f * p0 - 5f * p1 + 4f * p2 - p3) * l2 + (3f * p1 - p0 - 3f * p2 + p3) * l3);
            }
        }

        namespace Core
        {
            public abstract class ABSTweenPlugin
            {
                internal abstract object Evaluate(object from, float t);
            }
        }
    }
}
