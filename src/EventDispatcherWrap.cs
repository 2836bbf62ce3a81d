/*
 * Binds the EventDispatcher class to Lua so scripts can create dispatchers, reach the shared
 * instance, and register, remove, fire and clear named event handlers. Register builds the class
 * table. Each bound function reads its arguments from the Lua stack and calls the matching
 * EventDispatcher member. Any C# exception is turned into a Lua error through toluaL_exception.
 */
using System;
using LuaInterface;

public class EventDispatcherWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(EventDispatcher), typeof(object), null);
		L.RegFunction("Regist", Regist);
		L.RegFunction("UnRegist", UnRegist);
		L.RegFunction("DispatchEvent", DispatchEvent);
		L.RegFunction("ClearEvents", ClearEvents);
		L.RegFunction("New", _CreateEventDispatcher);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("instance", get_instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateEventDispatcher(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// New takes no arguments. Calling it with any argument raises a Lua error instead of
			// building an object.
			if (count == 0)
			{
				EventDispatcher obj = new EventDispatcher();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: EventDispatcher.New");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Regist(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			EventDispatcher obj = (EventDispatcher)ToLua.CheckObject(L, 1, typeof(EventDispatcher));
			string arg0 = ToLua.CheckString(L, 2);
			MyEventHandler arg1 = null;
			// The handler slot accepts either a Lua function, which DelegateFactory wraps as a
			// MyEventHandler, or a value that is already of that delegate type. CheckObject
			// rejects any other type.
			LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

			if (funcType3 != LuaTypes.LUA_TFUNCTION)
			{
				 arg1 = (MyEventHandler)ToLua.CheckObject(L, 3, typeof(MyEventHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				arg1 = DelegateFactory.CreateDelegate(typeof(MyEventHandler), func) as MyEventHandler;
			}

			obj.Regist(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int UnRegist(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			EventDispatcher obj = (EventDispatcher)ToLua.CheckObject(L, 1, typeof(EventDispatcher));
			string arg0 = ToLua.CheckString(L, 2);
			MyEventHandler arg1 = null;
			// This is built the same way as in Regist: a Lua function becomes a new delegate
			// through DelegateFactory.
			LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

			if (funcType3 != LuaTypes.LUA_TFUNCTION)
			{
				 arg1 = (MyEventHandler)ToLua.CheckObject(L, 3, typeof(MyEventHandler));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				arg1 = DelegateFactory.CreateDelegate(typeof(MyEventHandler), func) as MyEventHandler;
			}

			obj.UnRegist(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int DispatchEvent(IntPtr L)
	{
		try
		{
			// There is no fixed count. Every stack value after the name is packed into the params
			// array. For example, a call with the dispatcher, a name and two payloads gives a
			// count of 4 and an array of 2 items read from index 3.
			int count = LuaDLL.lua_gettop(L);
			EventDispatcher obj = (EventDispatcher)ToLua.CheckObject(L, 1, typeof(EventDispatcher));
			string arg0 = ToLua.CheckString(L, 2);
			object[] objs1 = ToLua.ToParamsObject(L, 3, count - 2);
			obj.DispatchEvent(arg0, objs1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ClearEvents(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			EventDispatcher obj = (EventDispatcher)ToLua.CheckObject(L, 1, typeof(EventDispatcher));
			string arg0 = ToLua.CheckString(L, 2);
			obj.ClearEvents(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_instance(IntPtr L)
	{
		try
		{
			// instance is read-only from Lua. The getter pushes whatever EventDispatcher.instance
			// holds at the moment it is accessed.
			ToLua.PushObject(L, EventDispatcher.instance);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
