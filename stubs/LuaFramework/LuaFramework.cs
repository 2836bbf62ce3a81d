// Replacement for the LuaFramework the code names: AppFacade starts a LuaManager that owns the LuaState, binds the Wraps and runs the game's Lua entry.
using System;
using System.Text;
using LuaInterface;

namespace LuaFramework
{
    public static class AppConst
    {
        /// <summary>The game's Lua entry script, run at start-up when it exists.</summary>
        public const string LuaEntryFile = "Main";
        /// <summary>The list of Lua files (one a line) that the debug panel reloads.</summary>
        public const string LuaFileListName = "luafilelist.txt";
    }

    public class AppFacade
    {
        private static AppFacade s_instance;
        public static AppFacade Instance { get { return s_instance ?? (s_instance = new AppFacade()); } }

        public void StartUp() { LuaManager.instance.InitStart(); }
        public void UpdateEx() { LuaManager.instance.CallFrame("Update"); }
        public void LateUpdateEx() { LuaManager.instance.CallFrame("LateUpdate"); }
        public void FixedUpdateEx() { LuaManager.instance.CallFrame("FixedUpdate"); }
    }

    public class LuaManager
    {
        private static LuaManager s_instance;
        private LuaState m_lua;

        public static LuaManager instance { get { return s_instance ?? (s_instance = new LuaManager()); } }
        public static LuaManager GetInstance() { return instance; }
        public LuaState lua { get { return m_lua; } }

        /// <summary>
        /// Creates the Lua state, binds every Wrap through the game's LuaBinder (found by name, as
        /// it is generated into the game) and runs the entry script when the Lua folder has one.
        /// </summary>
        public void InitStart()
        {
            if (m_lua != null) m_lua.Dispose();
            m_lua = new LuaState();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var binder = asm.GetType("LuaBinder");
                var bind = binder != null ? binder.GetMethod("Bind", new[] { typeof(LuaState) }) : null;
                if (bind != null) { bind.Invoke(null, new object[] { m_lua }); break; }
            }
            m_lua.Start();
            if (LuaFileUtils.Instance.FindFile(AppConst.LuaEntryFile) != null) DoFile(AppConst.LuaEntryFile);
        }

        public void DoFile(string fileName)
        {
            if (m_lua == null) InitStart();
            m_lua.DoFile(fileName);
        }

        public LuaFunction GetFunction(string funcName, bool beLogMiss = true)
        {
            return m_lua != null ? m_lua.GetFunction(funcName, beLogMiss) : null;
        }

        /// <summary>Calls a Lua function by dotted name; null when no loaded script defines it.</summary>
        public object[] CallFunction(string funcName, params object[] args)
        {
            var f = GetFunction(funcName);
            if (f == null) return null;
            try { return f.Call(args); }
            finally { f.Dispose(); }
        }

        // The global per-frame functions of the entry script, when it defines them.
        internal void CallFrame(string funcName)
        {
            if (m_lua == null) return;
            var f = m_lua.GetFunction(funcName, false);
            if (f == null) return;
            try { f.Call(); }
            catch (LuaException e) { UnityEngine.Debug.LogError(e.Message); }
            finally { f.Dispose(); }
        }

        public void Close()
        {
            if (m_lua != null) m_lua.Dispose();
            m_lua = null;
        }
    }

    public class NetworkManager
    {
        private static NetworkManager s_instance;
        public static NetworkManager GetInstance() { return s_instance ?? (s_instance = new NetworkManager()); }

        /// <summary>Calls Network.funcName in Lua.</summary>
        public object[] CallMethod(string funcName, params object[] args)
        {
            return Util.CallMethod("Network", funcName, args);
        }
    }

    public static class Util
    {

        /// <summary>Milliseconds since 1970.</summary>
        public static long GetTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>Calls module.func in Lua (func alone when module is empty).</summary>
        public static object[] CallMethod(string module, string func, params object[] args)
        {
            return LuaManager.instance.CallFunction(string.IsNullOrEmpty(module) ? func : module + "." + func, args);
        }

        /// <summary>Writes a message's content to the log.</summary>
        public static void DumpObject(SpObject obj)
        {
            UnityEngine.Debug.Log(obj == null ? "nil" : obj.ToString());
        }
        public static void DumpObject(SpObject obj, int indent, StringBuilder sb)
        {
            if (obj == null) { sb.Append("nil"); return; }
            obj.Dump(sb, indent);
        }
    }
}
