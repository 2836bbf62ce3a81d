using System;
using LuaInterface;

/// <summary>
/// Exposes GameServerManager to Lua: the game server that serverconfig.xml gives for a platform.
/// </summary>
public class GameServerManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(GameServerManager), typeof(object), null);
		L.RegFunction("GetGameServerCfg", GetGameServerCfg);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetGameServerCfg(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			ServerConfItem o = GameServerManager.GetGameServerCfg(arg0);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
