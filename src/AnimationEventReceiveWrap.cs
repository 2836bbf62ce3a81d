/*
 * Exposes the AnimationEventReceive component, a MonoBehaviour subclass, to Lua scripts through
 * the ToLua binding layer. Register builds a Lua class table whose functions and properties point
 * at the static callbacks below. Each callback reads its arguments from the Lua stack at L, calls
 * into the component, and returns how many values it pushed back. The four delegate-typed members
 * can be read as delegates, or replaced from Lua by a plain Lua function that DelegateFactory
 * wraps in the matching delegate type. Exceptions are caught inside each callback and handed to
 * toluaL_exception instead of being left to cross the native boundary.
 */
using System;
using LuaInterface;

public class AnimationEventReceiveWrap
{
	public AnimationEventReceiveWrap()
	{
	}

	/// <summary>
	/// Members are added to this class only between BeginClass and EndClass. Passing MonoBehaviour
	/// as the base lets Lua lookups fall through to members registered for that base type.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(AnimationEventReceive), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("AniMsgInt", new LuaCSFunction(AniMsgInt));
		L.RegFunction("AniMsgStr", new LuaCSFunction(AniMsgStr));
		L.RegFunction("SetAniSpeed", new LuaCSFunction(SetAniSpeed));
		// Equality is routed through the UnityEngine.Object comparison so that Lua's == uses
		// Unity's overloaded operator rather than plain reference identity.
		L.RegFunction("__eq", new LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// RegVar pairs a getter with a setter, so Lua reads and writes these delegate fields with
		// property syntax.
		L.RegVar("event_int", new LuaCSFunction(get_event_int), new LuaCSFunction(set_event_int));
		L.RegVar("event_float", new LuaCSFunction(get_event_float), new LuaCSFunction(set_event_float));
		L.RegVar("event_str", new LuaCSFunction(get_event_str), new LuaCSFunction(set_event_str));
		L.RegVar("setAniSpeedEvent", new LuaCSFunction(get_setAniSpeedEvent), new LuaCSFunction(set_setAniSpeedEvent));
		// Registering the delegate type names as functions lets Lua call them like constructors
		// that turn a Lua function into that delegate type.
		L.RegFunction("EventFloat", new LuaCSFunction(AnimationEventReceive_EventFloat));
		L.RegFunction("EventStr", new LuaCSFunction(AnimationEventReceive_EventStr));
		L.RegFunction("EventInt", new LuaCSFunction(AnimationEventReceive_EventInt));
		L.EndClass();
	}

	/// <summary>
	/// Marks the method as a native callback, which ahead-of-time compiled builds need before a
	/// static method can be handed to Lua as a function pointer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AniMsgInt(IntPtr L)
	{
		try
		{
			// Exactly two stack values are expected: the component at index 1 and the argument at
			// index 2. A dot-syntax call that leaves out self fails this check.
			ToLua.CheckArgsCount(L, 2);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)ToLua.CheckObject(L, 1, typeof(AnimationEventReceive));
			// luaL_checknumber yields a double, and the cast truncates toward zero: 2.9 becomes 2
			// and -2.9 becomes -2.
			int num = (int)LuaDLL.luaL_checknumber(L, 2);
			animationEventReceive.AniMsgInt(num);
			// Zero tells Lua that nothing was pushed as a return value.
			return 0;
		}
		catch (Exception e)
		{
			// The exception is turned into a Lua error, and whatever toluaL_exception returns is
			// passed back as this callback's result.
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AniMsgStr(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)ToLua.CheckObject(L, 1, typeof(AnimationEventReceive));
			string s = ToLua.CheckString(L, 2);
			animationEventReceive.AniMsgStr(s);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetAniSpeed(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)ToLua.CheckObject(L, 1, typeof(AnimationEventReceive));
			// The double from Lua is narrowed to float, so digits beyond float precision are
			// dropped.
			float f = (float)LuaDLL.luaL_checknumber(L, 2);
			animationEventReceive.SetAniSpeed(f);
			return 0;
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
			// ToObject does not check the type, so a value that is not a UnityEngine.Object makes
			// the cast throw, and the catch reports that as a Lua error.
			UnityEngine.Object object2 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object object3 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == is used here, so a destroyed component compares equal to null.
			bool value = object2 == object3;
			// One boolean is pushed, which matches the return count of 1.
			LuaDLL.lua_pushboolean(L, value);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_event_int(IntPtr L)
	{
		// o is declared outside the try so the catch can tell whether the receiver was ever
		// resolved and choose the nil-index message.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			// The cast is unchecked, so a wrong receiver type throws InvalidCastException, and its
			// message is reported because o is non-null.
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventInt eventInt = animationEventReceive.event_int;
			// The stored delegate is pushed as is, so an unassigned field reaches Lua as whatever
			// ToLua makes of a null delegate.
			ToLua.Push(L, eventInt);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_int on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_event_float(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventFloat eventFloat = animationEventReceive.event_float;
			ToLua.Push(L, eventFloat);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_float on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_event_str(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventStr eventStr = animationEventReceive.event_str;
			ToLua.Push(L, eventStr);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_str on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_setAniSpeedEvent(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventFloat setAniSpeedEvent = animationEventReceive.setAniSpeedEvent;
			ToLua.Push(L, setAniSpeedEvent);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index setAniSpeedEvent on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_event_int(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventInt eventInt;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 2);
			// A raw Lua function is wrapped in a new EventInt. Any other value must already be an
			// EventInt object, or CheckObject raises a Lua error.
			if (luaTypes == LuaTypes.LUA_TFUNCTION)
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				// The as-cast yields null, not an exception, if the factory returns some other
				// delegate type.
				eventInt = (DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventInt), func) as AnimationEventReceive.EventInt);
			}
			else
			{
				eventInt = (AnimationEventReceive.EventInt)ToLua.CheckObject(L, 2, typeof(AnimationEventReceive.EventInt));
			}
			// Assignment replaces the whole delegate, so any handlers previously combined into
			// event_int are dropped.
			animationEventReceive.event_int = eventInt;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_int on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_event_float(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventFloat eventFloat;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 2);
			if (luaTypes == LuaTypes.LUA_TFUNCTION)
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				// Same wrapping as for event_int, but the resulting delegate is an EventFloat.
				eventFloat = (DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventFloat), func) as AnimationEventReceive.EventFloat);
			}
			else
			{
				eventFloat = (AnimationEventReceive.EventFloat)ToLua.CheckObject(L, 2, typeof(AnimationEventReceive.EventFloat));
			}
			animationEventReceive.event_float = eventFloat;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_float on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_event_str(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventStr eventStr;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 2);
			if (luaTypes == LuaTypes.LUA_TFUNCTION)
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				// Same wrapping, building an EventStr from the Lua function.
				eventStr = (DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventStr), func) as AnimationEventReceive.EventStr);
			}
			else
			{
				eventStr = (AnimationEventReceive.EventStr)ToLua.CheckObject(L, 2, typeof(AnimationEventReceive.EventStr));
			}
			animationEventReceive.event_str = eventStr;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index event_str on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_setAniSpeedEvent(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			AnimationEventReceive animationEventReceive = (AnimationEventReceive)o;
			AnimationEventReceive.EventFloat setAniSpeedEvent;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 2);
			if (luaTypes == LuaTypes.LUA_TFUNCTION)
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				// setAniSpeedEvent shares the EventFloat type, so the same wrapping and checks
				// apply as for event_float.
				setAniSpeedEvent = (DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventFloat), func) as AnimationEventReceive.EventFloat);
			}
			else
			{
				setAniSpeedEvent = (AnimationEventReceive.EventFloat)ToLua.CheckObject(L, 2, typeof(AnimationEventReceive.EventFloat));
			}
			animationEventReceive.setAniSpeedEvent = setAniSpeedEvent;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index setAniSpeedEvent on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AnimationEventReceive_EventFloat(IntPtr L)
	{
		int result;
		try
		{
			// The argument count selects the form. With one argument the delegate calls the
			// function alone. With two or more, the second must be a table that is bound as self,
			// so EventFloat(obj.OnTick, obj) calls OnTick with obj as its first argument.
			int num = LuaDLL.lua_gettop(L);
			// Fails with a Lua error if the first argument is not a function, before any delegate
			// is built.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate value;
			if (num == 1)
			{
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventFloat), func);
				ToLua.Push(L, value);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				// Binding self here lets a Lua method be used as the delegate target without an
				// extra closure.
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventFloat), func, self);
				ToLua.Push(L, value);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AnimationEventReceive_EventStr(IntPtr L)
	{
		int result;
		try
		{
			// Same one-or-two argument dispatch as EventFloat, producing an EventStr delegate.
			int num = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate value;
			if (num == 1)
			{
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventStr), func);
				ToLua.Push(L, value);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventStr), func, self);
				ToLua.Push(L, value);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AnimationEventReceive_EventInt(IntPtr L)
	{
		int result;
		try
		{
			// Same dispatch again, producing an EventInt. Extra arguments after the second are
			// ignored.
			int num = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate value;
			if (num == 1)
			{
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventInt), func);
				ToLua.Push(L, value);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				value = DelegateFactory.CreateDelegate(typeof(AnimationEventReceive.EventInt), func, self);
				ToLua.Push(L, value);
			}
			result = 1;
		}
		catch (Exception e)
		{
			// Errors from argument checks or delegate creation end up here, and the error result
			// replaces the count of 1.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
