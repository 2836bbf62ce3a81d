/*
 * Registers Updater as a Lua class deriving from MonoBehaviour. Create pushes a new updater.
 * Startup takes the updater and a callback and hands the callback to Updater.Startup; errors are
 * turned into Lua errors.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes Updater to Lua: creating the updater and starting it with the callback that runs when
/// the update ends.
/// </summary>
public class UpdaterWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Updater), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("Create", Create);
		L.RegFunction("Startup", Startup);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Create(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			Updater o = Updater.Create();
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Startup(IntPtr L)
	{
		try
		{
			// Exactly two arguments: the updater first, then the callback.
			ToLua.CheckArgsCount(L, 2);
			Updater obj = (Updater)ToLua.CheckObject(L, 1, typeof(Updater));
			Action<object> arg0 = null;
			LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

			// The callback may be a delegate object already held on the Lua side, or a plain Lua
			// function. A plain function is wrapped by DelegateFactory into an Action<object>.
			if (funcType2 != LuaTypes.LUA_TFUNCTION)
			{
				 arg0 = (Action<object>)ToLua.CheckObject(L, 2, typeof(Action<object>));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(Action<object>), func) as Action<object>;
			}

			obj.Startup(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
