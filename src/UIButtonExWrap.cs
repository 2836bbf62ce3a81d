/// <summary>
/// Binds UIButtonEx to a ToLua Lua state. Register declares the class with UIButton as its base,
/// then binds a static PlayButtonAudio function, the __eq and __tostring metamethods, and three
/// read/write properties to the static callbacks below. Each callback reads its arguments from the
/// Lua stack L, calls into UIButtonEx, pushes any result and returns the number of values pushed.
/// Exceptions are caught and passed to toluaL_exception, which turns them into Lua errors, so a
/// failure does not escape from the callback.
/// </summary>
public class UIButtonExWrap {
	public static void Register(LuaInterface.LuaState L) {
		// Every registration made before EndClass attaches to this class's Lua table.
		L.BeginClass(typeof(UIButtonEx), typeof(UIButton));
		L.RegFunction("PlayButtonAudio", PlayButtonAudio);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("onBtnClick", get_onBtnClick, set_onBtnClick);
		L.RegVar("onBtnPress", get_onBtnPress, set_onBtnPress);
		L.RegVar("audioType", get_audioType, set_audioType);
		L.EndClass();
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PlayButtonAudio(System.IntPtr L) {
		try {
			// PlayButtonAudio is static, so no button instance is on the stack and the audio type
			// is the only argument; nothing is pushed, hence the return of 0.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BtnAudioType arg0 = (BtnAudioType)LuaInterface.ToLua.CheckObject(L, 1, typeof(BtnAudioType));
			UIButtonEx.PlayButtonAudio(arg0);
			return 0;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// The operands are cast to UnityEngine.Object without a type check, so == uses Unity's
			// overloaded operator, which also treats a destroyed object as equal to null.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_onBtnClick(System.IntPtr L) {
		// o is declared outside the try so the catch can tell a nil receiver from other failures.
		// If ToObject returns null, the cast succeeds but reading the field throws, and because o
		// is still null the error reads as a nil-index message instead of the exception text.
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			System.Action<UnityEngine.GameObject> ret = obj.onBtnClick;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index onBtnClick on a nil value" : e.Message);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_onBtnPress(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2> ret = obj.onBtnPress;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index onBtnPress on a nil value" : e.Message);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_audioType(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			BtnAudioType ret = obj.audioType;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index audioType on a nil value" : e.Message);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_onBtnClick(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			System.Action<UnityEngine.GameObject> arg0 = null;
			// A Lua function at index 2 is wrapped in a typed delegate through DelegateFactory.
			// Any other value goes to CheckObject, which must convert it to Action<GameObject> or
			// raise an error.
			LuaInterface.LuaTypes funcType2 = LuaInterface.LuaDLL.lua_type(L, 2);
			if (funcType2 != LuaInterface.LuaTypes.LUA_TFUNCTION) {
				arg0 = (System.Action<UnityEngine.GameObject>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Action<UnityEngine.GameObject>));
			}
			else {
				LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(System.Action<UnityEngine.GameObject>), func) as System.Action<UnityEngine.GameObject>;
			}
			// Plain assignment replaces any handler already stored instead of adding to it.
			obj.onBtnClick = arg0;
			return 0;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index onBtnClick on a nil value" : e.Message);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_onBtnPress(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2> arg0 = null;
			// This uses the same two-way conversion as set_onBtnClick, but for the three-parameter
			// press signature (GameObject, bool, Vector2).
			LuaInterface.LuaTypes funcType2 = LuaInterface.LuaDLL.lua_type(L, 2);
			if (funcType2 != LuaInterface.LuaTypes.LUA_TFUNCTION) {
				arg0 = (System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2>));
			}
			else {
				LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 2);
				arg0 = DelegateFactory.CreateDelegate(typeof(System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2>), func) as System.Action<UnityEngine.GameObject, bool, UnityEngine.Vector2>;
			}
			// Assigning replaces the previous press handler.
			obj.onBtnPress = arg0;
			return 0;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index onBtnPress on a nil value" : e.Message);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_audioType(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIButtonEx obj = (UIButtonEx)o;
			// Index 2 must convert to BtnAudioType, otherwise CheckObject raises an error before
			// the field is changed.
			BtnAudioType arg0 = (BtnAudioType)LuaInterface.ToLua.CheckObject(L, 2, typeof(BtnAudioType));
			obj.audioType = arg0;
			return 0;
		}
		catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index audioType on a nil value" : e.Message);
		}
	}
}
