/*
 * Exposes the DepthLevel enum to Lua through the tolua runtime. Register opens an enum table,
 * binds each member name to a getter that pushes that constant, adds IntToEnum, and then closes
 * the table. Every getter is read-only because its setter slot is null.
 */
using System;
using LuaInterface;

public class DepthLevelWrap
{
	public static void Register(LuaState L)
	{
		// BeginEnum and EndEnum must bracket all the RegVar and RegFunction calls so that they
		// land on the DepthLevel table.
		L.BeginEnum(typeof(DepthLevel));
		L.RegVar("EffectUI3D", get_EffectUI3D, null);
		L.RegVar("BaseUI", get_BaseUI, null);
		L.RegVar("EffectUI2D", get_EffectUI2D, null);
		L.RegVar("BaseUI2", get_BaseUI2, null);
		L.RegVar("EffectUi2D2", get_EffectUi2D2, null);
		L.RegVar("WindowUI", get_WindowUI, null);
		L.RegVar("WindowUI2", get_WindowUI2, null);
		L.RegVar("GuideUI", get_GuideUI, null);
		L.RegVar("TopUI", get_TopUI, null);
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EffectUI3D(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.EffectUI3D);
		// Each getter returns 1, which is the count of values it left on the Lua stack.
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_BaseUI(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.BaseUI);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EffectUI2D(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.EffectUI2D);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_BaseUI2(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.BaseUI2);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EffectUi2D2(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.EffectUi2D2);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_WindowUI(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.WindowUI);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_WindowUI2(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.WindowUI2);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_GuideUI(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.GuideUI);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_TopUI(IntPtr L)
	{
		ToLua.Push(L, DepthLevel.TopUI);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// A non-integer number is truncated toward zero, so 2.9 becomes 2. The cast below does not
		// check that a member with that value exists.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		DepthLevel o = (DepthLevel)arg0;
		ToLua.Push(L, o);
		return 1;
	}
}
