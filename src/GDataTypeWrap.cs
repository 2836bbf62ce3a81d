/*
 * Exposes the GDataType enum to Lua. Register opens an enum table and binds every member to a
 * read-only getter that pushes that constant. It also adds IntToEnum for turning a number back
 * into the enum, and closes the table last. Lua code passes these values as the key argument to
 * the GData bindings.
 */
using System;
using LuaInterface;

public class GDataTypeWrap
{
	public static void Register(LuaState L)
	{
		// Everything registered between BeginEnum and EndEnum is attached to the GDataType table.
		L.BeginEnum(typeof(GDataType));
		// Each RegVar passes null as the setter, so Lua can read these fields but cannot assign
		// them.
		L.RegVar("None", get_None, null);
		L.RegVar("LoginPlatform", get_LoginPlatform, null);
		L.RegVar("Ip", get_Ip, null);
		L.RegVar("Port", get_Port, null);
		L.RegVar("Account", get_Account, null);
		L.RegVar("PhoneNum", get_PhoneNum, null);
		L.RegVar("Password", get_Password, null);
		L.RegVar("CurServerEnvi", get_CurServerEnvi, null);
		L.RegVar("DownloadDirectory", get_DownloadDirectory, null);
		L.RegVar("RefreshToken", get_RefreshToken, null);
		L.RegVar("MusicToggle", get_MusicToggle, null);
		L.RegVar("MusicVolume", get_MusicVolume, null);
		L.RegVar("SoundToggle", get_SoundToggle, null);
		L.RegVar("SoundVolume", get_SoundVolume, null);
		L.RegVar("FluencyMode", get_FluencyMode, null);
		L.RegVar("VibrateToggle", get_VibrateToggle, null);
		L.RegVar("BFAutoPlayVoice", get_BFAutoPlayVoice, null);
		L.RegVar("BFDesignationToggle", get_BFDesignationToggle, null);
		L.RegVar("BFOpenRolePanelState", get_BFOpenRolePanelState, null);
		L.RegVar("HasOpenGameRulePanel", get_HasOpenGameRulePanel, null);
		L.RegVar("HasClickGameRuleBtn", get_HasClickGameRuleBtn, null);
		L.RegVar("FirstLoginTime", get_FirstLoginTime, null);
		// IntToEnum is registered as a function of the same table, so it is called as
		// GDataType.IntToEnum(n).
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_None(IntPtr L)
	{
		ToLua.Push(L, GDataType.None);
		// Returning 1 tells Lua that one value, the pushed enum constant, is the result.
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_LoginPlatform(IntPtr L)
	{
		ToLua.Push(L, GDataType.LoginPlatform);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Ip(IntPtr L)
	{
		ToLua.Push(L, GDataType.Ip);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Port(IntPtr L)
	{
		ToLua.Push(L, GDataType.Port);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Account(IntPtr L)
	{
		ToLua.Push(L, GDataType.Account);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_PhoneNum(IntPtr L)
	{
		ToLua.Push(L, GDataType.PhoneNum);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Password(IntPtr L)
	{
		ToLua.Push(L, GDataType.Password);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_CurServerEnvi(IntPtr L)
	{
		ToLua.Push(L, GDataType.CurServerEnvi);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_DownloadDirectory(IntPtr L)
	{
		ToLua.Push(L, GDataType.DownloadDirectory);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_RefreshToken(IntPtr L)
	{
		ToLua.Push(L, GDataType.RefreshToken);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MusicToggle(IntPtr L)
	{
		ToLua.Push(L, GDataType.MusicToggle);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MusicVolume(IntPtr L)
	{
		ToLua.Push(L, GDataType.MusicVolume);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_SoundToggle(IntPtr L)
	{
		ToLua.Push(L, GDataType.SoundToggle);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_SoundVolume(IntPtr L)
	{
		ToLua.Push(L, GDataType.SoundVolume);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_FluencyMode(IntPtr L)
	{
		ToLua.Push(L, GDataType.FluencyMode);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_VibrateToggle(IntPtr L)
	{
		ToLua.Push(L, GDataType.VibrateToggle);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_BFAutoPlayVoice(IntPtr L)
	{
		ToLua.Push(L, GDataType.BFAutoPlayVoice);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_BFDesignationToggle(IntPtr L)
	{
		ToLua.Push(L, GDataType.BFDesignationToggle);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_BFOpenRolePanelState(IntPtr L)
	{
		ToLua.Push(L, GDataType.BFOpenRolePanelState);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_HasOpenGameRulePanel(IntPtr L)
	{
		ToLua.Push(L, GDataType.HasOpenGameRulePanel);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_HasClickGameRuleBtn(IntPtr L)
	{
		ToLua.Push(L, GDataType.HasClickGameRuleBtn);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_FirstLoginTime(IntPtr L)
	{
		ToLua.Push(L, GDataType.FirstLoginTime);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// lua_tonumber yields 0 for an argument that is neither a number nor a numeric string, so
		// a missing argument maps to the value 0. Fractions truncate, so 3.7 becomes 3.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		// The cast accepts any int. A number outside the declared members still yields a
		// GDataType, and Lua receives that value.
		GDataType o = (GDataType)arg0;
		ToLua.Push(L, o);
		return 1;
	}
}
