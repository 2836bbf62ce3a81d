// Engine stand-in: AndroidJavaClass and AndroidJavaObject reach the Java classes that stubs/Sdk stands in for, by class name; any other class is not found, as off a device.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The Java classes the player can reach: a C# stand-in type for each Java class name.</summary>
    public static class AndroidJavaRuntime
    {
        private static readonly Dictionary<string, Type> s_classes = new Dictionary<string, Type>();
        public static void Register(string javaClassName, Type standIn) { s_classes[javaClassName] = standIn; }
        internal static Type Find(string javaClassName)
        {
            Type t;
            if (s_classes.TryGetValue(javaClassName, out t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var ty in SafeTypes(asm))
                {
                    var attr = (JavaClassAttribute)Attribute.GetCustomAttribute(ty, typeof(JavaClassAttribute));
                    if (attr != null && attr.name == javaClassName) return s_classes[javaClassName] = ty;
                }
            }
            throw new Exception("java.lang.ClassNotFoundException: " + javaClassName);
        }
        private static Type[] SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, x => x != null); }
        }
        internal static object Invoke(Type t, object target, string method, object[] args)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var m in t.GetMethods(flags))
            {
                if (m.Name != method || m.GetParameters().Length != (args ?? new object[0]).Length) continue;
                return m.Invoke(target, args);
            }
            throw new Exception("java.lang.NoSuchMethodError: " + t.Name + "." + method);
        }
        internal static object Wrap(object v)
        {
            return v == null || v is string || v.GetType().IsPrimitive || v is AndroidJavaObject ? v : new AndroidJavaObject(v);
        }
    }

    /// <summary>Marks a stand-in type with the Java class name it answers for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string name;
        public JavaClassAttribute(string name) { this.name = name; }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly Type m_type;
        protected readonly object m_instance;

        internal AndroidJavaObject(object instance) { m_instance = instance; m_type = instance.GetType(); }
        protected AndroidJavaObject(Type type) { m_type = type; }
        public AndroidJavaObject(string className, params object[] args)
        {
            m_type = AndroidJavaRuntime.Find(className);
            m_instance = Activator.CreateInstance(m_type, args);
        }

        public void Call(string methodName, params object[] args) { AndroidJavaRuntime.Invoke(m_type, m_instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Cast<T>(AndroidJavaRuntime.Invoke(m_type, m_instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { AndroidJavaRuntime.Invoke(m_type, null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Cast<T>(AndroidJavaRuntime.Invoke(m_type, null, methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Cast<T>(Member(null, fieldName)); }
        public T Get<T>(string fieldName) { return Cast<T>(Member(m_instance, fieldName)); }

        private object Member(object target, string name)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var f = m_type.GetField(name, flags);
            if (f != null) return f.GetValue(target);
            var p = m_type.GetProperty(name, flags);
            if (p != null) return p.GetValue(target, null);
            throw new Exception("java.lang.NoSuchFieldError: " + m_type.Name + "." + name);
        }
        private static T Cast<T>(object v)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)AndroidJavaRuntime.Wrap(v);
            return v == null ? default(T) : (T)v;
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(AndroidJavaRuntime.Find(className)) { }
    }
}
