/*
 * Exposes the HOTween Sequence type to Lua through the tolua binding layer. Register must run
 * first: it opens a class table for Sequence with ABSTweenComponent as its base, binds each Lua
 * name to a static callback, and closes the table. Each callback receives the raw Lua state
 * pointer and reads its arguments from the Lua stack. It then calls the matching Sequence member,
 * pushes any result back, and returns how many values it pushed. Overloaded members are chosen by
 * argument count and runtime type checks, and caught .NET exceptions are handed to
 * toluaL_exception so they surface as Lua errors instead of escaping into native code.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
public class Holoville_HOTween_SequenceWrap
{
	/// <summary>
	/// Every RegFunction call must sit between BeginClass and EndClass so the names land on the
	/// Sequence class table. Passing ABSTweenComponent as the base type lets Lua reach inherited
	/// members that are not bound here.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Holoville.HOTween.Sequence), typeof(Holoville.HOTween.Core.ABSTweenComponent), null);
		L.RegFunction("AppendCallback", new LuaCSFunction(Holoville_HOTween_SequenceWrap.AppendCallback));
		L.RegFunction("InsertCallback", new LuaCSFunction(Holoville_HOTween_SequenceWrap.InsertCallback));
		L.RegFunction("AppendInterval", new LuaCSFunction(Holoville_HOTween_SequenceWrap.AppendInterval));
		L.RegFunction("Append", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Append));
		L.RegFunction("PrependInterval", new LuaCSFunction(Holoville_HOTween_SequenceWrap.PrependInterval));
		L.RegFunction("Prepend", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Prepend));
		L.RegFunction("Insert", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Insert));
		L.RegFunction("Clear", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Clear));
		L.RegFunction("Rewind", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Rewind));
		L.RegFunction("Restart", new LuaCSFunction(Holoville_HOTween_SequenceWrap.Restart));
		L.RegFunction("IsTweening", new LuaCSFunction(Holoville_HOTween_SequenceWrap.IsTweening));
		L.RegFunction("IsLinkedTo", new LuaCSFunction(Holoville_HOTween_SequenceWrap.IsLinkedTo));
		L.RegFunction("GetTweenTargets", new LuaCSFunction(Holoville_HOTween_SequenceWrap.GetTweenTargets));
		L.RegFunction("GetTweenersByTarget", new LuaCSFunction(Holoville_HOTween_SequenceWrap.GetTweenersByTarget));
		// The constructor callback is exposed under the name New, so Lua code builds sequences
		// with Sequence.New() or Sequence.New(parms).
		L.RegFunction("New", new LuaCSFunction(Holoville_HOTween_SequenceWrap._CreateHoloville_HOTween_Sequence));
		// The __tostring metamethod reuses the shared ToLua helper so tostring() works on a
		// sequence.
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}
	/// <summary>
	/// The attribute marks the static method as a native callback, which ahead-of-time compiled
	/// platforms need before it can be handed to the Lua runtime.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateHoloville_HOTween_Sequence(IntPtr L)
	{
		try
		{
			// The argument count picks the constructor overload. Sequence.New() has count 0 and
			// uses the parameterless constructor. Sequence.New(p) has count 1 and must pass the
			// SequenceParms type check.
			int count = LuaDLL.lua_gettop(L);
			if (count == 0)
			{
				Holoville.HOTween.Sequence obj = new Holoville.HOTween.Sequence();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 1 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.SequenceParms)))
			{
				System.Object arg0 = ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.SequenceParms));
				Holoville.HOTween.Sequence obj = new Holoville.HOTween.Sequence((Holoville.HOTween.SequenceParms)arg0);
				ToLua.PushObject(L, obj);
				return 1;
			}
			// Any other shape, such as one numeric argument or two arguments, falls through to a
			// Lua error naming the constructor.
			return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Holoville.HOTween.Sequence.New");
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AppendCallback(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// The first overload takes a plain TweenCallback with nothing after it. The callback
			// slot may hold either a Lua function or an already wrapped delegate object.
			if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallback)))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
                Holoville.HOTween.Core.TweenDelegate.TweenCallback arg1 = null;
				LuaTypes funcType2 = LuaDLL.lua_type(L, 2);
				
				// A value that is not a Lua function is cast directly to the delegate type. A Lua
				// function is wrapped through DelegateFactory so HOTween can invoke it as an
				// ordinary delegate.
				if (funcType2 != LuaTypes.LUA_TFUNCTION)
				{
					 arg1 = (Holoville.HOTween.Core.TweenDelegate.TweenCallback)ToLua.ToObject(L, 2);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 2);
					arg1 = DelegateFactory.CreateDelegate(typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallback), func) as Holoville.HOTween.Core.TweenDelegate.TweenCallback;
				}
				
				((Holoville.HOTween.Sequence)arg0).AppendCallback(arg1);
				return 0;
			}
			else if (count == 5 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(UnityEngine.GameObject), typeof(System.String), typeof(System.Object), typeof(UnityEngine.SendMessageOptions)))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
				UnityEngine.GameObject arg1 = (UnityEngine.GameObject)ToLua.ToObject(L, 2);
				System.String arg2 = ToLua.ToString(L, 3);
				System.Object arg3 = ToLua.ToVarObject(L, 4);
				UnityEngine.SendMessageOptions arg4 = (UnityEngine.SendMessageOptions)ToLua.ToObject(L, 5);
				((Holoville.HOTween.Sequence)arg0).AppendCallback(arg1, arg2, arg3, arg4);
								return 0;
			}
			else if (TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms)) && TypeChecker.CheckParamsType(L, typeof(System.Object), 3, count - 2))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
				 Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms arg1 = null;
				LuaTypes funcType2 = LuaDLL.lua_type(L, 2);
				
				if (funcType2 != LuaTypes.LUA_TFUNCTION)
				{
					 arg1 = (Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms)ToLua.ToObject(L, 2);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 2);
					arg1 = DelegateFactory.CreateDelegate(typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms), func) as Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms;
				}
				
				// The trailing stack values, count - 2 of them starting at slot 3, are packed into
				// an object array for the params overload.
				System.Object[] objs3 = ToLua.ToParamsObject(L, 3, count - 2);
				((Holoville.HOTween.Sequence)arg0).AppendCallback(arg1, objs3);
				return 0;
			}
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Holoville.HOTween.Sequence.AppendCallback");
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int InsertCallback(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// The three overloads mirror AppendCallback shifted by one slot, because slot 2 holds
			// the insertion time.
			if (count == 3 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.Single), typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallback)))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
				// lua_tonumber yields a double, which is narrowed to float for the time argument.
				System.Single arg1 = (float)LuaDLL.lua_tonumber(L, 2);
                Holoville.HOTween.Core.TweenDelegate.TweenCallback arg2 = null;
				LuaTypes funcType3 = LuaDLL.lua_type(L, 3);
								
				if (funcType3 != LuaTypes.LUA_TFUNCTION)
				{
					 arg2 = (Holoville.HOTween.Core.TweenDelegate.TweenCallback)ToLua.ToObject(L, 3);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 3);
					arg2 = DelegateFactory.CreateDelegate(typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallback), func) as Holoville.HOTween.Core.TweenDelegate.TweenCallback;
				}
				
				((Holoville.HOTween.Sequence)arg0).InsertCallback(arg1, arg2);
				return 0;
			}
			else if (count == 6 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.Single), typeof(UnityEngine.GameObject), typeof(System.String), typeof(System.Object), typeof(UnityEngine.SendMessageOptions)))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
				System.Single arg1 = (float)LuaDLL.lua_tonumber(L, 2);
				UnityEngine.GameObject arg2 = (UnityEngine.GameObject)ToLua.ToObject(L, 3);
				System.String arg3 = ToLua.ToString(L, 4);
				System.Object arg4 = ToLua.ToVarObject(L, 5);
				UnityEngine.SendMessageOptions arg5 = (UnityEngine.SendMessageOptions)ToLua.ToObject(L, 6);
				((Holoville.HOTween.Sequence)arg0).InsertCallback(arg1, arg2, arg3, arg4, arg5);
								return 0;
			}
			else if (TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.Single), typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms)) && TypeChecker.CheckParamsType(L, typeof(System.Object), 4, count - 3))
			{
				System.Object arg0 = ToLua.ToObject(L, 1);
				System.Single arg1 = (float)LuaDLL.lua_tonumber(L, 2);
				 Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms arg2 = null;
				LuaTypes funcType3 = LuaDLL.lua_type(L, 3);
								if (funcType3 != LuaTypes.LUA_TFUNCTION)
				{
					 arg2 = (Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms)ToLua.ToObject(L, 3);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 3);
					arg2 = DelegateFactory.CreateDelegate(typeof(Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms), func) as Holoville.HOTween.Core.TweenDelegate.TweenCallbackWParms;
				}
				
				System.Object[] objs4 = ToLua.ToParamsObject(L, 4, count - 3);
				((Holoville.HOTween.Sequence)arg0).InsertCallback(arg1, arg2, objs4);
				return 0;
			}
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Holoville.HOTween.Sequence.InsertCallback");
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AppendInterval(IntPtr L)
	{
		try
		{
			 // CheckArgsCount accepts only self plus a duration. CheckObject and luaL_checknumber
			 // raise Lua errors on wrong types rather than substituting defaults.
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			System.Single arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			// The float returned by AppendInterval is pushed back as the single Lua result, which
			// is why the method returns 1.
			float o = obj.AppendInterval(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Append(IntPtr L)
	{
		try
		{
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			// The appended item may be any object implementing IHOTweenComponent; anything else
			// fails CheckObject with a Lua error.
			Holoville.HOTween.IHOTweenComponent arg0 = (Holoville.HOTween.IHOTweenComponent)ToLua.CheckObject(L, 2, typeof(Holoville.HOTween.IHOTweenComponent));
			float o = obj.Append(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int PrependInterval(IntPtr L)
	{
		try
		{
			 // PrependInterval follows the same shape as AppendInterval: self plus a duration in,
			 // and one float out.
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			System.Single arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			float o = obj.PrependInterval(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Prepend(IntPtr L)
	{
		try
		{
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			// Like Append, the prepended item must implement IHOTweenComponent, and the float
			// result goes back to Lua.
			Holoville.HOTween.IHOTweenComponent arg0 = (Holoville.HOTween.IHOTweenComponent)ToLua.CheckObject(L, 2, typeof(Holoville.HOTween.IHOTweenComponent));
			float o = obj.Prepend(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Insert(IntPtr L)
	{
		try
		{
			 // Insert takes exactly three values: self, an insertion time in slot 2, and the
			 // component in slot 3.
			 ToLua.CheckArgsCount(L, 3);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			System.Single arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			Holoville.HOTween.IHOTweenComponent arg1 = (Holoville.HOTween.IHOTweenComponent)ToLua.CheckObject(L, 3, typeof(Holoville.HOTween.IHOTweenComponent));
			float o = obj.Insert(arg0, arg1);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Clear(IntPtr L)
	{
		try
		{
			 // Clear needs the SequenceParms argument, so seq:Clear() with only self fails the
			 // count check.
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			Holoville.HOTween.SequenceParms arg0 = (Holoville.HOTween.SequenceParms)ToLua.CheckObject(L, 2, typeof(Holoville.HOTween.SequenceParms));
			obj.Clear(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Rewind(IntPtr L)
	{
		try
		{
			 // Rewind takes only self and pushes nothing, so the method returns 0.
			 ToLua.CheckArgsCount(L, 1);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			obj.Rewind();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Restart(IntPtr L)
	{
		try
		{
			 // Restart, like Rewind, takes only self and returns no Lua values.
			 ToLua.CheckArgsCount(L, 1);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			obj.Restart();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IsTweening(IntPtr L)
	{
		try
		{
			// All three overloads take two values, and they are tested in order: Int32, then
			// String, then Object. The Object test is last so that numbers and strings reach their
			// typed overloads before the catch-all branch.
			int count = LuaDLL.lua_gettop(L);
			if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.Int32)))
			{
				Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.ToObject(L, 1);
				// The cast to int truncates a fractional Lua number, so 2.7 becomes 2.
				System.Int32 arg0 = (int)LuaDLL.lua_tonumber(L, 2);
				bool o = obj.IsTweening(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.String)))
			{
				Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.ToObject(L, 1);
				System.String arg0 = ToLua.ToString(L, 2);
				bool o = obj.IsTweening(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes(L, 1, typeof(Holoville.HOTween.Sequence), typeof(System.Object)))
			{
				Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.ToObject(L, 1);
				// ToVarObject converts whatever Lua value is in slot 2 into a .NET object for the
				// Object overload.
				System.Object arg0 = ToLua.ToVarObject(L, 2);
				bool o = obj.IsTweening(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Holoville.HOTween.Sequence.IsTweening");
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IsLinkedTo(IntPtr L)
	{
		try
		{
			 // The target is read with ToVarObject rather than a type check, so any Lua value is
			 // accepted and passed on to IsLinkedTo.
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			System.Object arg0 = ToLua.ToVarObject(L, 2);
			bool o = obj.IsLinkedTo(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetTweenTargets(IntPtr L)
	{
		try
		{
			 ToLua.CheckArgsCount(L, 1);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			// The List of targets is handed to Lua via PushObject as one result.
			System.Collections.Generic.List<System.Object> o = obj.GetTweenTargets();
			ToLua.PushObject(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetTweenersByTarget(IntPtr L)
	{
		try
		{
			 ToLua.CheckArgsCount(L, 2);
			Holoville.HOTween.Sequence obj = (Holoville.HOTween.Sequence)ToLua.CheckObject(L, 1, typeof(Holoville.HOTween.Sequence));
			// As in IsLinkedTo, the target may be any Lua value. The resulting list of tweeners is
			// pushed as a single object.
			System.Object arg0 = ToLua.ToVarObject(L, 2);
			System.Collections.Generic.List<Holoville.HOTween.Tweener> o = obj.GetTweenersByTarget(arg0);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
