using System;
using LuaInterface;

/// <summary>
/// Exposes System.Delegate to Lua: a C# delegate that Lua holds can be called (DynamicInvoke) and
/// can take a Lua function beside its own handlers (d + f).
/// </summary>
public class System_DelegateWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(System.Delegate), typeof(System.Object));
		L.RegFunction("DynamicInvoke", DynamicInvoke);
		L.RegFunction("__add", op_Addition);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int DynamicInvoke(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);
			System.Delegate obj = (System.Delegate)ToLua.CheckObject(L, 1, typeof(System.Delegate));
			object[] arg0 = ToLua.ToParamsObject(L, 2, count - 1);
			object o = obj.DynamicInvoke(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int op_Addition(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.Delegate arg0 = (System.Delegate)ToLua.CheckObject(L, 1, typeof(System.Delegate));
			LuaFunction func = ToLua.CheckLuaFunction(L, 2);
			Type t = arg0.GetType();
			System.Delegate arg1 = DelegateFactory.CreateDelegate(t, func);
			System.Delegate arg2 = System.Delegate.Combine(arg0, arg1);
			ToLua.Push(L, arg2);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
