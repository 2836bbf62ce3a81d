/// <summary>
/// Exposes ParticleManager to Lua through ToLua. Register opens a class table and binds three
/// methods, a string conversion and a read-only instance property, then closes the table. Each
/// bound callback reads its arguments from the Lua stack, forwards them to the C# object, pushes
/// any result back and returns how many values it pushed. PlayParticle chooses among ten overloads
/// by argument count and types, while the other two methods demand one fixed signature. Every
/// callback turns a thrown C# exception into a Lua error instead of letting it escape into the
/// native Lua caller.
/// </summary>
public class ParticleManagerWrap
{
    static public void Register(LuaInterface.LuaState L)
    {
        // All registrations sit between BeginClass and EndClass so they attach to the
        // ParticleManager class table, whose base type is given as object.
        L.BeginClass(typeof(ParticleManager), typeof(object), null);
        L.RegFunction("PlayParticle", (LuaInterface.LuaCSFunction) PlayParticle);
        L.RegFunction("PlayParticle_ParentOnly", (LuaInterface.LuaCSFunction) PlayParticle_ParentOnly);
        L.RegFunction("ClearCache", (LuaInterface.LuaCSFunction) ClearCache);
        L.RegFunction("__tostring", (LuaInterface.LuaCSFunction) LuaInterface.ToLua.op_ToString);
        // Only a getter is registered and the setter is null, so Lua can read instance but this
        // binding offers no way to assign it.
        L.RegVar("instance", (LuaInterface.LuaCSFunction) get_instance, null);
        L.EndClass();
    }

    /// <summary>
    /// The attribute marks the static method as a callback that native Lua code may invoke, which
    /// ahead-of-time compiled platforms need for reverse P/Invoke.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int PlayParticle(System.IntPtr L)
    {
        try
        {
            // lua_gettop gives the number of values on the stack, with the ParticleManager
            // receiver in slot 1, so count is the Lua-side argument count plus one; for example,
            // mgr:PlayParticle(5, tr) gives 3.
            int count = LuaInterface.LuaDLL.lua_gettop(L);

            // Branches are tried top to bottom and the first whose count and types both match
            // wins, so for three slots the order Transform, then Vector3, then float decides which
            // overload runs if more than one check passes.
            if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                // The C# cast truncates the Lua number toward zero, so 4.9 arrives as 4, and no
                // range check is made before the call.
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.GameObject o = obj.PlayParticle(arg0);
                // Push converts the returned GameObject for Lua, and returning 1 tells Lua that
                // one result is on the stack.
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Transform)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Transform arg1 = (UnityEngine.Transform) LuaInterface.ToLua.ToObject(L, 3);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Vector3)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Vector3 arg1 = LuaInterface.ToLua.ToVector3(L, 3);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(float)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                float arg1 = (float) LuaInterface.LuaDLL.lua_tonumber(L, 3);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Transform), typeof(float)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Transform arg1 = (UnityEngine.Transform) LuaInterface.ToLua.ToObject(L, 3);
                float arg2 = (float) LuaInterface.LuaDLL.lua_tonumber(L, 4);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Vector3), typeof(float)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Vector3 arg1 = LuaInterface.ToLua.ToVector3(L, 3);
                float arg2 = (float) LuaInterface.LuaDLL.lua_tonumber(L, 4);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 5 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Vector3 arg1 = LuaInterface.ToLua.ToVector3(L, 3);
                UnityEngine.Vector3 arg2 = LuaInterface.ToLua.ToVector3(L, 4);
                UnityEngine.Vector3 arg3 = LuaInterface.ToLua.ToVector3(L, 5);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2, arg3);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 6 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Transform), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Transform arg1 = (UnityEngine.Transform) LuaInterface.ToLua.ToObject(L, 3);
                UnityEngine.Vector3 arg2 = LuaInterface.ToLua.ToVector3(L, 4);
                UnityEngine.Vector3 arg3 = LuaInterface.ToLua.ToVector3(L, 5);
                UnityEngine.Vector3 arg4 = LuaInterface.ToLua.ToVector3(L, 6);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2, arg3, arg4);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 6 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(float)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Vector3 arg1 = LuaInterface.ToLua.ToVector3(L, 3);
                UnityEngine.Vector3 arg2 = LuaInterface.ToLua.ToVector3(L, 4);
                UnityEngine.Vector3 arg3 = LuaInterface.ToLua.ToVector3(L, 5);
                float arg4 = (float) LuaInterface.LuaDLL.lua_tonumber(L, 6);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2, arg3, arg4);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else if (count == 7 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(ParticleManager), typeof(int), typeof(UnityEngine.Transform), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), typeof(float)))
            {
                ParticleManager obj = (ParticleManager) LuaInterface.ToLua.ToObject(L, 1);
                int arg0 = (int) LuaInterface.LuaDLL.lua_tonumber(L, 2);
                UnityEngine.Transform arg1 = (UnityEngine.Transform) LuaInterface.ToLua.ToObject(L, 3);
                UnityEngine.Vector3 arg2 = LuaInterface.ToLua.ToVector3(L, 4);
                UnityEngine.Vector3 arg3 = LuaInterface.ToLua.ToVector3(L, 5);
                UnityEngine.Vector3 arg4 = LuaInterface.ToLua.ToVector3(L, 6);
                float arg5 = (float) LuaInterface.LuaDLL.lua_tonumber(L, 7);
                UnityEngine.GameObject o = obj.PlayParticle(arg0, arg1, arg2, arg3, arg4, arg5);
                LuaInterface.ToLua.Push(L, o);
                return 1;
            }
            else
            {
                // Any count or type combination not matched above, including calls with no id at
                // all, ends here and raises a Lua error naming the method.
                return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: ParticleManager.PlayParticle");
            }
        }
        catch (System.Exception e)
        {
            // Exceptions thrown by ParticleManager or by the conversions are caught and reported
            // as a Lua error, so they do not unwind through the native caller.
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int PlayParticle_ParentOnly(System.IntPtr L)
    {
        try
        {
            // This method has only one signature, so it requires exactly three stack values and
            // uses Check readers, which raise a Lua error on a wrong type instead of trying
            // alternatives.
            LuaInterface.ToLua.CheckArgsCount(L, 3);
            ParticleManager obj = (ParticleManager) LuaInterface.ToLua.CheckObject(L, 1, typeof(ParticleManager));
            int arg0 = (int) LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            UnityEngine.Transform arg1 = (UnityEngine.Transform) LuaInterface.ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.Transform));
            UnityEngine.GameObject o = obj.PlayParticle_ParentOnly(arg0, arg1);
            LuaInterface.ToLua.Push(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int ClearCache(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            ParticleManager obj = (ParticleManager) LuaInterface.ToLua.CheckObject(L, 1, typeof(ParticleManager));
            obj.ClearCache();
            // ClearCache gives nothing back, so zero results are reported to Lua.
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int get_instance(System.IntPtr L)
    {
        try
        {
            // The static ParticleManager.instance is read on every access, so Lua sees whatever it
            // currently holds.
            LuaInterface.ToLua.PushObject(L, ParticleManager.instance);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }
}
