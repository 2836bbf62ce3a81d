/*
 * Each member function expects the LoginMgr itself at stack position 1 and counts it in the
 * argument check. It calls the instance method and pushes nothing back. The instance variable
 * hands Lua the object these methods are called on.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes LoginMgr to Lua: the instance, connecting to the game server and the relogin calls.
/// Scripts call the members with a colon, so the LoginMgr comes first on the stack.
/// </summary>
public class LoginMgrWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(LoginMgr), typeof(object), null);
		L.RegFunction("Init", Init);
		L.RegFunction("Connect", Connect);
		L.RegFunction("ReloginNoticeDlg", ReloginNoticeDlg);
		L.RegFunction("Relogin", Relogin);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Registered with a null setter, so instance can only be read from Lua.
		L.RegVar("instance", get_instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Init(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			LoginMgr obj = (LoginMgr)ToLua.CheckObject(L, 1, typeof(LoginMgr));
			obj.Init();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Connect(IntPtr L)
	{
		try
		{
			// Three slots: the LoginMgr, a string at position 2, and a number at position 3
			// truncated to int, so 8080.9 becomes 8080.
			ToLua.CheckArgsCount(L, 3);
			LoginMgr obj = (LoginMgr)ToLua.CheckObject(L, 1, typeof(LoginMgr));
			string arg0 = ToLua.CheckString(L, 2);
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			obj.Connect(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReloginNoticeDlg(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			LoginMgr obj = (LoginMgr)ToLua.CheckObject(L, 1, typeof(LoginMgr));
			obj.ReloginNoticeDlg();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Relogin(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			LoginMgr obj = (LoginMgr)ToLua.CheckObject(L, 1, typeof(LoginMgr));
			obj.Relogin();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_instance(IntPtr L)
	{
		try
		{
			// PushObject pushes LoginMgr.instance again on each read, so Lua sees whatever object
			// the property returns at that moment.
			ToLua.PushObject(L, LoginMgr.instance);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
