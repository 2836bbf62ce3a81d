/*
 * Exposes SpriteAtlasManager to Lua, registered with plain object as its base type. Initialize,
 * getAtlas and FreeAtlas are instance methods that expect the manager in slot 1, while
 * ParsePicAtlasCfg is static and instance is a read-only static property. Every callback returns
 * the number of values it pushed and turns exceptions into Lua errors.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LuaInterface;

public class SpriteAtlasManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(SpriteAtlasManager), typeof(object));
		L.RegFunction("Initialize", Initialize);
		L.RegFunction("ParsePicAtlasCfg", ParsePicAtlasCfg);
		L.RegFunction("getAtlas", getAtlas);
		L.RegFunction("FreeAtlas", FreeAtlas);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("instance", get_instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Initialize(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The manager itself is argument 1, so Lua calls these methods with colon syntax.
			SpriteAtlasManager spriteAtlasManager = (SpriteAtlasManager)ToLua.CheckObject(L, 1, typeof(SpriteAtlasManager));
			spriteAtlasManager.Initialize();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ParsePicAtlasCfg(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			XmlTextReader reader = (XmlTextReader)ToLua.CheckObject(L, 1, typeof(XmlTextReader));
			Dictionary<string, int> obj = SpriteAtlasManager.ParsePicAtlasCfg(reader);
			// The parsed mapping from string to int goes back to Lua as one pushed object.
			ToLua.PushObject(L, obj);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getAtlas(IntPtr L)
	{
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Overload dispatch: with exactly two arguments, an int in slot 2 selects the id
			// overload and a string selects the name overload, checked in that order.
			if (num == 2 && TypeChecker.CheckTypes(L, 1, typeof(SpriteAtlasManager), typeof(int)))
			{
				SpriteAtlasManager spriteAtlasManager = (SpriteAtlasManager)ToLua.ToObject(L, 1);
				// The cast truncates the Lua number, so an id of 3.9 becomes 3.
				int resid = (int)LuaDLL.lua_tonumber(L, 2);
				UIAtlas atlas = spriteAtlasManager.getAtlas(resid);
				ToLua.Push(L, atlas);
				return 1;
			}
			if (num == 2 && TypeChecker.CheckTypes(L, 1, typeof(SpriteAtlasManager), typeof(string)))
			{
				SpriteAtlasManager spriteAtlasManager2 = (SpriteAtlasManager)ToLua.ToObject(L, 1);
				string name = ToLua.ToString(L, 2);
				UIAtlas atlas2 = spriteAtlasManager2.getAtlas(name);
				ToLua.Push(L, atlas2);
				return 1;
			}
			// Any other argument count or type combination ends in this Lua error.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: SpriteAtlasManager.getAtlas");
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int FreeAtlas(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			SpriteAtlasManager spriteAtlasManager = (SpriteAtlasManager)ToLua.CheckObject(L, 1, typeof(SpriteAtlasManager));
			// The id is truncated to int the same way as in getAtlas.
			int resId = (int)LuaDLL.luaL_checknumber(L, 2);
			spriteAtlasManager.FreeAtlas(resId);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_instance(IntPtr L)
	{
		try
		{
			ToLua.PushObject(L, SpriteAtlasManager.instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
