/*
 * Registers ServerConfItem as a Lua class with a string form and two getter-only fields; each
 * getter reads the object at stack slot 1, pushes the field as a Lua string and returns one
 * result.
 */
using System;
using LuaInterface;

/// <summary>
/// Exposes ServerConfItem to Lua: a server's address and port, read only.
/// </summary>
public class ServerConfItemWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ServerConfItem), typeof(object), null);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("ip", get_ip, null);
		L.RegVar("port", get_port, null);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ip(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ServerConfItem obj = (ServerConfItem)o;
			string ret = obj.ip;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			// A nil self gets an index-style message; any other failure, such as a wrong type,
			// uses the exception's own message.
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index ip on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_port(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ServerConfItem obj = (ServerConfItem)o;
			string ret = obj.port;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index port on a nil value" : e.Message);
		}
	}
}
