/*
 * Exercises the bridge between the game's Lua state and C#. C# events reach Lua handlers, GData
 * values are shared both ways, LuaCall reaches Lua functions by a dotted name, an engine object is
 * returned to Lua, and errors are raised on both sides. Each test starts AppFacade in its
 * constructor and closes LuaManager in Dispose before the base class resets the engine loop.
 */
using System.Collections.Generic;
using LuaFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LuaTests : EngineTest
    {
        /// <summary>
        /// Every test below relies on LuaManager.instance.lua being usable once the facade has
        /// started.
        /// </summary>
        public LuaTests() { AppFacade.Instance.StartUp(); }

        public override void Dispose()
        {
            // Closed at the end of each test, so the Lua globals a test defines, such as heard or
            // Game, are not left for the next test.
            LuaManager.instance.Close();
            base.Dispose();
        }

        /// <summary>
        /// Reads a Lua global through the lua indexer; a global that is unset or nil comes back as
        /// null, which the assertion on heard checks.
        /// </summary>
        private static object Global(string name) { return LuaManager.instance.lua[name]; }

        [Fact]
        public void ALuaHandlerRegisteredOnEventDispatcherHearsACSharpDispatch()
        {
            LuaManager.instance.lua.DoString(@"
                heard = nil
                function onHit(value, who) heard = who .. ':' .. value end
                EventDispatcher.instance:Regist('LUA_TEST_EVENT', onHit)");
            // The arguments arrive in order as value = 42 and who = "king", and onHit concatenates
            // them to "king:42".
            EventDispatcher.instance.DispatchEvent("LUA_TEST_EVENT", 42, "king");
            Assert.Equal("king:42", Global("heard"));

            // The same Lua function gives the same handler, so UnRegist finds it.
            LuaManager.instance.lua.DoString("heard = nil; EventDispatcher.instance:UnRegist('LUA_TEST_EVENT', onHit)");
            // onHit was unregistered and heard was reset to nil, so heard staying null proves the
            // dispatch no longer reaches Lua.
            EventDispatcher.instance.DispatchEvent("LUA_TEST_EVENT", 1, "again");
            Assert.Null(Global("heard"));
        }

        [Fact]
        public void GDataIsWrittenAndReadBackFromLua()
        {
            LuaManager.instance.lua.DoString(@"
                GData.Set(GDataType.Account, 'player-7')
                account = GData.Get(GDataType.Account, 'none')
                missing = GData.Get('no-such-key', 'fallback')");
            Assert.Equal("player-7", Global("account"));
            Assert.Equal("fallback", Global("missing"));
            // The value Lua set is read back from C#, so both sides share one store; a key that
            // was never set gives the caller's default.
            Assert.Equal("player-7", GData.Get(GDataType.Account, "none"));
        }

        [Fact]
        public void LuaCallReachesALuaFunctionByItsDottedName()
        {
            LuaManager.instance.lua.DoString("Game = { Sum = function(a, b) return a + b, 'ok' end }");
            var r = LuaCall.CallFunc("Game.Sum", 2, 3);
            // Lua numbers come back to C# as double, so 2 + 3 is 5.0, and both return values
            // arrive in the array in order.
            Assert.Equal(new object[] { 5.0, "ok" }, r);

            // An unknown name does not throw: CallFunc gives null and logs the name with "not
            // exists".
            Assert.Null(LuaCall.CallFunc("Game.NoSuchFunction"));
            Assert.Contains(Log, l => l.Contains("Game.NoSuchFunction not exists"));
        }

        [Fact]
        public void AWrappedCallThatReturnsAnEngineObjectGivesLuaTheObject()
        {
            // The config bundles and the resource and text tables are opened before Lua asks for
            // the particle.
            Scene.LoadConfig();
            LuaManager.instance.lua.DoString("effect = ParticleManager.instance:PlayParticle(35015)");
            Assert.IsType<GameObject>(Global("effect"));
        }

        [Fact]
        public void WrongArgumentsRaiseALuaErrorAndALuaErrorComesBackLogged()
        {
            // pcall keeps each error in Lua. Regist with a single number matches no overload, and
            // GData.Set is given a table where a value is expected.
            LuaManager.instance.lua.DoString(@"
                ok, err = pcall(function() EventDispatcher.instance:Regist(123) end)
                ok2, err2 = pcall(function() GData.Set(GDataType.Account, {}) end)");
            Assert.Equal(false, Global("ok"));
            Assert.Contains("no overload", (string)Global("err"));
            Assert.Equal(false, Global("ok2"));

            LuaManager.instance.lua.DoString("Game = { Fail = function() error('broken') end }");
            // A Lua error inside the called function does not escape CallFunc: it returns null and
            // its message is logged.
            Assert.Null(LuaCall.CallFunc("Game.Fail"));
            Assert.Contains(Log, l => l.Contains("broken"));
        }
    }
}
