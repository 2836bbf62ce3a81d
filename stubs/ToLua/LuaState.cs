// Replacement for ToLua's LuaState: a Lua VM from the KeraLua package, with C# classes registered the way ToLua's Wraps register them.
using System;
using System.Collections.Generic;
using System.IO;
using KeraLua;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoToLuaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExportToLuaAttribute : Attribute { }

    /// <summary>The record lua_getinfo fills (here only what a hook reads).</summary>
    public struct Lua_Debug
    {
        public int eventcode;
        public IntPtr name;
        public IntPtr namewhat;
        public IntPtr what;
        public IntPtr source;
        public int currentline;
        public int linedefined;
        public int lastlinedefined;
    }

    /// <summary>
    /// C# functions never raise a Lua error across managed frames: on failure they return the error
    /// marker and the message, and the Lua closure that wraps each of them raises the error.
    /// </summary>
    public class LuaState : IDisposable
    {
        private static readonly Dictionary<IntPtr, LuaState> s_states = new Dictionary<IntPtr, LuaState>();
        private readonly Lua m_lua;
        private readonly List<KeraLua.LuaFunction> m_keepAlive = new List<KeraLua.LuaFunction>();
        private readonly Dictionary<Type, int> m_classRefs = new Dictionary<Type, int>();
        private readonly Stack<int> m_scopes = new Stack<int>();
        private int m_wrapRef;
        internal readonly ObjectTranslator translator = new ObjectTranslator();

        public static LuaState mainState { get; private set; }

        public LuaState()
        {
            m_lua = new Lua();
            m_lua.OpenLibs();
            s_states[m_lua.Handle] = this;
            mainState = this;
            Init();
        }

        public IntPtr L { get { return m_lua.Handle; } }
        internal Lua lua { get { return m_lua; } }

        internal static LuaState Get(IntPtr L)
        {
            LuaState s;
            if (s_states.TryGetValue(L, out s)) return s;
            var main = Lua.FromIntPtr(L).MainThread;
            return main != null && s_states.TryGetValue(main.Handle, out s) ? s : mainState;
        }

        private void Init()
        {
            // The object table (weak values), and the helpers every class uses, written in Lua.
            Run(@"
local marker = ...
tolua = tolua or {}
tolua.objects = setmetatable({}, { __mode = 'v' })
function tolua.wrap(raw)
  return function(...)
    local r = table.pack(raw(...))
    if r[1] == marker then error(r[2], 2) end
    return table.unpack(r, 1, r.n)
  end
end
local function lookup(cls, k)
  local c = cls
  while c do
    local v = rawget(c, k)
    if v ~= nil then return v, false end
    local g = rawget(c, '.get')[k]
    if g then return g, true end
    c = rawget(c, '.base')
  end
end
function tolua.class(name, base)
  local cls = { ['.get'] = {}, ['.set'] = {}, ['.base'] = base, ['.name'] = name }
  cls.__index = function(obj, k)
    local v, getter = lookup(cls, k)
    if getter then return v(obj) end
    return v
  end
  cls.__newindex = function(obj, k, value)
    local c = cls
    while c do
      local s = rawget(c, '.set')[k]
      if s then return s(obj, value) end
      c = rawget(c, '.base')
    end
    if type(obj) == 'table' then rawset(obj, k, value) return end
    error('field or property ' .. tostring(k) .. ' does not exist on ' .. name, 2)
  end
  setmetatable(cls, { __index = function(t, k)
      local v, getter = lookup(cls, k)
      if getter then return v(t) end
      return v
    end, __newindex = cls.__newindex })
  return cls
end
", "tolua", Marker);
            m_lua.GetGlobal("tolua");
            m_lua.GetField(-1, "wrap");
            m_wrapRef = m_lua.Ref(LuaRegistry.Index);
            m_lua.Pop(1);
            PushCSFunction(GcObject);
            m_lua.SetGlobal("__tolua_gc");
            PushCSFunction(TypeOf);
            m_lua.SetGlobal("typeof");
        }

        // typeof(Class): the System.Type of a registered class's table, as tolua.typeof gives it.
        private static int TypeOf(IntPtr L)
        {
            var s = Get(L);
            foreach (var kv in s.m_classRefs)
            {
                s.m_lua.RawGetInteger(LuaRegistry.Index, kv.Value);
                bool same = s.m_lua.RawEqual(-1, 1);
                s.m_lua.Pop(1);
                if (same)
                {
                    ToLua.PushObject(L, kv.Key);
                    return 1;
                }
            }
            s.m_lua.PushNil();
            return 1;
        }

        internal static readonly IntPtr Marker = new IntPtr(0x70a1e7);

        private void Run(string chunk, string name, IntPtr arg)
        {
            if (m_lua.LoadString(chunk, name) != LuaStatus.OK) throw new LuaException(m_lua.ToString(-1));
            m_lua.PushLightUserData(arg);
            if (m_lua.PCall(1, 0, 0) != LuaStatus.OK) throw new LuaException(m_lua.ToString(-1));
        }

        private static int GcObject(IntPtr L)
        {
            var s = Get(L);
            if (s == null) return 0;
            var p = s.m_lua.ToUserData(1);
            if (p != IntPtr.Zero) s.translator.Remove(System.Runtime.InteropServices.Marshal.ReadInt32(p));
            return 0;
        }

        // Pushes a C# function as a Lua function that raises the errors it reports.
        internal void PushCSFunction(LuaCSFunction fn)
        {
            // An exception must not cross into the native Lua code: it becomes the error marker.
            KeraLua.LuaFunction f = p =>
            {
                try { return fn(p); }
                catch (Exception e) { return LuaDLL.toluaL_exception(p, e); }
            };
            m_keepAlive.Add(f);
            m_lua.RawGetInteger(LuaRegistry.Index, m_wrapRef);
            m_lua.PushCFunction(f);
            m_lua.Call(1, 1);
        }

        /// <summary>
        /// Start does nothing in this stub, because the constructor already sets up the Lua
        /// helpers; ToLua's Start opens its Lua-side base libraries.
        /// </summary>
        public void Start() { }

        /// <summary>Opens a module table (null: the globals) that the classes after it go into.</summary>
        public void BeginModule(string name)
        {
            if (name == null)
            {
                m_lua.PushGlobalTable();
            }
            else
            {
                if (m_lua.GetField(-1, name) != LuaType.Table)
                {
                    m_lua.Pop(1);
                    m_lua.NewTable();
                    m_lua.PushCopy(-1);
                    m_lua.SetField(-3, name);
                }
            }
            m_scopes.Push(0);
        }
        public void EndModule()
        {
            m_scopes.Pop();
            m_lua.Pop(1);
        }

        public int BeginClass(Type t, Type baseType, string name = null)
        {
            name = name ?? t.Name;
            int baseRef = 0;
            if (baseType != null && baseType != typeof(object)) m_classRefs.TryGetValue(baseType, out baseRef);
            m_lua.GetGlobal("tolua");
            m_lua.GetField(-1, "class");
            m_lua.Remove(-2);
            m_lua.PushString(name);
            if (baseRef != 0) m_lua.RawGetInteger(LuaRegistry.Index, baseRef);
            else m_lua.PushNil();
            m_lua.Call(2, 1);
            PushCSFunction(GcObject);
            m_lua.SetField(-2, "__gc");
            m_lua.PushCopy(-1);
            int r = m_lua.Ref(LuaRegistry.Index);
            if (t != null) m_classRefs[t] = r;
            m_lua.PushCopy(-1);
            m_lua.SetField(-3, name);
            return r;
        }
        public void EndClass() { m_lua.Pop(1); }
        public int BeginEnum(Type t) { return BeginClass(t, null); }
        public void EndEnum() { EndClass(); }
        public int BeginStaticLibs(string name) { return BeginClass(null, null, name); }
        public void EndStaticLibs() { EndClass(); }

        public void RegFunction(string name, LuaCSFunction func)
        {
            PushCSFunction(func);
            m_lua.SetField(-2, name);
        }
        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            if (get != null)
            {
                m_lua.GetField(-1, ".get");
                PushCSFunction(get);
                m_lua.SetField(-2, name);
                m_lua.Pop(1);
            }
            if (set != null)
            {
                m_lua.GetField(-1, ".set");
                PushCSFunction(set);
                m_lua.SetField(-2, name);
                m_lua.Pop(1);
            }
        }
        public void RegConstant(string name, double d)
        {
            m_lua.PushNumber(d);
            m_lua.SetField(-2, name);
        }

        // The metatable of the nearest registered class of the object's type.
        internal bool PushClassTable(Type t)
        {
            for (var ty = t; ty != null; ty = ty.BaseType)
            {
                int r;
                if (m_classRefs.TryGetValue(ty, out r))
                {
                    m_lua.RawGetInteger(LuaRegistry.Index, r);
                    return true;
                }
            }
            foreach (var it in t.GetInterfaces())
            {
                int r;
                if (m_classRefs.TryGetValue(it, out r))
                {
                    m_lua.RawGetInteger(LuaRegistry.Index, r);
                    return true;
                }
            }
            return false;
        }
        internal int ObjectMeta()
        {
            int r;
            if (m_classRefs.TryGetValue(typeof(object), out r)) return r;
            m_lua.PushGlobalTable();
            r = BeginClass(typeof(object), null, "System_Object");
            RegFunction("__tostring", ToLua.op_ToString);
            EndClass();
            m_lua.Pop(1);
            return r;
        }

        public void DoString(string chunk, string chunkName = "LuaState.DoString")
        {
            if (m_lua.LoadString(chunk, chunkName) != LuaStatus.OK) ThrowTop();
            if (m_lua.PCall(0, 0, 0) != LuaStatus.OK) ThrowTop();
        }

        /// <summary>Runs a script found through LuaFileUtils' search paths.</summary>
        public void DoFile(string fileName)
        {
            string path = LuaFileUtils.Instance.FindFile(fileName);
            if (path == null) throw new LuaException("cannot open " + fileName);
            DoString(File.ReadAllText(path), "@" + fileName);
        }
        /// <summary>
        /// Require runs the file again on every call in this stub; ToLua's Require goes through
        /// Lua's require, which loads a module once and then returns its cached value.
        /// </summary>
        public void Require(string fileName) { DoFile(fileName); }

        private void ThrowTop()
        {
            string msg = m_lua.ToString(-1);
            m_lua.Pop(1);
            throw new LuaException(msg);
        }

        /// <summary>A global function by dotted name ("A.B.c"), or null when there is none.</summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            int top = m_lua.GetTop();
            try
            {
                var parts = name.Split('.');
                m_lua.GetGlobal(parts[0]);
                for (int i = 1; i < parts.Length; i++)
                {
                    if (m_lua.Type(-1) != LuaType.Table) { m_lua.PushNil(); break; }
                    m_lua.GetField(-1, parts[i]);
                    m_lua.Remove(-2);
                }
                if (m_lua.Type(-1) != LuaType.Function)
                {
                    if (beLogMiss) UnityEngine.Debug.LogWarning("Lua function " + name + " not exists");
                    return null;
                }
                return new LuaFunction(this, m_lua.Ref(LuaRegistry.Index), name);
            }
            finally
            {
                m_lua.SetTop(top);
            }
        }

        /// <summary>
        /// The name is read as one plain global in this stub, and a miss gives null without a log;
        /// ToLua's GetTable also walks a dotted path through nested tables.
        /// </summary>
        public LuaTable GetTable(string name)
        {
            m_lua.GetGlobal(name);
            if (m_lua.Type(-1) != LuaType.Table) { m_lua.Pop(1); return null; }
            return new LuaTable(this, m_lua.Ref(LuaRegistry.Index));
        }

        /// <summary>
        /// Get and set here use a single global name; ToLua's indexer also accepts a dotted path
        /// and resolves it through nested tables.
        /// </summary>
        public object this[string name]
        {
            get
            {
                m_lua.GetGlobal(name);
                var v = ToLua.ToVarObject(L, -1);
                m_lua.Pop(1);
                return v;
            }
            set
            {
                ToLua.Push(L, value);
                m_lua.SetGlobal(name);
            }
        }

        public object[] Call(string funcName, params object[] args)
        {
            var f = GetFunction(funcName);
            if (f == null) return null;
            try { return f.Call(args); }
            finally { f.Dispose(); }
        }

        public void LuaGC(LuaGCOptions what, int data = 0) { m_lua.GarbageCollector((LuaGC)(int)what, data); }
        /// <summary>
        /// CheckTop is empty in this stub; ToLua's CheckTop reports a Lua stack top that is not
        /// zero.
        /// </summary>
        public void CheckTop() { }
        /// <summary>
        /// Collect is empty in this stub; ToLua's Collect releases the Lua references that were
        /// queued for release when their wrappers were disposed.
        /// </summary>
        public void Collect() { }

        public void Dispose()
        {
            IntPtr handle = m_lua.Handle;
            m_lua.Dispose();
            s_states.Remove(handle);
            if (mainState == this) mainState = null;
        }
    }

    /// <summary>The C# objects that Lua holds, by id; the userdata of an object carries its id.</summary>
    internal class ObjectTranslator
    {
        private readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();
        private readonly Dictionary<object, int> m_ids = new Dictionary<object, int>(new Identity());
        private int m_next = 1;

        public int Add(object o)
        {
            int id;
            if (m_ids.TryGetValue(o, out id)) return id;
            id = m_next++;
            m_objects[id] = o;
            m_ids[o] = id;
            return id;
        }
        public bool TryGetId(object o, out int id) { return m_ids.TryGetValue(o, out id); }
        public object Get(int id)
        {
            object o;
            return m_objects.TryGetValue(id, out o) ? o : null;
        }
        public void Remove(int id)
        {
            object o;
            if (!m_objects.TryGetValue(id, out o)) return;
            m_objects.Remove(id);
            m_ids.Remove(o);
        }

        // Reference types by identity, value types (enums) by value.
        private class Identity : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return a != null && a.GetType().IsValueType ? a.Equals(b) : ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return o.GetType().IsValueType ? o.GetHashCode() : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
