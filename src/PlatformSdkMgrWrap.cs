/// <summary>
/// Exposes PlatformSdkMgr to Lua through ToLua. Register binds ten instance methods, a
/// parameterless New constructor and a string conversion. It also binds the static s_instance,
/// which Lua can read and write, the static read-only instance, and three read-only instance
/// properties. Most method callbacks check a fixed argument count and types, call the C# method and
/// report how many results they pushed; SharePicToSession instead chooses between two four-argument
/// overloads by the type in its last slot. Property getters take the receiver from stack slot 1 and
/// give a clearer Lua error when it is nil. Every callback catches C# exceptions and raises them as
/// Lua errors.
/// </summary>
public class PlatformSdkMgrWrap
{
    static public void Register(LuaInterface.LuaState L)
    {
        L.BeginClass(typeof(PlatformSdkMgr), typeof(object), null);
        L.RegFunction("InitSdk", (LuaInterface.LuaCSFunction) InitSdk);
        L.RegFunction("RegistEvent", (LuaInterface.LuaCSFunction) RegistEvent);
        L.RegFunction("Login", (LuaInterface.LuaCSFunction) Login);
        L.RegFunction("Logout", (LuaInterface.LuaCSFunction) Logout);
        L.RegFunction("RefreshToken", (LuaInterface.LuaCSFunction) RefreshToken);
        L.RegFunction("IsAppInstall", (LuaInterface.LuaCSFunction) IsAppInstall);
        L.RegFunction("OpenUrl", (LuaInterface.LuaCSFunction) OpenUrl);
        L.RegFunction("ShareTextToSession", (LuaInterface.LuaCSFunction) ShareTextToSession);
        L.RegFunction("ShareUrlToSession", (LuaInterface.LuaCSFunction) ShareUrlToSession);
        L.RegFunction("SharePicToSession", (LuaInterface.LuaCSFunction) SharePicToSession);
        // Lua's New maps to _CreatePlatformSdkMgr, so scripts can build their own PlatformSdkMgr
        // as well as reading the static instances registered below.
        L.RegFunction("New", (LuaInterface.LuaCSFunction) _CreatePlatformSdkMgr);
        L.RegFunction("__tostring", (LuaInterface.LuaCSFunction) LuaInterface.ToLua.op_ToString);
        // s_instance is the only variable here with a setter; instance, AppId, AppSecret and
        // gamePlatform are registered with a null setter and are read-only from Lua.
        L.RegVar("s_instance", (LuaInterface.LuaCSFunction) get_s_instance, (LuaInterface.LuaCSFunction) set_s_instance);
        L.RegVar("instance", (LuaInterface.LuaCSFunction) get_instance, null);
        L.RegVar("AppId", (LuaInterface.LuaCSFunction) get_AppId, null);
        L.RegVar("AppSecret", (LuaInterface.LuaCSFunction) get_AppSecret, null);
        L.RegVar("gamePlatform", (LuaInterface.LuaCSFunction) get_gamePlatform, null);
        L.EndClass();
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int _CreatePlatformSdkMgr(System.IntPtr L)
    {
        try
        {
            // PlatformSdkMgr.New() leaves an empty stack, so count is 0; any argument at all, such
            // as New(1), takes the error branch.
            int count = LuaInterface.LuaDLL.lua_gettop(L);

            if (count == 0)
            {
                PlatformSdkMgr obj = new PlatformSdkMgr();
                // PushObject hands the new C# object to Lua, and the 1 reports that single result.
                LuaInterface.ToLua.PushObject(L, obj);
                return 1;
            }
            else
            {
                return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: PlatformSdkMgr.New");
            }
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int InitSdk(System.IntPtr L)
    {
        try
        {
            // The count includes the receiver in slot 1, so 1 means mgr:InitSdk() with no further
            // arguments; any other count raises a Lua error.
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            obj.InitSdk();
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int RegistEvent(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            obj.RegistEvent();
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int Login(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            // Slot 2 must already hold a GamePlatform value on the Lua side, otherwise CheckObject
            // raises a Lua error before Login runs.
            GamePlatform arg0 = (GamePlatform) LuaInterface.ToLua.CheckObject(L, 2, typeof(GamePlatform));
            obj.Login(arg0);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int Logout(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            obj.Logout();
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int RefreshToken(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            // Slot 2 is read through a check function, so a value of the wrong type raises a Lua
            // error before RefreshToken is called.
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.RefreshToken(arg0);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int IsAppInstall(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            GamePlatform arg0 = (GamePlatform) LuaInterface.ToLua.CheckObject(L, 2, typeof(GamePlatform));
            bool o = obj.IsAppInstall(arg0);
            // The result is pushed as a Lua boolean and 1 is returned, which makes this, besides
            // New, the only bound method that hands a value back.
            LuaInterface.LuaDLL.lua_pushboolean(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int OpenUrl(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            obj.OpenUrl(arg0);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int ShareTextToSession(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 3);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            string arg1 = LuaInterface.ToLua.CheckString(L, 3);
            obj.ShareTextToSession(arg0, arg1);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int ShareUrlToSession(System.IntPtr L)
    {
        try
        {
            // Five slots are required: the receiver, three strings, then a byte array taken from
            // slot 5 by CheckByteBuffer.
            LuaInterface.ToLua.CheckArgsCount(L, 5);
            PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 1, typeof(PlatformSdkMgr));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            string arg1 = LuaInterface.ToLua.CheckString(L, 3);
            string arg2 = LuaInterface.ToLua.CheckString(L, 4);
            byte[] arg3 = LuaInterface.ToLua.CheckByteBuffer(L, 5);
            obj.ShareUrlToSession(arg0, arg1, arg2, arg3);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int SharePicToSession(System.IntPtr L)
    {
        try
        {
            int count = LuaInterface.LuaDLL.lua_gettop(L);

            // Both overloads use four slots, so only slot 4 separates them: a byte[] match is
            // tried first, a Texture2D second, and anything else reaches the error below.
            if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(PlatformSdkMgr), typeof(string), typeof(string), typeof(byte[])))
            {
                // CheckTypes has already validated these slots, so the unchecked To readers are
                // used here, although slot 4 still goes through CheckByteBuffer.
                PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.ToObject(L, 1);
                string arg0 = LuaInterface.ToLua.ToString(L, 2);
                string arg1 = LuaInterface.ToLua.ToString(L, 3);
                byte[] arg2 = LuaInterface.ToLua.CheckByteBuffer(L, 4);
                obj.SharePicToSession(arg0, arg1, arg2);
                return 0;
            }
            else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(PlatformSdkMgr), typeof(string), typeof(string), typeof(UnityEngine.Texture2D)))
            {
                PlatformSdkMgr obj = (PlatformSdkMgr) LuaInterface.ToLua.ToObject(L, 1);
                string arg0 = LuaInterface.ToLua.ToString(L, 2);
                string arg1 = LuaInterface.ToLua.ToString(L, 3);
                UnityEngine.Texture2D arg2 = (UnityEngine.Texture2D) LuaInterface.ToLua.ToObject(L, 4);
                obj.SharePicToSession(arg0, arg1, arg2);
                return 0;
            }
            else
            {
                // Any other count, or a slot 4 that is neither type, raises a Lua error naming
                // SharePicToSession.
                return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: PlatformSdkMgr.SharePicToSession");
            }
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int get_s_instance(System.IntPtr L)
    {
        try
        {
            // The static field is read at call time, so Lua sees the value last assigned from C#
            // or through set_s_instance.
            LuaInterface.ToLua.PushObject(L, PlatformSdkMgr.s_instance);
            return 1;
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
            LuaInterface.ToLua.PushObject(L, PlatformSdkMgr.instance);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int get_AppId(System.IntPtr L)
    {
        // o is declared outside the try so that the catch can tell a nil receiver apart from other
        // failures.
        object o = null;

        try
        {
            // Slot 1 holds the receiver. A nil receiver converts to null and the cast keeps it
            // null, so reading AppId throws, and the catch reports that as 'attempt to index AppId
            // on a nil value'.
            o = LuaInterface.ToLua.ToObject(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) o;
            string ret = obj.AppId;
            // The C# string is pushed as a Lua string, and one result is reported.
            LuaInterface.LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            // When o was obtained, the exception's own message is passed on instead of the
            // nil-receiver text.
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index AppId on a nil value" : e.Message);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int get_AppSecret(System.IntPtr L)
    {
        object o = null;

        try
        {
            // This follows the same pattern as AppId: a nil receiver ends in the 'attempt to index
            // AppSecret on a nil value' message, and other exceptions keep their own message.
            o = LuaInterface.ToLua.ToObject(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) o;
            string ret = obj.AppSecret;
            LuaInterface.LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index AppSecret on a nil value" : e.Message);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int get_gamePlatform(System.IntPtr L)
    {
        object o = null;

        try
        {
            // A nil receiver here gives the gamePlatform variant of the nil-index message.
            o = LuaInterface.ToLua.ToObject(L, 1);
            PlatformSdkMgr obj = (PlatformSdkMgr) o;
            GamePlatform ret = obj.gamePlatform;
            // ToLua.Push chooses the Lua representation of the GamePlatform value.
            LuaInterface.ToLua.Push(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index gamePlatform on a nil value" : e.Message);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static private int set_s_instance(System.IntPtr L)
    {
        try
        {
            // The new value is read from slot 2 and must be a PlatformSdkMgr; otherwise
            // CheckObject raises a Lua error before the assignment, and s_instance keeps its old
            // value.
            PlatformSdkMgr arg0 = (PlatformSdkMgr) LuaInterface.ToLua.CheckObject(L, 2, typeof(PlatformSdkMgr));
            PlatformSdkMgr.s_instance = arg0;
            // A setter hands nothing back to Lua, so zero results are reported.
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
        }
    }
}
