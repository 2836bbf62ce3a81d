using LuaFramework;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Calls the game's Lua functions by dotted name ("Module.Func"). A function that no loaded script
/// defines is reported in the log and the call returns null, as ToLua's GetFunction does; so is a
/// Lua error inside the call.
/// </summary>
public class LuaCall
{
    public static object[] CallFunc(string funcName, params object[] args)
    {
        try
        {
            return LuaManager.instance.CallFunction(funcName, args);
        }
        catch (LuaException e)
        {
            GameLogger.LogError("LuaCall " + funcName + ": " + e.Message);
            return null;
        }
    }
}
