/*
 * Binds the GData class to Lua, exposing its static key-value accessors and its JSON-data helpers.
 * Register builds the class table. Each bound function checks the Lua arguments, forwards them to
 * the matching static GData member, and pushes any string result. Failures are reported as Lua
 * errors.
 */
using System;
using LuaInterface;

public class GDataWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(GData), typeof(object), null);
		L.RegFunction("Set", Set);
		L.RegFunction("Get", Get);
		L.RegFunction("SetJsonData", SetJsonData);
		L.RegFunction("GetJsonData", GetJsonData);
		L.RegFunction("ClearJsonData", ClearJsonData);
		// New accepts only zero arguments. The data calls are static, so scripts use GData.Set and
		// the others without an instance.
		L.RegFunction("New", _CreateGData);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateGData(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				GData obj = new GData();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: GData.New");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Set(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Set is overloaded on its first argument. A GDataType key is tried first, then a
			// plain string key, and both take a string value. Exactly two arguments are required,
			// and anything else raises an invalid-arguments error.
			if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(GDataType), typeof(string)))
			{
				// The unchecked ToObject and ToString readers are enough here because CheckTypes
				// has already confirmed both types.
				GDataType arg0 = (GDataType)ToLua.ToObject(L, 1);
				string arg1 = ToLua.ToString(L, 2);
				GData.Set(arg0, arg1);
				return 0;
			}
			else if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string)))
			{
				string arg0 = ToLua.ToString(L, 1);
				string arg1 = ToLua.ToString(L, 2);
				GData.Set(arg0, arg1);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: GData.Set");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Get(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// These are the same two overloads as in Set, tried in the same order. The string
			// returned by GData.Get is pushed as the single result.
			if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(GDataType), typeof(string)))
			{
				GDataType arg0 = (GDataType)ToLua.ToObject(L, 1);
				string arg1 = ToLua.ToString(L, 2);
				string o = GData.Get(arg0, arg1);
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string)))
			{
				string arg0 = ToLua.ToString(L, 1);
				string arg1 = ToLua.ToString(L, 2);
				string o = GData.Get(arg0, arg1);
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: GData.Get");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetJsonData(IntPtr L)
	{
		try
		{
			// This takes exactly three arguments. Each is validated by a Check call that raises a
			// Lua error on a mismatch, unlike the type-tested overloads of Set and Get.
			ToLua.CheckArgsCount(L, 3);
			GDataType arg0 = (GDataType)ToLua.CheckObject(L, 1, typeof(GDataType));
			string arg1 = ToLua.CheckString(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			GData.SetJsonData(arg0, arg1, arg2);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetJsonData(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GDataType arg0 = (GDataType)ToLua.CheckObject(L, 1, typeof(GDataType));
			string arg1 = ToLua.CheckString(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			string o = GData.GetJsonData(arg0, arg1, arg2);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ClearJsonData(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GDataType arg0 = (GDataType)ToLua.CheckObject(L, 1, typeof(GDataType));
			GData.ClearJsonData(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
