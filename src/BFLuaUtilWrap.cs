/*
 * Each function bound to Lua checks its argument count and types on the Lua stack, converts them,
 * calls the BFLuaUtil static member of the same name, pushes any result and returns how many
 * values it pushed. curServerTime is exposed as a variable through a getter and setter pair.
 * Register must run on a LuaState before scripts can reach any of these.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes BFLuaUtil's static battle entry points to Lua; failures come back to Lua as errors
/// through toluaL_exception.
/// </summary>
public class BFLuaUtilWrap
{
	public static void Register(LuaState L)
	{
		// Opens the BFLuaUtil table with object as its base; every RegFunction and RegVar up to
		// EndClass is attached to it.
		L.BeginClass(typeof(BFLuaUtil), typeof(object), null);
		L.RegFunction("RequestEntryGame", RequestEntryGame);
		L.RegFunction("EntryRoom", EntryRoom);
		L.RegFunction("GetCurrentTime", GetCurrentTime);
		L.RegFunction("HideBFRoom", HideBFRoom);
		L.RegFunction("GetSkillDescription", GetSkillDescription);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("curServerTime", get_curServerTime, set_curServerTime);
		L.EndClass();
	}

	/// <summary>
	/// Marks the static callback so native Lua code can call it in ahead-of-time compiled builds.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int RequestEntryGame(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Lua numbers arrive as double and the cast truncates toward zero, so 3.7 becomes 3.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			BFLuaUtil.RequestEntryGame(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int EntryRoom(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			BFLuaUtil.EntryRoom();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetCurrentTime(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			int o = BFLuaUtil.GetCurrentTime();
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int HideBFRoom(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			BFLuaUtil.HideBFRoom();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetSkillDescription(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			string o = BFLuaUtil.GetSkillDescription(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_curServerTime(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushinteger(L, BFLuaUtil.curServerTime);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_curServerTime(IntPtr L)
	{
		try
		{
			// The new value is read from the second stack slot, and this setter checks no argument
			// count.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			BFLuaUtil.curServerTime = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
