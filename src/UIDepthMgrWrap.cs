/// <summary>
/// Exposes UIDepthMgr's static depth functions, a parameterless constructor and two static fields
/// to Lua through ToLua. Register opens a class table, binds each Lua name to a callback, and then
/// closes it, so every binding must sit between BeginClass and EndClass. Each callback reads its
/// arguments from the Lua stack, calls the matching static member, pushes any result, and returns
/// how many values it pushed. A managed exception is caught and passed to toluaL_exception, which
/// turns it into a Lua error.
/// </summary>
public class UIDepthMgrWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(UIDepthMgr), typeof(object));
		L.RegFunction("AdjustPanelDepth", new LuaInterface.LuaCSFunction(AdjustPanelDepth));
		L.RegFunction("AdjustWidgetDepth", new LuaInterface.LuaCSFunction(AdjustWidgetDepth));
		L.RegFunction("GetNextDepth", new LuaInterface.LuaCSFunction(GetNextDepth));
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateUIDepthMgr));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// RegVar pairs a getter with a setter, so when Lua reads or assigns this field, the call
		// goes to the static field on UIDepthMgr.
		L.RegVar("m_depthDic", new LuaInterface.LuaCSFunction(get_m_depthDic), new LuaInterface.LuaCSFunction(set_m_depthDic));
		L.RegVar("s_useUiDepthMgr", new LuaInterface.LuaCSFunction(get_s_useUiDepthMgr), new LuaInterface.LuaCSFunction(set_s_useUiDepthMgr));
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a callback that native code may call directly, which
	/// ahead-of-time compiled builds need.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateUIDepthMgr(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// The constructor accepts only zero arguments: UIDepthMgr.New(1) gives a count of 1
			// and raises a Lua error.
			if (count == 0)
			{
				UIDepthMgr obj = new UIDepthMgr();
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: UIDepthMgr.New");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AdjustPanelDepth(System.IntPtr L)
	{
		try
		{
			// Exactly two arguments are required, with the GameObject first and the DepthLevel
			// second.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			DepthLevel arg1 = (DepthLevel)LuaInterface.ToLua.CheckObject(L, 2, typeof(DepthLevel));
			UIDepthMgr.AdjustPanelDepth(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AdjustWidgetDepth(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			// A Lua number is cast to int, which truncates toward zero, so 3.7 becomes depth 3.
			int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			UIDepthMgr.AdjustWidgetDepth(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetNextDepth(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			DepthLevel arg0 = (DepthLevel)LuaInterface.ToLua.CheckObject(L, 1, typeof(DepthLevel));
			int o = UIDepthMgr.GetNextDepth(arg0);
			// The depth is pushed as a Lua integer, and the return value of 1 tells Lua that one
			// result was produced.
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_depthDic(System.IntPtr L)
	{
		try
		{
			// Field getters read nothing from the stack and push only the current static value.
			LuaInterface.ToLua.PushObject(L, UIDepthMgr.m_depthDic);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_s_useUiDepthMgr(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushboolean(L, UIDepthMgr.s_useUiDepthMgr);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_depthDic(System.IntPtr L)
	{
		try
		{
			// Setters read the new value from index 2, because index 1 holds the table being
			// assigned to. A value of the wrong type raises an error before the field changes.
			System.Collections.Generic.Dictionary<DepthLevel, int> arg0 = (System.Collections.Generic.Dictionary<DepthLevel, int>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.Dictionary<DepthLevel, int>));
			UIDepthMgr.m_depthDic = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_s_useUiDepthMgr(System.IntPtr L)
	{
		try
		{
			// Only a Lua boolean passes this check, so nil or a number raises an error instead of
			// being converted.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			UIDepthMgr.s_useUiDepthMgr = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
