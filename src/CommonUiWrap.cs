/*
 * Each bound function checks the exact argument count and reads strings, a GameObject or button
 * callbacks from fixed stack positions. It then calls the CommonUi function of the same name and
 * pushes the GameObject that function returns as its single Lua result. Every callback position
 * goes through CheckGuiMouseClick, which accepts either a C# guiMouseClick already on the stack or
 * a Lua function turned into one.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes to Lua the dialogs and tips that CommonUi made for its Lua (the standard dialogs of the
/// Lua message boxes, and the fly tips). A button callback may be a Lua function or a guiMouseClick.
/// </summary>
public class CommonUiWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(CommonUi), typeof(object), null);
		L.RegFunction("CreateFlyTips", CreateFlyTips);
		L.RegFunction("CreateNewStandardDlgLua", CreateNewStandardDlgLua);
		L.RegFunction("CreateNewStandardDlgLua5", CreateNewStandardDlgLua5);
		L.RegFunction("CreateNewStandardDlgLua7", CreateNewStandardDlgLua7);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CreateFlyTips(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			UnityEngine.GameObject o = CommonUi.CreateFlyTips(arg0);
			// Returning 1 tells Lua that one value, the created GameObject, is on the stack.
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CreateNewStandardDlgLua(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 5);
			string arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			guiMouseClick arg2 = CheckGuiMouseClick(L, 3);
			string arg3 = ToLua.CheckString(L, 4);
			guiMouseClick arg4 = CheckGuiMouseClick(L, 5);
			UnityEngine.GameObject o = CommonUi.CreateNewStandardDlgLua(arg0, arg1, arg2, arg3, arg4);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CreateNewStandardDlgLua5(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 5);
			// CheckUnityObject rejects a value at position 1 that is not a GameObject, so this
			// dialog's first argument must be a GameObject rather than a string as in
			// CreateNewStandardDlgLua.
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			string arg3 = ToLua.CheckString(L, 4);
			guiMouseClick arg4 = CheckGuiMouseClick(L, 5);
			UnityEngine.GameObject o = CommonUi.CreateNewStandardDlgLua5(arg0, arg1, arg2, arg3, arg4);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CreateNewStandardDlgLua7(IntPtr L)
	{
		try
		{
			// Seven arguments: a GameObject, three strings, a callback, a string, and a callback
			// at position 7.
			ToLua.CheckArgsCount(L, 7);
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			string arg3 = ToLua.CheckString(L, 4);
			guiMouseClick arg4 = CheckGuiMouseClick(L, 5);
			string arg5 = ToLua.CheckString(L, 6);
			guiMouseClick arg6 = CheckGuiMouseClick(L, 7);
			UnityEngine.GameObject o = CommonUi.CreateNewStandardDlgLua7(arg0, arg1, arg2, arg3, arg4, arg5, arg6);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	static guiMouseClick CheckGuiMouseClick(IntPtr L, int pos)
	{
		// Any value other than a Lua function must already be a guiMouseClick object, and
		// CheckObject rejects other types.
		if (LuaDLL.lua_type(L, pos) != LuaTypes.LUA_TFUNCTION)
		{
			return (guiMouseClick)ToLua.CheckObject(L, pos, typeof(guiMouseClick));
		}
		LuaFunction func = ToLua.ToLuaFunction(L, pos);
		// DelegateFactory caches by delegate type and function pointer, so passing the same Lua
		// function twice yields the same guiMouseClick instance.
		return DelegateFactory.CreateDelegate(typeof(guiMouseClick), func) as guiMouseClick;
	}
}
