/// <summary>
/// Exposes the game's AudioManager to Lua scripts through the ToLua binding layer, so Lua can call
/// its audio methods and read three of its properties. Register builds the Lua class table once by
/// mapping each Lua-visible name to one of the static functions below. Each function runs when Lua
/// calls that name: it checks the arguments on the Lua stack, converts them to C# values, calls the
/// matching AudioManager member, and pushes any result back. Every function catches C# exceptions
/// and turns them into Lua errors, so the wrapped call is the only place where work is done.
/// </summary>
public class AudioManagerWrap
{
	/// <summary>
	/// Register adds no "New" entry, so this constructor is never reached from Lua; scripts get the
	/// manager through the read-only instance property.
	/// </summary>
	public AudioManagerWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		// Every RegFunction and RegVar call must sit between BeginClass and EndClass so it lands
		// in the AudioManager class table; the class is declared with plain object as its Lua base
		// type.
		L.BeginClass(typeof(AudioManager), typeof(object), null);
		L.RegFunction("Initialize", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.Initialize));
		L.RegFunction("GetResourceID", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.GetResourceID));
		L.RegFunction("GetBgmAudioCtrlerByIndex", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.GetBgmAudioCtrlerByIndex));
		L.RegFunction("SetAudio", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.SetAudio));
		L.RegFunction("FreeAudio", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.FreeAudio));
		L.RegFunction("PlayBg", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.PlayBg));
		L.RegFunction("LoadClipCallWhenSuccess", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.LoadClipCallWhenSuccess));
		L.RegFunction("PlayBgClip", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.PlayBgClip));
		L.RegFunction("StopBg", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.StopBg));
		L.RegFunction("Play", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.Play));
		L.RegFunction("PlayWithDelay", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.PlayWithDelay));
		L.RegFunction("StopAudio", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.StopAudio));
		L.RegFunction("IsPlaying", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.IsPlaying));
		L.RegFunction("SetMusicMute", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.SetMusicMute));
		L.RegFunction("SetSoundMute", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.SetSoundMute));
		L.RegFunction("ChangeMusicVolume", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.ChangeMusicVolume));
		L.RegFunction("ChangeSoundVolume", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.ChangeSoundVolume));
		L.RegFunction("SetVolume", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.SetVolume));
		L.RegFunction("RemoveAudio", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.RemoveAudio));
		// The Lua-visible name keeps the lowercase first letter of the C# method, so scripts must
		// call setOpponentVolumeFactor exactly as spelled here.
		L.RegFunction("setOpponentVolumeFactor", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.setOpponentVolumeFactor));
		L.RegFunction("__tostring", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// The getter is given and the setter argument is null, so musicFactor, soundFactor and
		// instance can be read from Lua but have no setter.
		L.RegVar("musicFactor", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.get_musicFactor), null);
		L.RegVar("soundFactor", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.get_soundFactor), null);
		L.RegVar("instance", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.get_instance), null);
		// Registered as a function, not a variable: Lua calls
		// AudioManager.OnAudioClipLoadSuccessCallback(fn) or (fn, selfTable) to build a delegate
		// it can later pass to LoadClipCallWhenSuccess.
		L.RegFunction("OnAudioClipLoadSuccessCallback", (LuaInterface.LuaCSFunction)new LuaInterface.LuaCSFunction(AudioManagerWrap.AudioManager_OnAudioClipLoadSuccessCallback));
		L.EndClass();
	}
	/// <summary>
	/// The attribute marks each static function as a callback that native Lua code invokes through
	/// a function pointer, which ahead-of-time compiled runtimes need.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Initialize(System.IntPtr L)
	{
		int result;
		try
		{
			// Argument counts include the manager itself at stack slot 1, so Lua must call this as
			// manager:Initialize() with no extra arguments; any other count raises a Lua error.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			bool b = audioManager.Initialize();
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			// The return value tells Lua how many values were pushed: 1 here for the boolean, 0 in
			// the void wrappers below.
			result = 1;
		}
		catch (System.Exception e)
		{
			// Any C# exception from the checks or from the wrapped call is rethrown into Lua as an
			// error, not passed on to the C# caller.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetResourceID(System.IntPtr L)
	{
		int result;
		try
		{
			// Expects manager:GetResourceID(name); the integer the manager returns is handed back
			// to Lua unchanged.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			int resourceID = audioManager.GetResourceID(assetName);
			LuaInterface.LuaDLL.lua_pushinteger(L, resourceID);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetBgmAudioCtrlerByIndex(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			// Lua numbers arrive as doubles and the cast truncates toward zero, so an index of 2.7
			// becomes 2 and -1.5 becomes -1.
			int index = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			AudioManager.AudioCtrler audioCtrlerByIndex = audioManager.GetBgmAudioCtrlerByIndex(index);
			// The explicit cast selects the UnityEngine.Object overload of Push for the controller
			// that was found.
			LuaInterface.ToLua.Push(L, (UnityEngine.Object)audioCtrlerByIndex);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetAudio(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			int index = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			// Slot 3 must be a Unity AudioClip object; a value of another type raises a Lua error
			// before SetAudio runs.
			UnityEngine.AudioClip audioClip = (UnityEngine.AudioClip)LuaInterface.ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.AudioClip));
			audioManager.SetAudio(index, audioClip);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int FreeAudio(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			// luaL_checkboolean requires an actual boolean in slot 3, so the ignoreRef flag cannot
			// be left out even when false.
			bool ignoreRef = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
			audioManager.FreeAudio(assetName, ignoreRef);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int PlayBg(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			// The third Lua argument is narrowed from double to float and passed as PlayBg's
			// second parameter.
			float num = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			bool isLoop = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			audioManager.PlayBg(assetName, num, isLoop);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int LoadClipCallWhenSuccess(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			// The BgmType value must already be a bound object on the stack, such as an enum value
			// pushed by ToLua, not a plain Lua number.
			BgmType type = (BgmType)LuaInterface.ToLua.CheckObject(L, 2, typeof(BgmType));
			string assetName = LuaInterface.ToLua.CheckString(L, 3);
			bool isNeedFadeOut = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			AudioManager.OnAudioClipLoadSuccessCallback cb = null;
			// Slot 5 may hold either a raw Lua function or an existing delegate userdata; only the
			// function case needs wrapping.
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 5);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				// A non-function value must already be an OnAudioClipLoadSuccessCallback delegate,
				// or CheckObject raises a Lua error.
				cb = (AudioManager.OnAudioClipLoadSuccessCallback)LuaInterface.ToLua.CheckObject(L, 5, typeof(AudioManager.OnAudioClipLoadSuccessCallback));
			}
			else
			{
				LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 5);
				// DelegateFactory wraps the Lua function in a C# delegate of the required type, so
				// AudioManager can invoke it like any other callback.
				cb = (DelegateFactory.CreateDelegate(typeof(AudioManager.OnAudioClipLoadSuccessCallback), func) as AudioManager.OnAudioClipLoadSuccessCallback);
			}
			audioManager.LoadClipCallWhenSuccess(type, assetName, isNeedFadeOut, cb);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int PlayBgClip(System.IntPtr L)
	{
		int result;
		try
		{
			// PlayBgClip has two C# overloads, so the choice is made from the live argument count
			// and types rather than with CheckArgsCount.
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			// The controller-object overload is tested first; slot 2 holding an AudioCtrler picks
			// this branch, and the four other slots must match too.
			if (num == 5 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(AudioManager), typeof(AudioManager.AudioCtrler), typeof(AudioParam), typeof(AudioManager.AudioCfg), typeof(UnityEngine.AudioClip)))
			{
				// Plain ToObject is enough here because CheckTypes has already confirmed every
				// slot's type.
				AudioManager audioManager = (AudioManager)LuaInterface.ToLua.ToObject(L, 1);
				AudioManager.AudioCtrler bgmAudioCtrler = (AudioManager.AudioCtrler)LuaInterface.ToLua.ToObject(L, 2);
				AudioParam audioParam = (AudioParam)LuaInterface.ToLua.ToObject(L, 3);
				AudioManager.AudioCfg cfg = (AudioManager.AudioCfg)LuaInterface.ToLua.ToObject(L, 4);
				UnityEngine.AudioClip bgmAudioCtrlerClip = (UnityEngine.AudioClip)LuaInterface.ToLua.ToObject(L, 5);
				audioManager.PlayBgClip(bgmAudioCtrler, audioParam, cfg, bgmAudioCtrlerClip);
				result = 0;
			}
			else if (num == 5 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(AudioManager), typeof(int), typeof(AudioParam), typeof(AudioManager.AudioCfg), typeof(UnityEngine.AudioClip)))
			{
				AudioManager audioManager2 = (AudioManager)LuaInterface.ToLua.ToObject(L, 1);
				int bgmAudioCtrler2 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 2);
				AudioParam audioParam2 = (AudioParam)LuaInterface.ToLua.ToObject(L, 3);
				AudioManager.AudioCfg cfg2 = (AudioManager.AudioCfg)LuaInterface.ToLua.ToObject(L, 4);
				UnityEngine.AudioClip bgmAudioCtrlerClip2 = (UnityEngine.AudioClip)LuaInterface.ToLua.ToObject(L, 5);
				audioManager2.PlayBgClip(bgmAudioCtrler2, audioParam2, cfg2, bgmAudioCtrlerClip2);
				result = 0;
			}
			else
			{
				// Any other count or type mix, such as four arguments, raises this named Lua error
				// and calls neither overload.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: AudioManager.PlayBgClip");
			}
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int StopBg(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			// The fade-out time is narrowed to float; the callback in slot 4 is resolved the same
			// way as in LoadClipCallWhenSuccess.
			float fadeOutTime = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			OnAudioFadeOutCallback fadeoutCallBackFunc = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				fadeoutCallBackFunc = (OnAudioFadeOutCallback)LuaInterface.ToLua.CheckObject(L, 4, typeof(OnAudioFadeOutCallback));
			}
			else
			{
				LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 4);
				fadeoutCallBackFunc = (DelegateFactory.CreateDelegate(typeof(OnAudioFadeOutCallback), func) as OnAudioFadeOutCallback);
			}
			audioManager.StopBg(assetName, fadeOutTime, fadeoutCallBackFunc);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Play(System.IntPtr L)
	{
		int result;
		try
		{
			// All seven slots are required, so Lua must pass the name, two flags, a per-frame
			// limit, an interval and the dispose flag on every call.
			LuaInterface.ToLua.CheckArgsCount(L, 7);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			bool isLoop = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
			bool ignoreMute = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			// The per-frame sound limit is truncated to an integer, e.g. 3.9 becomes 3.
			int soundLimitPerFrame = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 5);
			float checkTimeInterval = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 6);
			bool isDispose = LuaInterface.LuaDLL.luaL_checkboolean(L, 7);
			audioManager.Play(assetName, isLoop, ignoreMute, soundLimitPerFrame, checkTimeInterval, isDispose);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int PlayWithDelay(System.IntPtr L)
	{
		int result;
		try
		{
			// Nine slots are needed, and the delay comes before the asset name, unlike Play where
			// the name comes first.
			LuaInterface.ToLua.CheckArgsCount(L, 9);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			float delay = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			string assetName = LuaInterface.ToLua.CheckString(L, 3);
			bool isLoop = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			bool ignoreMute = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
			// PlayWithDelay takes an explicit checkSoundLimitFlag that Play does not, which shifts
			// the limit and interval to slots 7 and 8.
			bool checkSoundLimitFlag = LuaInterface.LuaDLL.luaL_checkboolean(L, 6);
			int soundLimitPerFrame = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 7);
			float checkTimeInterval = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 8);
			bool isDispose = LuaInterface.LuaDLL.luaL_checkboolean(L, 9);
			audioManager.PlayWithDelay(delay, assetName, isLoop, ignoreMute, checkSoundLimitFlag, soundLimitPerFrame, checkTimeInterval, isDispose);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int StopAudio(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			// Slot 3 is a boolean that is passed as StopAudio's second parameter; the fade time
			// follows in slot 4 and the callback in slot 5.
			bool type = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
			float fadeOutTime = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
			OnAudioFadeOutCallback fadeoutCallBackFunc = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 5);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				fadeoutCallBackFunc = (OnAudioFadeOutCallback)LuaInterface.ToLua.CheckObject(L, 5, typeof(OnAudioFadeOutCallback));
			}
			else
			{
				LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 5);
				fadeoutCallBackFunc = (DelegateFactory.CreateDelegate(typeof(OnAudioFadeOutCallback), func) as OnAudioFadeOutCallback);
			}
			audioManager.StopAudio(assetName, type, fadeOutTime, fadeoutCallBackFunc);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int IsPlaying(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			bool isIgnoreMute = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
			// The boolean answer is pushed back so Lua receives it as the single return value.
			bool b = audioManager.IsPlaying(assetName, isIgnoreMute);
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetMusicMute(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			bool mute = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			audioManager.SetMusicMute(mute);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetSoundMute(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			bool mute = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			audioManager.SetSoundMute(mute);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ChangeMusicVolume(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			float factor = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			audioManager.ChangeMusicVolume(factor);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ChangeSoundVolume(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			float factor = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			audioManager.ChangeSoundVolume(factor);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetVolume(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			float volume = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			bool ignoreMusicFactor = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			// SetVolume reports a boolean that is returned to Lua, not discarded like the results
			// of the void setters.
			bool b = audioManager.SetVolume(assetName, volume, ignoreMusicFactor);
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int RemoveAudio(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			string assetName = LuaInterface.ToLua.CheckString(L, 2);
			audioManager.RemoveAudio(assetName);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int setOpponentVolumeFactor(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			AudioManager audioManager = (AudioManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(AudioManager));
			// The single factor is narrowed from double to float before it is passed on.
			float volumn = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			audioManager.setOpponentVolumeFactor(volumn);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_musicFactor(System.IntPtr L)
	{
		// obj is declared outside the try so the catch can tell a nil receiver from other
		// failures.
		object obj = null;
		int result;
		try
		{
			// ToObject is used without a type check: a nil receiver yields null, and reading the
			// field then throws a NullReferenceException that the catch reports.
			obj = LuaInterface.ToLua.ToObject(L, 1);
			AudioManager audioManager = (AudioManager)obj;
			float musicFactor = audioManager.musicFactor;
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)musicFactor);
			result = 1;
		}
		catch (System.Exception e)
		{
			// With a nil receiver the Lua error reads "attempt to index musicFactor on a nil
			// value"; otherwise, for example a wrong-type receiver that fails the cast, the C#
			// exception message is passed through.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, (obj != null) ? e.Message : "attempt to index musicFactor on a nil value");
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_soundFactor(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// Same receiver handling as get_musicFactor, with soundFactor named in the nil
			// message.
			obj = LuaInterface.ToLua.ToObject(L, 1);
			AudioManager audioManager = (AudioManager)obj;
			float soundFactor = audioManager.soundFactor;
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)soundFactor);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, (obj != null) ? e.Message : "attempt to index soundFactor on a nil value");
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_instance(System.IntPtr L)
	{
		int result;
		try
		{
			// instance is static, so no receiver is read from the stack; the current value is
			// pushed as a bound object.
			LuaInterface.ToLua.PushObject(L, AudioManager.instance);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AudioManager_OnAudioClipLoadSuccessCallback(System.IntPtr L)
	{
		int result;
		try
		{
			// The stack height decides whether a self table was supplied along with the function.
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			// Slot 1 must be a Lua function, whatever the count, or a Lua error is raised.
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				// With only the function, the delegate calls it with no bound self.
				System.Delegate o = DelegateFactory.CreateDelegate(typeof(AudioManager.OnAudioClipLoadSuccessCallback), func);
				LuaInterface.ToLua.Push(L, o);
			}
			else
			{
				// With two or more arguments, slot 2 must be a table; it is bound as self so the
				// Lua function is called as a method on that table, and any further arguments are
				// ignored.
				LuaInterface.LuaTable self = LuaInterface.ToLua.CheckLuaTable(L, 2);
				System.Delegate o2 = DelegateFactory.CreateDelegate(typeof(AudioManager.OnAudioClipLoadSuccessCallback), func, self);
				LuaInterface.ToLua.Push(L, o2);
			}
			// Both branches push exactly one delegate, so one value is always reported back to
			// Lua.
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
