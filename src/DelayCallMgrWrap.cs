/*
 * Call and Cancel read their arguments from the Lua stack, convert them and forward them to
 * DelayCallMgr's static methods of the same names; a C# exception becomes a Lua error.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes DelayCallMgr to Lua: a tagged call after a delay, and cancelling it by its tag.
/// </summary>
public class DelayCallMgrWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(DelayCallMgr), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("Call", Call);
		L.RegFunction("Cancel", Cancel);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Call(IntPtr L)
	{
		try
		{
			// The count is checked by hand so that a wrong count raises an error naming
			// DelayCallMgr.Call. Only exactly four arguments are accepted, for example Call("tag",
			// fn, 1.5, true).
			int count = LuaDLL.lua_gettop(L);

			if (count == 4)
			{
				string arg0 = ToLua.CheckString(L, 1);
				Action arg1 = null;
				LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

				// A Lua function is wrapped as a cached Action; any other value must already be an
				// Action.
				if (funcType2 != LuaTypes.LUA_TFUNCTION)
				{
					 arg1 = (Action)ToLua.CheckObject(L, 2, typeof(Action));
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 2);
					arg1 = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
				}

				// The delay is narrowed from Lua's double to float.
				float arg2 = (float)LuaDLL.luaL_checknumber(L, 3);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 4);
				DelayCallMgr.Call(arg0, arg1, arg2, arg3);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: DelayCallMgr.Call");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Cancel(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			DelayCallMgr.Cancel(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
