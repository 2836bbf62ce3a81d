/*
 * Exposes the TweenScoreRoll component to Lua scripts through the tolua binding layer. Register
 * opens a Lua class table for the type, with MonoBehaviour as its base, binds each static callback
 * below under a Lua name, and then closes the table; none of the callbacks is reachable from Lua
 * until that has run. Each callback reads its arguments from the Lua stack, calls the matching C#
 * member, pushes any result and returns how many values it pushed. Any exception a callback raises
 * is caught and turned into a Lua error instead of escaping into native code.
 */
using System;
using LuaInterface;

public class TweenScoreRollWrap
{
	public static void Register(LuaState L)
	{
		// Every RegFunction and RegVar call must sit between BeginClass and EndClass so that it
		// lands in this class's table.
		L.BeginClass(typeof(TweenScoreRoll), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("AdaptToData", new LuaCSFunction(TweenScoreRollWrap.AdaptToData));
		L.RegFunction("LinkTweenScoreRoll", new LuaCSFunction(TweenScoreRollWrap.LinkTweenScoreRoll));
		// Lua's == on two wrapped objects runs op_Equality, and tostring uses the shared tolua
		// helper.
		L.RegFunction("__eq", new LuaCSFunction(TweenScoreRollWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter, so a Lua field read or write on these names
		// runs the matching callback below.
		L.RegVar("mScoreLabel", new LuaCSFunction(TweenScoreRollWrap.get_mScoreLabel), new LuaCSFunction(TweenScoreRollWrap.set_mScoreLabel));
		L.RegVar("mFrom", new LuaCSFunction(TweenScoreRollWrap.get_mFrom), new LuaCSFunction(TweenScoreRollWrap.set_mFrom));
		L.RegVar("mTo", new LuaCSFunction(TweenScoreRollWrap.get_mTo), new LuaCSFunction(TweenScoreRollWrap.set_mTo));
		L.RegVar("mRollToggle", new LuaCSFunction(TweenScoreRollWrap.get_mRollToggle), new LuaCSFunction(TweenScoreRollWrap.set_mRollToggle));
		L.RegVar("mDuration", new LuaCSFunction(TweenScoreRollWrap.get_mDuration), new LuaCSFunction(TweenScoreRollWrap.set_mDuration));
		L.RegVar("mDelay", new LuaCSFunction(TweenScoreRollWrap.get_mDelay), new LuaCSFunction(TweenScoreRollWrap.set_mDelay));
		L.EndClass();
	}
	/// <summary>
	/// Picks an AdaptToData overload from the argument count and the runtime types found from stack
	/// index 1 upward. With a colon call such as obj:AdaptToData(100, 0.5), self is index 1, so the
	/// count is 3 and the (TweenScoreRoll, long, float) branch runs. When there are two arguments,
	/// the static GameObject form is tested before the instance form.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AdaptToData(IntPtr L)
	{
		int result;
		try
		{
			// This is the total number of arguments, and it includes self for the instance
			// overloads.
			int num = LuaDLL.lua_gettop(L);
			if (num == 2 && TypeChecker.CheckTypes(L, 1, new Type[]
			{
				typeof(UnityEngine.GameObject),
				typeof(int)
			}))
			{
				UnityEngine.GameObject arg = (UnityEngine.GameObject)ToLua.ToObject(L, 1);
				// lua_tonumber returns a double, and the int cast truncates toward zero, so 3.9
				// becomes 3.
				int num2 = (int)LuaDLL.lua_tonumber(L, 2);
				TweenScoreRoll o = TweenScoreRoll.AdaptToData(arg, num2);
				ToLua.Push(L, o);
				// Only the static form returns a value, so it reports one pushed result while the
				// instance forms report zero.
				result = 1;
			}
			else if (num == 2 && TypeChecker.CheckTypes(L, 1, new Type[]
			{
				typeof(TweenScoreRoll),
				typeof(long)
			}))
			{
				TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)ToLua.ToObject(L, 1);
				// The instance overloads read their score arguments as 64-bit integers, unlike the
				// int in the static form.
				long arg2 = LuaDLL.tolua_toint64(L, 2);
				tweenScoreRoll.AdaptToData(arg2);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes(L, 1, new Type[]
			{
				typeof(TweenScoreRoll),
				typeof(long),
				typeof(float)
			}))
			{
				TweenScoreRoll tweenScoreRoll2 = (TweenScoreRoll)ToLua.ToObject(L, 1);
				long arg3 = LuaDLL.tolua_toint64(L, 2);
				float arg4 = (float)LuaDLL.lua_tonumber(L, 3);
				tweenScoreRoll2.AdaptToData(arg3, arg4);
				result = 0;
			}
			else if (num == 4 && TypeChecker.CheckTypes(L, 1, new Type[]
			{
				typeof(TweenScoreRoll),
				typeof(long),
				typeof(float),
				typeof(float)
			}))
			{
				TweenScoreRoll tweenScoreRoll3 = (TweenScoreRoll)ToLua.ToObject(L, 1);
				long arg5 = LuaDLL.tolua_toint64(L, 2);
				float arg6 = (float)LuaDLL.lua_tonumber(L, 3);
				float arg7 = (float)LuaDLL.lua_tonumber(L, 4);
				tweenScoreRoll3.AdaptToData(arg5, arg6, arg7);
				result = 0;
			}
			else if (num == 5 && TypeChecker.CheckTypes(L, 1, new Type[]
			{
				typeof(TweenScoreRoll),
				typeof(long),
				typeof(long),
				typeof(float),
				typeof(float)
			}))
			{
				// This form takes two long values before the two floats, and they are read in
				// stack order 2 to 5.
				TweenScoreRoll tweenScoreRoll4 = (TweenScoreRoll)ToLua.ToObject(L, 1);
				long arg8 = LuaDLL.tolua_toint64(L, 2);
				long arg9 = LuaDLL.tolua_toint64(L, 3);
				float arg10 = (float)LuaDLL.lua_tonumber(L, 4);
				float arg11 = (float)LuaDLL.lua_tonumber(L, 5);
				tweenScoreRoll4.AdaptToData(arg8, arg9, arg10, arg11);
				result = 0;
			}
			else
			{
				// When no overload matches, for example a string in place of a number, a Lua error
				// is raised that names the method.
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: TweenScoreRoll.AdaptToData");
			}
		}
		catch (Exception e)
		{
			// The exception is turned into a Lua error, so the script sees a failure and the
			// process does not unwind through native frames.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LinkTweenScoreRoll(IntPtr L)
	{
		int result;
		try
		{
			// Exactly one argument is required, and CheckUnityObject raises a Lua error if it is
			// not a GameObject.
			ToLua.CheckArgsCount(L, 1);
			UnityEngine.GameObject arg = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			TweenScoreRoll o = TweenScoreRoll.LinkTweenScoreRoll(arg);
			// The returned component is pushed as a single Lua result.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			// Both operands are read without a type check, so any value that is not a
			// UnityEngine.Object fails the cast and reaches the catch.
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// This uses UnityEngine.Object's overloaded ==, so a destroyed object compares equal
			// to null.
			bool b = lhs == rhs;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mScoreLabel(IntPtr L)
	{
		// arg starts as null so that the catch can tell a nil self, which gets the "attempt to
		// index" message, from any other failure, which keeps its own message.
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			// If self is some other type, this cast throws InvalidCastException, which is reported
			// with its own message.
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			UILabel mScoreLabel = tweenScoreRoll.mScoreLabel;
			ToLua.Push(L, mScoreLabel);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mScoreLabel on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mFrom(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			long mFrom = tweenScoreRoll.mFrom;
			// The long is pushed as a tolua int64 instead of a Lua number, so large values do not
			// lose precision.
			LuaDLL.tolua_pushint64(L, mFrom);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mFrom on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mTo(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			long mTo = tweenScoreRoll.mTo;
			LuaDLL.tolua_pushint64(L, mTo);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mTo on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mRollToggle(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			bool mRollToggle = tweenScoreRoll.mRollToggle;
			// The bool is pushed as a native Lua boolean.
			LuaDLL.lua_pushboolean(L, mRollToggle);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mRollToggle on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mDuration(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			float mDuration = tweenScoreRoll.mDuration;
			// The float is widened to double, the numeric type Lua uses.
			LuaDLL.lua_pushnumber(L, (double)mDuration);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mDuration on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_mDelay(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			float mDelay = tweenScoreRoll.mDelay;
			// Same widening as in the duration getter.
			LuaDLL.lua_pushnumber(L, (double)mDelay);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mDelay on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mScoreLabel(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// The new value at index 2 is type-checked as a UILabel, and a mismatch raises a Lua
			// error.
			UILabel mScoreLabel = (UILabel)ToLua.CheckUnityObject(L, 2, typeof(UILabel));
			tweenScoreRoll.mScoreLabel = mScoreLabel;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mScoreLabel on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mFrom(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// The check variant validates argument 2 and raises an error if it cannot be read as
			// an int64, whereas the to-variants in AdaptToData rely on TypeChecker having matched
			// first.
			long mFrom = LuaDLL.tolua_checkint64(L, 2);
			tweenScoreRoll.mFrom = mFrom;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mFrom on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mTo(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// Same int64 validation as for mFrom.
			long mTo = LuaDLL.tolua_checkint64(L, 2);
			tweenScoreRoll.mTo = mTo;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mTo on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mRollToggle(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// A non-boolean value at index 2 raises a Lua error, so a Lua value is not silently
			// coerced to true or false.
			bool mRollToggle = LuaDLL.luaL_checkboolean(L, 2);
			tweenScoreRoll.mRollToggle = mRollToggle;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mRollToggle on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mDuration(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// Narrowing Lua's double to float can drop precision, for example 0.1 is stored as the
			// nearest float.
			float mDuration = (float)LuaDLL.luaL_checknumber(L, 2);
			tweenScoreRoll.mDuration = mDuration;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mDuration on a nil value" : e.Message);
		}
		return result;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_mDelay(IntPtr L)
	{
		object arg = null;
		int result;
		try
		{
			arg = ToLua.ToObject(L, 1);
			TweenScoreRoll tweenScoreRoll = (TweenScoreRoll)arg;
			// Same check and float narrowing as for the duration setter.
			float mDelay = (float)LuaDLL.luaL_checknumber(L, 2);
			tweenScoreRoll.mDelay = mDelay;
			result = 0;
		}
		catch (Exception e)
		{
			// The nil-self message is chosen the same way as in every other accessor.
			result = LuaDLL.toluaL_exception(L, e, (arg == null) ? "attempt to index mDelay on a nil value" : e.Message);
		}
		return result;
	}
}
