/*
 * Exposes NewPlayerGuideCfgItem to Lua through ToLua, so Lua scripts can create items, fill them
 * from XML and read or write their fields. Register binds Lua names to static callbacks. Each
 * callback receives the raw Lua state, reads its arguments from stack slot 1 (the item) and slot 2
 * (a new value), then pushes any results and returns how many it pushed. Every callback turns a C#
 * exception into a Lua error through toluaL_exception rather than letting it escape into native
 * code. The wrapper holds no state of its own, so callbacks can run in any order once Register has
 * run.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Stateless holder for the binding. Every member is static and works only on the Lua stack and on
/// the item passed in slot 1.
/// </summary>
public class NewPlayerGuideCfgItemWrap
{
    /// <summary>
    /// Every RegFunction and RegVar call must sit between BeginClass and EndClass, because only
    /// registrations made while the class is open are attached to NewPlayerGuideCfgItem's Lua
    /// table.
    /// </summary>
    public static void Register(LuaState L)
    {
        // Declares object as the base type, so Lua sees no inherited members beyond what object
        // provides.
        L.BeginClass(typeof(NewPlayerGuideCfgItem), typeof(object), null);
        // Exposed as a method, so Lua calls it with colon syntax (item:ConvertXmlElement(doc,
        // node)), which places the item in slot 1 ahead of the two XML arguments.
        L.RegFunction("ConvertXmlElement", ConvertXmlElement);
        L.RegFunction("New", _CreateNewPlayerGuideCfgItem);
        // Lets Lua's tostring() on an item use ToLua's shared conversion instead of a callback in
        // this class.
        L.RegFunction("__tostring", ToLua.op_ToString);
        // Each RegVar pairs a Lua field name with a getter and a setter, so reading item.moduleId
        // in Lua runs get_moduleId and assigning to it runs set_moduleId.
        L.RegVar("moduleId", get_moduleId, set_moduleId);
        L.RegVar("stepId", get_stepId, set_stepId);
        L.RegVar("adjustStepId", get_adjustStepId, set_adjustStepId);
        L.RegVar("name", get_name, set_name);
        L.RegVar("guideType", get_guideType, set_guideType);
        L.RegVar("dialogue", get_dialogue, set_dialogue);
        L.RegVar("dialoguePos", get_dialoguePos, set_dialoguePos);
        L.RegVar("dialogueArrow", get_dialogueArrow, set_dialogueArrow);
        L.RegVar("centerPos", get_centerPos, set_centerPos);
        L.RegVar("anchorX", get_anchorX, set_anchorX);
        L.RegVar("anchorY", get_anchorY, set_anchorY);
        L.RegVar("areaSize", get_areaSize, set_areaSize);
        L.RegVar("forceGuide", get_forceGuide, set_forceGuide);
        // These four properties register a null setter, so Lua gets a getter for each of them but
        // no setter.
        L.RegVar("dialoguePosStr", get_dialoguePosStr, null);
        L.RegVar("centerPosStr", get_centerPosStr, null);
        L.RegVar("anchorStr", get_anchorStr, null);
        L.RegVar("areaSizeStr", get_areaSizeStr, null);
        L.EndClass();
    }

    /// <summary>
    /// IL2CPP and other AOT platforms need this attribute to hand a static method to native Lua as
    /// a callback. Every callback in this class carries it.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int _CreateNewPlayerGuideCfgItem(IntPtr L)
    {
        try
        {
            // The number of values on the stack is the number of arguments Lua passed to New.
            int count = LuaDLL.lua_gettop(L);

            // Only a call with no arguments builds an item. For example, New() returns a fresh
            // item, while New(5) reaches the throw below.
            if (count == 0)
            {
                NewPlayerGuideCfgItem obj = new NewPlayerGuideCfgItem();
                ToLua.PushObject(L, obj);
                // Returns 1 because exactly one value, the new item, was pushed.
                return 1;
            }

            // Raises a Lua error with this message. Execution does not continue to a normal
            // return.
            return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: NewPlayerGuideCfgItem.New");
        }
        catch (Exception e)
        {
            // Converts a constructor exception into a Lua error. A null third argument lets the
            // exception's own message be used.
            return LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int ConvertXmlElement(IntPtr L)
    {
        try
        {
            // Requires exactly three stack values: the item, the XmlDocument and the node. Any
            // other count raises a Lua error before anything is read.
            ToLua.CheckArgsCount(L, 3);
            // Unlike the property callbacks, CheckObject verifies the type of each argument. A
            // wrong or nil argument raises a Lua error instead of failing later in a cast.
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)ToLua.CheckObject(L, 1, typeof(NewPlayerGuideCfgItem));
            System.Xml.XmlDocument doc = (System.Xml.XmlDocument)ToLua.CheckObject(L, 2, typeof(System.Xml.XmlDocument));
            System.Xml.XmlNode node = (System.Xml.XmlNode)ToLua.CheckObject(L, 3, typeof(System.Xml.XmlNode));
            // Parsing is delegated entirely to the item. The callback returns 0 because it pushes
            // no result to Lua.
            obj.ConvertXmlElement(doc, node);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, null);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_moduleId(IntPtr L)
    {
        // Declared outside the try block so the catch can tell whether the item was ever read. It
        // stays null if slot 1 held nil or if ToObject threw.
        object o = null;

        try
        {
            // ToObject does no type check. A wrong type makes the cast below throw
            // InvalidCastException. A nil item leaves obj null, so reading the field throws
            // NullReferenceException. Both exceptions land in the catch.
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int ret = obj.moduleId;
            // The int is pushed as a Lua integer. The return value of 1 tells Lua that one result
            // is on the stack.
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            // If o is null the error reads as a Lua-style index on nil, such as item.moduleId when
            // item is nil. Otherwise the exception's own message, such as an invalid cast, is
            // passed on.
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index moduleId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_stepId(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int ret = obj.stepId;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index stepId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_adjustStepId(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int ret = obj.adjustStepId;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index adjustStepId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            string ret = obj.name;
            // Strings are pushed as Lua strings, so Lua receives its own string value rather than
            // a reference to the C# object.
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index name on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_guideType(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int ret = obj.guideType;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index guideType on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_dialogue(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            string ret = obj.dialogue;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialogue on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_dialoguePos(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            Vector3 ret = obj.dialoguePos;
            // ToLua.Push converts the Vector3 struct into ToLua's Lua-side Vector3 value, so
            // changing that value in Lua leaves dialoguePos on the item unchanged.
            ToLua.Push(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialoguePos on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_dialogueArrow(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int ret = obj.dialogueArrow;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialogueArrow on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_centerPos(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            Vector3 ret = obj.centerPos;
            ToLua.Push(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index centerPos on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_anchorX(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            float ret = obj.anchorX;
            // The float widens to a Lua number without loss. For example, 0.5f arrives as 0.5.
            LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index anchorX on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_anchorY(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            float ret = obj.anchorY;
            LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index anchorY on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_areaSize(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // A Vector2 goes through the same Push path as the Vector3 properties, producing a
            // two-component value on the Lua side.
            Vector2 ret = obj.areaSize;
            ToLua.Push(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index areaSize on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_forceGuide(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            bool ret = obj.forceGuide;
            // Pushed as a real Lua boolean, so Lua sees true or false rather than 1 or 0.
            LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index forceGuide on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_dialoguePosStr(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // This is one of four read-only string properties. Lua can read it, but Register gave
            // it no setter.
            string ret = obj.dialoguePosStr;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialoguePosStr on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_centerPosStr(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            string ret = obj.centerPosStr;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index centerPosStr on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_anchorStr(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            string ret = obj.anchorStr;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index anchorStr on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_areaSizeStr(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // This is the last of the read-only string getters. It follows the same null-object
            // and error path as the writable properties.
            string ret = obj.areaSizeStr;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index areaSizeStr on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_moduleId(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // luaL_checknumber raises a Lua error if slot 2 is not a number. The int cast
            // truncates toward zero, so 3.7 stores 3 and -2.5 stores -2. For a number outside int
            // range, C#'s unchecked conversion gives an unspecified value.
            int value = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.moduleId = value;
            // Returns 0 because a setter pushes nothing back to Lua.
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index moduleId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_stepId(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            int value = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.stepId = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index stepId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_adjustStepId(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // Uses the same truncating conversion as the other int setters, so a fractional step
            // value such as 4.9 becomes 4.
            int value = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.adjustStepId = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index adjustStepId on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // Slot 2 goes through ToLua's string check rather than a numeric check before it
            // replaces the stored name.
            string value = ToLua.CheckString(L, 2);
            obj.name = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index name on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_guideType(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // guideType is taken as a plain int. No range check happens here, so any integer Lua
            // passes is stored as given.
            int value = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.guideType = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index guideType on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_dialogue(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            string value = ToLua.CheckString(L, 2);
            obj.dialogue = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialogue on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_dialoguePos(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // ToVector3 reads slot 2 as a Lua Vector3 value and copies its components into a C#
            // struct, which is then assigned by value to the item.
            Vector3 value = ToLua.ToVector3(L, 2);
            obj.dialoguePos = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialoguePos on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_dialogueArrow(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // Any integer is accepted for dialogueArrow. Fractions are truncated the same way as
            // in the other int setters.
            int value = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.dialogueArrow = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index dialogueArrow on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_centerPos(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // Stores a Vector3 copy, so changing the Lua value after the assignment leaves
            // centerPos unchanged.
            Vector3 value = ToLua.ToVector3(L, 2);
            obj.centerPos = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index centerPos on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_anchorX(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // The Lua number is narrowed from double to float. Precision can drop: 0.1 is stored
            // as the nearest float, 0.100000001490116.
            float value = (float)LuaDLL.luaL_checknumber(L, 2);
            obj.anchorX = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index anchorX on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_anchorY(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // anchorY is narrowed from double to float the same way as anchorX.
            float value = (float)LuaDLL.luaL_checknumber(L, 2);
            obj.anchorY = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index anchorY on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_areaSize(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // ToVector2 reads a two-component Lua vector. The result replaces areaSize as a whole,
            // and no single component is updated on its own.
            Vector2 value = ToLua.ToVector2(L, 2);
            obj.areaSize = value;
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index areaSize on a nil value" : e.Message);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_forceGuide(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            NewPlayerGuideCfgItem obj = (NewPlayerGuideCfgItem)o;
            // luaL_checkboolean requires a boolean in slot 2, so the Lua error path decides
            // whether a number or nil is accepted.
            bool value = LuaDLL.luaL_checkboolean(L, 2);
            obj.forceGuide = value;
            return 0;
        }
        catch (Exception e)
        {
            // Like every setter, this reports nil-object errors with the same "attempt to index"
            // wording its getter uses, so Lua sees one message whether the field is read or
            // written.
            return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index forceGuide on a nil value" : e.Message);
        }
    }
}
