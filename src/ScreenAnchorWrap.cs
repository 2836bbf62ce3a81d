/*
 * Exposes ScreenAnchor to Lua through the ToLua binding. Register builds the Lua class table and
 * binds each Lua name to one of the callbacks below. Each callback reads its arguments from the
 * Lua stack at L, calls into ScreenAnchor, pushes any result and returns how many values it pushed
 * (0 or 1). No exception is allowed to unwind into native Lua code: every catch hands it to
 * toluaL_exception, which turns it into a Lua error.
 */
using System;
using LuaInterface;

public class ScreenAnchorWrap
{
	public static void Register(LuaState L)
	{
		// BeginClass opens the class table with MonoBehaviour as its base type and EndClass closes
		// it; every RegFunction and RegVar call must sit between the two, or it is not registered
		// on this class.
		L.BeginClass(typeof(ScreenAnchor), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("InitAnchorPos", InitAnchorPos);
		L.RegFunction("GetAnchorPos", GetAnchorPos);
		// Binding __eq makes Lua's == on two ScreenAnchor values run op_Equality, so the
		// comparison uses UnityEngine.Object's overloaded operator instead of comparing userdata
		// identity.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Each RegVar pairs a getter with a setter, so these six GameObject fields can be both
		// read and written from Lua.
		L.RegVar("m_bottomLeftObj", get_m_bottomLeftObj, set_m_bottomLeftObj);
		L.RegVar("m_bottomCenterObj", get_m_bottomCenterObj, set_m_bottomCenterObj);
		L.RegVar("m_bottomRightObj", get_m_bottomRightObj, set_m_bottomRightObj);
		L.RegVar("m_topLeftObj", get_m_topLeftObj, set_m_topLeftObj);
		L.RegVar("m_topCenterObj", get_m_topCenterObj, set_m_topCenterObj);
		L.RegVar("m_topRightObj", get_m_topRightObj, set_m_topRightObj);
		// A null setter makes these six static values read-only from Lua; an assignment from
		// script has no C# callback to run.
		L.RegVar("bottomLeft", get_bottomLeft, null);
		L.RegVar("bottomCenter", get_bottomCenter, null);
		L.RegVar("bottomRight", get_bottomRight, null);
		L.RegVar("topLeft", get_topLeft, null);
		L.RegVar("topCenter", get_topCenter, null);
		L.RegVar("topRight", get_topRight, null);
		L.EndClass();
	}

	/// <summary>
	/// MonoPInvokeCallback lets this static method be handed to native Lua as a function pointer on
	/// ahead-of-time compiled platforms.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int InitAnchorPos(IntPtr L)
	{
		try
		{
			// Exactly one argument is required, and slot 1 must be a GameObject or
			// CheckUnityObject raises a Lua error; the call pushes nothing, hence the return of 0.
			ToLua.CheckArgsCount(L, 1);
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			ScreenAnchor.InitAnchorPos(gameObject);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetAnchorPos(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			// Arguments are positional: anchor type, world position, parent object. The cast
			// truncates the Lua number, so 2.7 arrives as anchor type 2.
			int anchorType = (int)LuaDLL.luaL_checknumber(L, 1);
			UnityEngine.Vector3 worldPos = ToLua.ToVector3(L, 2);
			UnityEngine.GameObject parentGo = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.GameObject));
			UnityEngine.Vector3 anchorPos = ScreenAnchor.GetAnchorPos(anchorType, worldPos, parentGo);
			// One Vector3 is pushed, so the Lua call returns exactly one value.
			ToLua.Push(L, anchorPos);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Neither side is type-checked; a value that is not a UnityEngine.Object makes the
			// cast throw, and the catch turns that into a Lua error.
			UnityEngine.Object obj = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == treats a destroyed object as equal to null, so comparing a
			// destroyed anchor with nil in Lua yields true.
			bool b = obj == obj2;
			LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_bottomLeftObj(IntPtr L)
	{
		// o is declared outside the try so the catch can tell whether slot 1 held an object when
		// choosing the error message.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_bottomLeftObj = screenAnchor.m_bottomLeftObj;
			ToLua.Push(L, m_bottomLeftObj);
			return 1;
		}
		catch (Exception e)
		{
			// Trace for a nil self: ToObject yields null, the cast to ScreenAnchor passes, the
			// field read throws, and since o is null the Lua error reads "attempt to index
			// m_bottomLeftObj on a nil value"; with a live object the exception's own message is
			// used.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomLeftObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_bottomCenterObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_bottomCenterObj = screenAnchor.m_bottomCenterObj;
			ToLua.Push(L, m_bottomCenterObj);
			return 1;
		}
		catch (Exception e)
		{
			// Same message choice as the other field getters: the nil text when slot 1 was empty,
			// otherwise the exception's message.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomCenterObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_bottomRightObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_bottomRightObj = screenAnchor.m_bottomRightObj;
			ToLua.Push(L, m_bottomRightObj);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomRightObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_topLeftObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_topLeftObj = screenAnchor.m_topLeftObj;
			ToLua.Push(L, m_topLeftObj);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topLeftObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_topCenterObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_topCenterObj = screenAnchor.m_topCenterObj;
			ToLua.Push(L, m_topCenterObj);
			return 1;
		}
		catch (Exception e)
		{
			// The field name in the nil message is the only thing that differs between the six
			// getters' error paths.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topCenterObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_topRightObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_topRightObj = screenAnchor.m_topRightObj;
			ToLua.Push(L, m_topRightObj);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topRightObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_bottomLeft(IntPtr L)
	{
		try
		{
			// No stack argument is read because the value is static; anything passed from Lua is
			// ignored.
			ToLua.Push(L, ScreenAnchor.bottomLeft);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_bottomCenter(IntPtr L)
	{
		try
		{
			ToLua.Push(L, ScreenAnchor.bottomCenter);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_bottomRight(IntPtr L)
	{
		try
		{
			// Same shape as the other static getters: push one value, return 1.
			ToLua.Push(L, ScreenAnchor.bottomRight);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_topLeft(IntPtr L)
	{
		try
		{
			ToLua.Push(L, ScreenAnchor.topLeft);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_topCenter(IntPtr L)
	{
		try
		{
			ToLua.Push(L, ScreenAnchor.topCenter);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_topRight(IntPtr L)
	{
		try
		{
			// Last of the six read-only static values.
			ToLua.Push(L, ScreenAnchor.topRight);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_bottomLeftObj(IntPtr L)
	{
		// Setters keep o outside the try for the same reason as the getters: the catch picks the
		// nil message when slot 1 held nothing.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			// Slot 2 carries the new value and must pass CheckUnityObject as a GameObject; slot 1
			// is the instance being changed.
			UnityEngine.GameObject m_bottomLeftObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_bottomLeftObj = m_bottomLeftObj;
			// Assignment pushes nothing back to Lua, so the setter returns 0.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomLeftObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_bottomCenterObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_bottomCenterObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_bottomCenterObj = m_bottomCenterObj;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomCenterObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_bottomRightObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_bottomRightObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_bottomRightObj = m_bottomRightObj;
			return 0;
		}
		catch (Exception e)
		{
			// A failed cast of the value in slot 2 reaches this catch with o already set, so the
			// exception's own message is reported.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_bottomRightObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_topLeftObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_topLeftObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_topLeftObj = m_topLeftObj;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topLeftObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_topCenterObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			UnityEngine.GameObject m_topCenterObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_topCenterObj = m_topCenterObj;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topCenterObj on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_topRightObj(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ScreenAnchor screenAnchor = (ScreenAnchor)o;
			// Same pattern as the other setters: instance from slot 1, checked GameObject from
			// slot 2, direct field write.
			UnityEngine.GameObject m_topRightObj = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			screenAnchor.m_topRightObj = m_topRightObj;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index m_topRightObj on a nil value");
		}
	}
}
