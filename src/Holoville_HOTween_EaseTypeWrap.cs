/*
 * Exposes the HOTween EaseType enum to Lua scripts through the ToLua binding layer. Register
 * builds a Lua enum table between BeginEnum and EndEnum, binding each enum member name to a getter
 * callback and adding an IntToEnum function. Each getter pushes one fixed EaseType value onto the
 * Lua stack. IntToEnum converts a Lua number into an EaseType. All callbacks are static and take
 * only the raw Lua state pointer, so the class keeps no state between calls.
 */
using System;
using LuaInterface;
using Holoville.HOTween;
/// <summary>
/// Static-only wrapper class, used only through Register, which hands its private callbacks to the
/// Lua state.
/// </summary>
public class Holoville_HOTween_EaseTypeWrap
{
	/// <summary>
	/// Must run on a live LuaState before any Lua code reads EaseType members, since the table and
	/// its getters exist only after this call.
	/// </summary>
	public static void Register(LuaState L)
	{
		// BeginEnum opens a table keyed to the EaseType type, and every RegVar and RegFunction
		// call until EndEnum lands in that table, so the order of this opening call, the
		// registrations and EndEnum matters.
		L.BeginEnum(typeof(Holoville.HOTween.EaseType));
		// The null third argument registers no setter, so only the getter backs each name and Lua
		// cannot store a new value through C#.
		L.RegVar("Linear", get_Linear, null);
		L.RegVar("EaseInSine", get_EaseInSine, null);
		L.RegVar("EaseOutSine", get_EaseOutSine, null);
		L.RegVar("EaseInOutSine", get_EaseInOutSine, null);
		L.RegVar("EaseInQuad", get_EaseInQuad, null);
		L.RegVar("EaseOutQuad", get_EaseOutQuad, null);
		L.RegVar("EaseInOutQuad", get_EaseInOutQuad, null);
		L.RegVar("EaseInCubic", get_EaseInCubic, null);
		L.RegVar("EaseOutCubic", get_EaseOutCubic, null);
		L.RegVar("EaseInOutCubic", get_EaseInOutCubic, null);
		L.RegVar("EaseInQuart", get_EaseInQuart, null);
		L.RegVar("EaseOutQuart", get_EaseOutQuart, null);
		L.RegVar("EaseInOutQuart", get_EaseInOutQuart, null);
		L.RegVar("EaseInQuint", get_EaseInQuint, null);
		L.RegVar("EaseOutQuint", get_EaseOutQuint, null);
		L.RegVar("EaseInOutQuint", get_EaseInOutQuint, null);
		L.RegVar("EaseInExpo", get_EaseInExpo, null);
		L.RegVar("EaseOutExpo", get_EaseOutExpo, null);
		L.RegVar("EaseInOutExpo", get_EaseInOutExpo, null);
		L.RegVar("EaseInCirc", get_EaseInCirc, null);
		L.RegVar("EaseOutCirc", get_EaseOutCirc, null);
		L.RegVar("EaseInOutCirc", get_EaseInOutCirc, null);
		L.RegVar("EaseInElastic", get_EaseInElastic, null);
		L.RegVar("EaseOutElastic", get_EaseOutElastic, null);
		L.RegVar("EaseInOutElastic", get_EaseInOutElastic, null);
		L.RegVar("EaseInBack", get_EaseInBack, null);
		L.RegVar("EaseOutBack", get_EaseOutBack, null);
		L.RegVar("EaseInOutBack", get_EaseInOutBack, null);
		L.RegVar("EaseInBounce", get_EaseInBounce, null);
		L.RegVar("EaseOutBounce", get_EaseOutBounce, null);
		L.RegVar("EaseInOutBounce", get_EaseInOutBounce, null);
		// AnimationCurve is registered like the easing curves, with its own getter, so Lua code
		// can select it the same way as any other EaseType.
		L.RegVar("AnimationCurve", get_AnimationCurve, null);
		// Registered as a function rather than a variable, so Lua calls it with an argument
		// instead of reading it as a field.
		L.RegFunction("IntToEnum", IntToEnum);
		// Closes the table opened by BeginEnum; leaving it out would leave the enum registration
		// unfinished in the Lua state.
		L.EndEnum();
	}

	/// <summary>
	/// The MonoPInvokeCallback attribute marks the static method so it can be passed to native Lua
	/// code as a callback under ahead-of-time compilation, where an unmarked managed method cannot
	/// be called from native code.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Linear(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.Linear);
		// The return value is the number of results left on the Lua stack, here the single pushed
		// enum value.
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInSine(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInSine);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutSine(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutSine);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutSine(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutSine);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInQuad(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInQuad);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutQuad(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutQuad);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutQuad(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutQuad);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInCubic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInCubic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutCubic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutCubic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutCubic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutCubic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInQuart(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInQuart);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutQuart(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutQuart);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutQuart(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutQuart);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInQuint(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInQuint);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutQuint(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutQuint);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutQuint(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutQuint);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInExpo(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInExpo);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutExpo(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutExpo);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutExpo(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutExpo);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInCirc(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInCirc);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutCirc(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutCirc);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutCirc(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutCirc);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInElastic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInElastic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutElastic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutElastic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutElastic(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutElastic);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInBack(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInBack);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutBack(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutBack);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutBack(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutBack);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInBounce(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInBounce);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseOutBounce(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseOutBounce);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_EaseInOutBounce(IntPtr L)
	{
		ToLua.Push(L, Holoville.HOTween.EaseType.EaseInOutBounce);
		return 1;
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_AnimationCurve(IntPtr L)
	{
		// Pushes the enum value itself, not a curve object, so AnimationCurve reaches Lua only as
		// a member of EaseType.
		ToLua.Push(L, Holoville.HOTween.EaseType.AnimationCurve);
		return 1;
	}

	/// <summary>
	/// Reads its argument from stack slot 1 and returns one result, the matching EaseType.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// lua_tonumber yields a double, and the int cast truncates toward zero, so 3.7 becomes 3
		// and -2.9 becomes -2. Under the Lua C API, a value that cannot be converted to a number
		// reads as 0.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		// A C# cast to an enum does not check that the integer names a defined member, so for
		// example 999 still becomes an EaseType value that matches none of the registered names.
		Holoville.HOTween.EaseType o = (Holoville.HOTween.EaseType)arg0;
		// Pushes the result back through the same ToLua.Push overload the getters use, so Lua sees
		// values from IntToEnum and from the named getters in the same form.
		ToLua.Push(L, o);
		return 1;
	}
}
