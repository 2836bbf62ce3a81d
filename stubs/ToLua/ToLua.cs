// Replacement for ToLua's LuaDLL, ToLua, TypeChecker, LuaFunction, LuaTable and LuaFileUtils, on the KeraLua package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using KeraLua;
using UnityEngine;

namespace LuaInterface
{
    public static class LuaDLL
    {
        private static Lua S(IntPtr L) { return Lua.FromIntPtr(L); }

        public static int lua_gettop(IntPtr L) { return S(L).GetTop(); }
        public static void lua_settop(IntPtr L, int top) { S(L).SetTop(top); }
        public static void lua_pop(IntPtr L, int n) { S(L).Pop(n); }
        public static LuaTypes lua_type(IntPtr L, int index) { return (LuaTypes)(int)S(L).Type(index); }
        public static bool lua_isnil(IntPtr L, int index) { return S(L).IsNil(index); }
        public static double lua_tonumber(IntPtr L, int index) { return S(L).ToNumber(index); }
        public static int lua_tointeger(IntPtr L, int index) { return (int)S(L).ToNumber(index); }
        public static bool lua_toboolean(IntPtr L, int index) { return S(L).ToBoolean(index); }
        public static string lua_tostring(IntPtr L, int index) { return S(L).ToString(index, false); }
        public static void lua_pushnil(IntPtr L) { S(L).PushNil(); }
        public static void lua_pushnumber(IntPtr L, double n) { S(L).PushNumber(n); }
        public static void lua_pushinteger(IntPtr L, long n) { S(L).PushInteger(n); }
        public static void lua_pushboolean(IntPtr L, bool b) { S(L).PushBoolean(b); }
        public static void lua_pushstring(IntPtr L, string s) { if (s == null) S(L).PushNil(); else S(L).PushString(s); }

        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            var s = S(L);
            if (!s.IsNumber(stackPos)) throw ArgError(L, stackPos, "number");
            return s.ToNumber(stackPos);
        }
        public static bool luaL_checkboolean(IntPtr L, int stackPos)
        {
            var s = S(L);
            if (!s.IsBoolean(stackPos)) throw ArgError(L, stackPos, "boolean");
            return s.ToBoolean(stackPos);
        }
        public static long tolua_toint64(IntPtr L, int stackPos) { return S(L).IsInteger(stackPos) ? S(L).ToInteger(stackPos) : (long)S(L).ToNumber(stackPos); }
        public static long tolua_checkint64(IntPtr L, int stackPos)
        {
            if (!S(L).IsNumber(stackPos)) throw ArgError(L, stackPos, "long");
            return tolua_toint64(L, stackPos);
        }
        public static void tolua_pushint64(IntPtr L, long n) { S(L).PushInteger(n); }

        internal static LuaException ArgError(IntPtr L, int pos, string expected)
        {
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", pos, expected, S(L).TypeName(pos)));
        }

        /// <summary>Reports an error to the Lua caller: the wrapper around the function raises it.</summary>
        public static int luaL_throw(IntPtr L, string message)
        {
            var s = S(L);
            s.PushLightUserData(LuaState.Marker);
            s.PushString(message ?? "error");
            return 2;
        }
        public static int toluaL_exception(IntPtr L, Exception e)
        {
            return luaL_throw(L, e is LuaException ? e.Message : e.GetType().Name + ": " + e.Message);
        }
        public static int toluaL_exception(IntPtr L, Exception e, string msg)
        {
            return msg == null ? toluaL_exception(L, e) : luaL_throw(L, msg);
        }
        public static int toluaL_exception(IntPtr L, Exception e, object o, string msg = null)
        {
            return msg == null ? toluaL_exception(L, e) : luaL_throw(L, msg + ": " + e.Message);
        }
    }

    public static class ToLua
    {
        private static Lua S(IntPtr L) { return Lua.FromIntPtr(L); }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = S(L).GetTop();
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
        }

        public static void Push(IntPtr L, Vector3 v) { PushTable(L, "x", v.x, "y", v.y, "z", v.z); }
        public static void Push(IntPtr L, Vector2 v) { PushTable(L, "x", v.x, "y", v.y); }
        public static void Push(IntPtr L, Vector4 v) { PushTable(L, "x", v.x, "y", v.y, "z", v.z, "w", v.w); }
        public static void Push(IntPtr L, Quaternion q) { PushTable(L, "x", q.x, "y", q.y, "z", q.z, "w", q.w); }
        public static void Push(IntPtr L, Color c) { PushTable(L, "r", c.r, "g", c.g, "b", c.b, "a", c.a); }
        private static void PushTable(IntPtr L, params object[] kv)
        {
            var s = S(L);
            s.CreateTable(0, kv.Length / 2);
            for (int i = 0; i < kv.Length; i += 2)
            {
                s.PushNumber((float)kv[i + 1]);
                s.SetField(-2, (string)kv[i]);
            }
        }
        public static void Push(IntPtr L, string s) { LuaDLL.lua_pushstring(L, s); }
        public static void Push(IntPtr L, bool b) { S(L).PushBoolean(b); }
        public static void Push(IntPtr L, int n) { S(L).PushInteger(n); }
        public static void Push(IntPtr L, long n) { S(L).PushInteger(n); }
        public static void Push(IntPtr L, float n) { S(L).PushNumber(n); }
        public static void Push(IntPtr L, double n) { S(L).PushNumber(n); }
        public static void Push(IntPtr L, LuaBaseRef r)
        {
            if (r == null) S(L).PushNil();
            else r.PushRef();
        }
        public static void Push(IntPtr L, Delegate d) { PushObject(L, d); }
        public static void Push(IntPtr L, UnityEngine.Object obj) { PushObject(L, obj); }

        /// <summary>Numbers, strings and booleans as Lua values, vectors as tables, anything else as an object.</summary>
        public static void Push(IntPtr L, object o)
        {
            if (o == null) { S(L).PushNil(); return; }
            if (o is string) { Push(L, (string)o); return; }
            if (o is bool) { Push(L, (bool)o); return; }
            if (o is int || o is short || o is byte || o is uint || o is long) { S(L).PushInteger(Convert.ToInt64(o)); return; }
            if (o is float || o is double) { S(L).PushNumber(Convert.ToDouble(o)); return; }
            if (o is Vector3) { Push(L, (Vector3)o); return; }
            if (o is Vector2) { Push(L, (Vector2)o); return; }
            if (o is Vector4) { Push(L, (Vector4)o); return; }
            if (o is Quaternion) { Push(L, (Quaternion)o); return; }
            if (o is Color) { Push(L, (Color)o); return; }
            if (o is LuaBaseRef) { Push(L, (LuaBaseRef)o); return; }
            PushObject(L, o);
        }

        /// <summary>The object as userdata with its class's metatable; the same object is always the same userdata.</summary>
        public static void PushObject(IntPtr L, object o)
        {
            var s = S(L);
            if (o == null || (o is UnityEngine.Object && !(UnityEngine.Object)o)) { s.PushNil(); return; }
            var state = LuaState.Get(L);
            int id = state.translator.Add(o);
            s.GetGlobal("tolua");
            s.GetField(-1, "objects");
            s.Remove(-2);
            if (s.RawGetInteger(-1, id) == LuaType.UserData)
            {
                s.Remove(-2);
                return;
            }
            s.Pop(1);
            IntPtr p = s.NewUserData(4);
            Marshal.WriteInt32(p, id);
            if (!state.PushClassTable(o.GetType())) s.RawGetInteger(LuaRegistry.Index, state.ObjectMeta());
            s.SetMetaTable(-2);
            s.PushCopy(-1);
            s.RawSetInteger(-3, id);
            s.Remove(-2);
        }

        public static object ToObject(IntPtr L, int stackPos)
        {
            var s = S(L);
            if (s.Type(stackPos) != LuaType.UserData) return null;
            IntPtr p = s.ToUserData(stackPos);
            return p == IntPtr.Zero ? null : LuaState.Get(L).translator.Get(Marshal.ReadInt32(p));
        }

        /// <summary>Any Lua value as C#: numbers as double, tables as LuaTable, functions as LuaFunction.</summary>
        public static object ToVarObject(IntPtr L, int stackPos)
        {
            var s = S(L);
            switch (s.Type(stackPos))
            {
                case LuaType.Number: return s.ToNumber(stackPos);
                case LuaType.String: return s.ToString(stackPos, false);
                case LuaType.Boolean: return s.ToBoolean(stackPos);
                case LuaType.UserData: return ToObject(L, stackPos);
                case LuaType.Table: return ToLuaTable(L, stackPos);
                case LuaType.Function: return ToLuaFunction(L, stackPos);
                default: return null;
            }
        }

        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            var s = S(L);
            if (s.IsNil(stackPos)) return null;
            // An enum may come as its number.
            if (type.IsEnum && s.Type(stackPos) == LuaType.Number) return Enum.ToObject(type, (long)s.ToNumber(stackPos));
            object o = type == typeof(object) ? ToVarObject(L, stackPos) : ToObject(L, stackPos);
            if (o == null || !type.IsInstanceOfType(o)) throw LuaDLL.ArgError(L, stackPos, type.FullName);
            return o;
        }
        public static object CheckUnityObject(IntPtr L, int stackPos, Type type) { return CheckObject(L, stackPos, type); }
        public static Type CheckMonoType(IntPtr L, int stackPos) { return (Type)CheckObject(L, stackPos, typeof(Type)); }

        public static string ToString(IntPtr L, int stackPos)
        {
            var s = S(L);
            var t = s.Type(stackPos);
            if (t == LuaType.String || t == LuaType.Number) return s.ToString(stackPos, false);
            if (t == LuaType.UserData) { var o = ToObject(L, stackPos); return o != null ? o.ToString() : null; }
            return null;
        }
        public static string CheckString(IntPtr L, int stackPos)
        {
            var s = S(L);
            var t = s.Type(stackPos);
            if (t == LuaType.Nil) return null;
            if (t != LuaType.String && t != LuaType.Number) throw LuaDLL.ArgError(L, stackPos, "string");
            return s.ToString(stackPos, false);
        }
        public static byte[] CheckByteBuffer(IntPtr L, int stackPos)
        {
            if (S(L).Type(stackPos) != LuaType.String) throw LuaDLL.ArgError(L, stackPos, "string");
            return S(L).ToBuffer(stackPos, false);
        }

        private static float Field(Lua s, int idx, string name)
        {
            s.GetField(idx, name);
            float v = (float)s.ToNumber(-1);
            s.Pop(1);
            return v;
        }
        public static Vector3 ToVector3(IntPtr L, int stackPos)
        {
            var s = S(L);
            int i = s.AbsIndex(stackPos);
            if (s.Type(i) != LuaType.Table) throw LuaDLL.ArgError(L, stackPos, "Vector3");
            return new Vector3(Field(s, i, "x"), Field(s, i, "y"), Field(s, i, "z"));
        }
        public static Vector2 ToVector2(IntPtr L, int stackPos)
        {
            var s = S(L);
            int i = s.AbsIndex(stackPos);
            if (s.Type(i) != LuaType.Table) throw LuaDLL.ArgError(L, stackPos, "Vector2");
            return new Vector2(Field(s, i, "x"), Field(s, i, "y"));
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int stackPos)
        {
            var s = S(L);
            if (s.Type(stackPos) != LuaType.Function) return null;
            s.PushCopy(stackPos);
            var ptr = s.ToPointer(-1);
            return new LuaFunction(LuaState.Get(L), s.Ref(LuaRegistry.Index), null) { pointer = ptr };
        }
        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
        {
            var t = S(L).Type(stackPos);
            if (t == LuaType.Nil) return null;
            if (t != LuaType.Function) throw LuaDLL.ArgError(L, stackPos, "function");
            return ToLuaFunction(L, stackPos);
        }
        public static LuaTable ToLuaTable(IntPtr L, int stackPos)
        {
            var s = S(L);
            if (s.Type(stackPos) != LuaType.Table) return null;
            s.PushCopy(stackPos);
            return new LuaTable(LuaState.Get(L), s.Ref(LuaRegistry.Index));
        }
        public static LuaTable CheckLuaTable(IntPtr L, int stackPos)
        {
            var t = S(L).Type(stackPos);
            if (t == LuaType.Nil) return null;
            if (t != LuaType.Table) throw LuaDLL.ArgError(L, stackPos, "table");
            return ToLuaTable(L, stackPos);
        }

        public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
        {
            var r = new object[Math.Max(0, count)];
            for (int i = 0; i < r.Length; i++) r[i] = ToVarObject(L, stackPos + i);
            return r;
        }

        public static int op_ToString(IntPtr L)
        {
            var o = ToObject(L, 1);
            S(L).PushString(o != null ? o.ToString() : "null");
            return 1;
        }
    }

    public static class TypeChecker
    {
        /// <summary>Whether the arguments from pos on fit the types, in order.</summary>
        public static bool CheckTypes(IntPtr L, int pos, params Type[] types)
        {
            for (int i = 0; i < types.Length; i++)
                if (!CheckType(L, types[i], pos + i)) return false;
            return true;
        }
        public static bool CheckParamsType(IntPtr L, Type t, int begin, int count)
        {
            for (int i = 0; i < count; i++)
                if (!CheckType(L, t, begin + i)) return false;
            return true;
        }
        public static bool CheckType(IntPtr L, Type t, int pos)
        {
            var s = Lua.FromIntPtr(L);
            var lt = s.Type(pos);
            if (t == typeof(object)) return lt != LuaType.None;
            if (lt == LuaType.Nil) return !t.IsValueType;
            if (t == typeof(string)) return lt == LuaType.String;
            if (t == typeof(bool)) return lt == LuaType.Boolean;
            if (t.IsPrimitive) return lt == LuaType.Number;
            if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Quaternion)) return lt == LuaType.Table;
            if (t == typeof(LuaTable)) return lt == LuaType.Table;
            if (t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t)) return lt == LuaType.Function || (lt == LuaType.UserData && t.IsInstanceOfType(ToLua.ToObject(L, pos)));
            if (lt != LuaType.UserData) return false;
            return t.IsInstanceOfType(ToLua.ToObject(L, pos));
        }
    }

    /// <summary>A Lua value kept in the registry for C#.</summary>
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState m_state;
        protected int m_ref;
        protected LuaBaseRef(LuaState state, int reference) { m_state = state; m_ref = reference; }
        internal void PushRef() { m_state.lua.RawGetInteger(LuaRegistry.Index, m_ref); }
        public virtual void Dispose()
        {
            if (m_ref != 0 && LuaState.mainState == m_state) m_state.lua.Unref(LuaRegistry.Index, m_ref);
            m_ref = 0;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public readonly string name;
        internal IntPtr pointer;
        /// <summary>Where the Lua function lives: the same function gives the same pointer.</summary>
        public IntPtr Pointer { get { return pointer; } }
        internal LuaFunction(LuaState state, int reference, string name) : base(state, reference) { this.name = name; }

        /// <summary>Calls the function; a Lua error comes back as a LuaException.</summary>
        public object[] Call(params object[] args)
        {
            var s = m_state.lua;
            int top = s.GetTop();
            PushRef();
            if (args != null) foreach (var a in args) ToLua.Push(m_state.L, a);
            if (s.PCall(args != null ? args.Length : 0, -1, 0) != LuaStatus.OK)
            {
                string msg = s.ToString(-1, false);
                s.SetTop(top);
                throw new LuaException(msg);
            }
            int n = s.GetTop() - top;
            var r = new object[n];
            for (int i = 0; i < n; i++) r[i] = ToLua.ToVarObject(m_state.L, top + 1 + i);
            s.SetTop(top);
            return r;
        }
        public R Invoke<R>() { return Cast<R>(Call()); }
        public R Invoke<T1, R>(T1 a) { return Cast<R>(Call(a)); }
        public R Invoke<T1, T2, R>(T1 a, T2 b) { return Cast<R>(Call(a, b)); }
        private static R Cast<R>(object[] r)
        {
            if (r == null || r.Length == 0 || r[0] == null) return default(R);
            if (r[0] is R) return (R)r[0];
            return (R)Convert.ChangeType(r[0], typeof(R));
        }
    }

    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(LuaState state, int reference) : base(state, reference) { }
        public object this[string key]
        {
            get
            {
                var s = m_state.lua;
                PushRef();
                s.GetField(-1, key);
                var v = ToLua.ToVarObject(m_state.L, -1);
                s.Pop(2);
                return v;
            }
            set
            {
                var s = m_state.lua;
                PushRef();
                ToLua.Push(m_state.L, value);
                s.SetField(-2, key);
                s.Pop(1);
            }
        }
        public object this[int index]
        {
            get
            {
                var s = m_state.lua;
                PushRef();
                s.RawGetInteger(-1, index);
                var v = ToLua.ToVarObject(m_state.L, -1);
                s.Pop(2);
                return v;
            }
        }
        public int Length
        {
            get
            {
                PushRef();
                int n = (int)m_state.lua.Length(-1);
                m_state.lua.Pop(1);
                return n;
            }
        }
        public LuaFunction GetLuaFunction(string key)
        {
            var s = m_state.lua;
            PushRef();
            s.GetField(-1, key);
            s.Remove(-2);
            if (s.Type(-1) != LuaType.Function) { s.Pop(1); return null; }
            return new LuaFunction(m_state, s.Ref(LuaRegistry.Index), key);
        }
    }

    /// <summary>Finds Lua scripts in its search paths (the game's Lua folder by default).</summary>
    public class LuaFileUtils
    {
        private static LuaFileUtils s_instance;
        private readonly List<string> m_paths = new List<string>();

        public static LuaFileUtils Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new LuaFileUtils();
                    s_instance.AddSearchPath(Path.Combine(Application.dataPath, "Lua"));
                }
                return s_instance;
            }
        }
        public bool beZip { get; set; }
        public void AddSearchPath(string path)
        {
            if (!m_paths.Contains(path)) m_paths.Insert(0, path);
        }
        public string FindFile(string fileName)
        {
            string name = fileName.Replace('.', '/');
            if (name.EndsWith("/lua")) name = name.Substring(0, name.Length - 4);
            foreach (var p in m_paths)
            {
                string full = Path.Combine(p, name + ".lua");
                if (File.Exists(full)) return full;
            }
            return File.Exists(fileName) ? fileName : null;
        }
        public string ReadStringFromFile(string fileName)
        {
            string path = FindFile(fileName) ?? FindPlain(fileName);
            return path != null ? File.ReadAllText(path) : null;
        }
        private string FindPlain(string fileName)
        {
            foreach (var p in m_paths)
            {
                string full = Path.Combine(p, fileName);
                if (File.Exists(full)) return full;
            }
            return null;
        }
        public byte[] ReadFile(string fileName)
        {
            string path = FindFile(fileName);
            return path != null ? File.ReadAllBytes(path) : null;
        }
    }
}
