// Engine stand-in: UnityEngine.Object with Unity's destroyed-object null, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object: an object counts as null once destroyed, through its ==
    /// operator, bool conversion and Equals. Destroy hands the object to EngineLoop. Instantiate
    /// copies a GameObject tree and maps each source object to its copy, then copies serialized
    /// fields so that references within the tree point at the copies. FindObjectsOfType walks the
    /// active scene objects.
    /// </summary>
    public class Object
    {
        private static int s_nextId = 1;
        private readonly int m_instanceId = s_nextId++;
        private string m_name = "";
        internal bool m_destroyed;
        internal bool m_destroyQueued;

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_instanceId; }
        public override int GetHashCode() { return m_instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !IsAlive(this)); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // Destroy takes effect at the end of the frame; t delays it by that many seconds.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) EngineLoop.DestroyLater(obj, t);
            else EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, while Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        /// <summary>
        /// Empty here, while Unity moves the target's root out of the scene so it survives a scene
        /// load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void DestroyNow() { m_destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var all = FindObjectsOfType(typeof(T));
            var r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { r.Add(go); continue; }
                foreach (var c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) r.Add(c);
            }
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
        }
        public static Object Instantiate(Object original) { return Clone(original, null, true, null); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null);
        }

        private static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                // MemberwiseClone carries m_instanceId over, so this copy has the original's
                // GetInstanceID, where Unity gives every clone a new one; its reference fields are
                // shared with the original.
                var copy = (Object)original.MemberwiseClone();
                copy.m_name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var newGo = CloneTree(srcGo, map);
            newGo.name = srcGo.name + "(Clone)";
            newGo.transform.SetParent(parent, worldStays);
            if (parent == null) EngineLoop.AddRoot(newGo);
            if (!worldStays || parent == null)
            {
                newGo.transform.localPosition = srcGo.transform.localPosition;
                newGo.transform.localRotation = srcGo.transform.localRotation;
                newGo.transform.localScale = srcGo.transform.localScale;
            }
            if (place != null) place(newGo.transform);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                var src = pair.Key as Component;
                if (src == null || src is Transform) continue;
                CopyFields(src, pair.Value, src.GetType(), map);
            }
            EngineLoop.Activate(newGo);
            return original is GameObject ? newGo : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.m_localPosition = src.transform.m_localPosition;
            t.m_localRotation = src.transform.m_localRotation;
            t.m_localScale = src.transform.m_localScale;
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }

        // Copies what Unity serializes: public and [SerializeField] fields, references inside the tree
        // pointing at the copy.
        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var ty = type; ty != null && ty != typeof(Object) && ty != typeof(Component) && ty != typeof(Behaviour) && ty != typeof(MonoBehaviour) && ty != typeof(object); ty = ty.BaseType)
            {
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    object nv;
                    if (TryCopyValue(v, f.FieldType, map, out nv)) f.SetValue(dst, nv);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static bool TryCopyValue(object v, Type type, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object)
            {
                object m;
                if (map.TryGetValue(v, out m)) result = m;
                return true;
            }
            if (type.IsValueType || v is string) return true;
            if (v is Array)
            {
                var arr = (Array)v;
                var et = type.GetElementType() ?? typeof(object);
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    TryCopyValue(arr.GetValue(i), et, map, out e);
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v)
                {
                    object ne;
                    TryCopyValue(e, et, map, out ne);
                    list.Add(ne);
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy;
                if (map.TryGetValue(v, out copy)) { result = copy; return true; }
                copy = Activator.CreateInstance(v.GetType(), true);
                map[v] = copy;
                CopyFields(v, copy, v.GetType(), map);
                result = copy;
                return true;
            }
            return false;
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
