using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine loop and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts each test on an empty scene and records what the game logs.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly List<LogType> LogTypes = new List<LogType>();
        private readonly Action<string, LogType> m_listener;

        protected EngineTest()
        {
            EngineLoop.Reset();
            m_listener = (text, type) => { lock (Log) { Log.Add(text); LogTypes.Add(type); } };
            Debug.logWritten += m_listener;
        }

        public void Dispose()
        {
            Debug.logWritten -= m_listener;
            EngineLoop.Reset();
        }

        /// <summary>Runs frames of dt seconds until the condition holds or the real-time limit passes.</summary>
        protected static bool RunUntil(Func<bool> done, float seconds = 3f, float dt = 1f / 30f)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                EngineLoop.Frame(dt);
                if (done()) return true;
                System.Threading.Thread.Sleep(5);
            }
            return false;
        }
    }
}
