// Engine stand-in: the frame loop that a host (Player) or a test drives frame by frame, and Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> s_delayed = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly List<Action> s_frameActions = new List<Action>();
        private static float s_fixedAccumulator;

        /// <summary>True once the host asked the game to quit (Application.Quit).</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Work that runs once at the start of the next frame, on the loop's thread.</summary>
        public static void Post(Action action)
        {
            lock (s_frameActions) s_frameActions.Add(action);
        }

        /// <summary>Runs one frame of dt seconds: FixedUpdate, Update, coroutines, LateUpdate, then destruction.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Action[] actions;
            lock (s_frameActions) { actions = s_frameActions.ToArray(); s_frameActions.Clear(); }
            foreach (var a in actions) Guard(a);

            foreach (var b in Live()) if (!b.m_started) CallStart(b);

            s_fixedAccumulator += Time.deltaTime;
            // Fixed steps repeat until the accumulator drops below fixedDeltaTime, with no limit
            // per frame, while Unity caps the catch-up through Time.maximumDeltaTime. During these
            // steps Time.time stays at the frame's time, while Unity reports the fixed-step time
            // inside FixedUpdate.
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var b in Live()) Call(b, "FixedUpdate");
                foreach (var b in Live()) Tick(b, o => o is WaitForFixedUpdate);
            }
            foreach (var b in Live()) Call(b, "Update");
            foreach (var b in Live())
            {
                var mb = b as MonoBehaviour;
                if (mb == null) continue;
                mb.TickInvokes();
                Tick(b, Ready);
            }
            foreach (var b in Live()) Call(b, "LateUpdate");
            foreach (var b in Live()) if (b is Camera) Render((Camera)b);
            foreach (var b in Live()) Tick(b, o => o is WaitForEndOfFrame);

            for (int i = s_delayed.Count - 1; i >= 0; i--)
            {
                if (s_delayed[i].Key <= Time.time)
                {
                    QueueDestroy(s_delayed[i].Value);
                    s_delayed.RemoveAt(i);
                }
            }
            FlushDestroyed();
            Input.EndFrame();
        }

        /// <summary>Runs count frames of dt seconds each.</summary>
        public static void Run(int count, float dt = 1f / 30f)
        {
            for (int i = 0; i < count && !quitRequested; i++) Frame(dt);
        }

        /// <summary>Destroys every object and starts the clock again (for a new scene or a new test).</summary>
        public static void Reset()
        {
            foreach (var go in s_roots.ToArray()) Object.DestroyImmediate(go);
            s_roots.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            s_delayed.Clear();
            lock (s_frameActions) s_frameActions.Clear();
            s_fixedAccumulator = 0f;
            quitRequested = false;
            Time.Reset();
        }

        // A camera hands its frame to the image effects on its object, as Unity does; nothing is drawn.
        private static void Render(Camera cam)
        {
            var effects = cam.gameObject.GetComponents<MonoBehaviour>();
            foreach (var e in effects)
            {
                if (!e.isActiveAndEnabled || Find(e.GetType(), "OnRenderImage") == null) continue;
                // Unlike Unity, no camera image is rendered into src before OnRenderImage runs. An
                // OnRenderImage that does not take exactly two parameters is skipped.
                var src = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
                var dst = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
                var m = Find(e.GetType(), "OnRenderImage");
                try
                {
                    if (m.GetParameters().Length == 2) m.Invoke(e, new object[] { src, dst });
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex);
                }
                RenderTexture.ReleaseTemporary(src);
                RenderTexture.ReleaseTemporary(dst);
            }
        }

        private static bool Ready(object y)
        {
            if (y == null) return true;
            var t = y as WaitUntilTime;
            if (t != null) return Time.time >= t.time;
            var c = y as Coroutine;
            if (c != null) return c.m_done;
            var op = y as AsyncOperation;
            if (op != null) return op.isDone;
            return !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate);
        }

        private static void Tick(Behaviour b, Func<object, bool> ready)
        {
            var mb = b as MonoBehaviour;
            if (mb != null && mb.m_coroutines.Count > 0) mb.TickCoroutines(ready);
        }

        private static List<Behaviour> Live()
        {
            var r = new List<Behaviour>(s_behaviours.Count);
            foreach (var b in s_behaviours)
                if (!b.m_destroyed && b.m_awoken && b.m_enabled && b.m_gameObject.activeInHierarchy) r.Add(b);
            return r;
        }

        internal static IEnumerable<GameObject> Roots() { return s_roots.ToArray(); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            var r = new List<GameObject>();
            foreach (var root in s_roots) Gather(root, r);
            return r;
        }
        private static void Gather(GameObject go, List<GameObject> r)
        {
            r.Add(go);
            foreach (var c in go.transform.m_children) Gather(c.gameObject, r);
        }
        internal static void AddRoot(GameObject go)
        {
            if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static void ComponentAdded(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            s_behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        // Awake then OnEnable on every behaviour of a tree that has just become active.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            var list = new List<Behaviour>();
            CollectActive(go, list);
            foreach (var b in list)
            {
                if (!s_behaviours.Contains(b)) s_behaviours.Add(b);
                if (!b.m_destroyed && b.m_gameObject.activeInHierarchy) Wake(b);
            }
        }
        private static void CollectActive(GameObject go, List<Behaviour> list)
        {
            if (!go.m_activeSelf) return;
            foreach (var c in go.m_components) if (c is Behaviour) list.Add((Behaviour)c);
            foreach (var ch in go.transform.m_children) CollectActive(ch.gameObject, list);
        }
        private static void Wake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy) CallEnable(b);
        }

        internal static void Deactivate(GameObject go)
        {
            var list = new List<Behaviour>();
            foreach (var b in go.GetComponentsList<Behaviour>(true, true)) list.Add(b);
            foreach (var b in list)
            {
                if (b.m_enableCalled) CallDisable(b);
                var mb = b as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
            }
        }

        internal static void CallEnable(Behaviour b)
        {
            if (b.m_enableCalled) return;
            b.m_enableCalled = true;
            Call(b, "OnEnable");
        }
        internal static void CallDisable(Behaviour b)
        {
            if (!b.m_enableCalled) return;
            b.m_enableCalled = false;
            Call(b, "OnDisable");
        }
        private static void CallStart(Behaviour b)
        {
            b.m_started = true;
            var r = Call(b, "Start");
            var routine = r as System.Collections.IEnumerator;
            if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o.m_destroyQueued) return;
            o.m_destroyQueued = true;
            s_destroyQueue.Add(o);
        }
        internal static void DestroyLater(Object o, float t) { s_delayed.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }
        private static void FlushDestroyed()
        {
            while (s_destroyQueue.Count > 0)
            {
                var list = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (var o in list) if (!o.m_destroyed) o.DestroyNow();
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            foreach (var ch in go.transform.m_children.ToArray()) DestroyGameObject(ch.gameObject);
            foreach (var c in go.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            go.m_destroyed = true;
            go.transform.m_destroyed = true;
            var t = go.transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            s_roots.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.m_enableCalled) CallDisable(b);
                var mb = b as MonoBehaviour;
                if (mb != null) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
                if (b.m_awoken) Call(b, "OnDestroy");
                s_behaviours.Remove(b);
            }
            c.m_destroyed = true;
            c.gameObject.m_components.Remove(c);
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (var b in Live()) InvokeByName(b, message, arg);
        }

        private static object Call(Behaviour b, string method)
        {
            var m = Find(b.GetType(), method);
            if (m == null || m.GetParameters().Length != 0) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object CallByName(Component c, string method, object arg)
        {
            var m = Find(c.GetType(), method);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length > 1) return null;
            try
            {
                return m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool InvokeByName(Component c, string method, object arg)
        {
            if (Find(c.GetType(), method) == null) return false;
            CallByName(c, method, arg);
            return true;
        }

        private static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_methods.TryGetValue(type, out cache)) s_methods[type] = cache = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (cache.TryGetValue(name, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethod || mi.GetParameters().Length > 2) continue;
                    if (m == null || mi.GetParameters().Length < m.GetParameters().Length) m = mi;
                }
            }
            cache[name] = m;
            return m;
        }

        private static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class Time
    {
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static float s_timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This stub returns the raw frame delta, while Unity returns a smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This stub returns the frame time, while Unity returns the time of the latest fixed step.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// This stub counts from the last Reset rather than from a scene load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unlike Unity, deltaTime is not capped by a maximum delta, so a large dt passes
            // straight into time.
            deltaTime = dt * s_timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
