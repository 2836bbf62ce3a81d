// Engine stand-in: Behaviour, MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Behaviour and MonoBehaviour for a run without the engine. Enabling or
    /// disabling calls into EngineLoop once the object is awake and active. Each behaviour keeps
    /// its coroutines as stacks of enumerators, and they advance when TickCoroutines finds their
    /// current yield ready. Invoke timers fire from TickInvokes against Time.time. The yield
    /// instruction types carry what that readiness test looks at.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enableCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject == null || !m_awoken || !m_gameObject.activeInHierarchy) return;
                if (value) EngineLoop.CallEnable(this);
                else EngineLoop.CallDisable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal readonly List<InvokeEntry> m_invokes = new List<InvokeEntry>();
        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            m_coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = EngineLoop.CallByName(this, methodName, value) as IEnumerator;
            if (r == null) return null;
            var co = StartCoroutine(r);
            if (co != null) co.m_methodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_coroutines) if (c.m_root == routine) c.m_done = true;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_done = true;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_coroutines) if (c.m_methodName == methodName) c.m_done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in m_coroutines) c.m_done = true;
        }

        public void Invoke(string methodName, float time) { m_invokes.Add(new InvokeEntry(methodName, Time.time + time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_invokes.Add(new InvokeEntry(methodName, Time.time + time, repeatRate));
        }
        public void CancelInvoke() { m_invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(e => e.method == methodName); }
        public bool IsInvoking() { return m_invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_invokes.Exists(e => e.method == methodName); }

        internal void TickInvokes()
        {
            if (m_invokes.Count == 0) return;
            foreach (var e in m_invokes.ToArray())
            {
                if (e.due > Time.time || !m_invokes.Contains(e)) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else m_invokes.Remove(e);
                EngineLoop.CallByName(this, e.method, null);
            }
        }

        internal void TickCoroutines(Func<object, bool> ready)
        {
            if (m_coroutines.Count == 0) return;
            foreach (var c in m_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (ready(c.m_current)) c.Step();
            }
            m_coroutines.RemoveAll(c => c.m_done);
        }
    }

    internal class InvokeEntry
    {
        public readonly string method;
        public float due;
        public readonly float repeat;
        public InvokeEntry(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_current;
        internal bool m_done;
        internal string m_methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_root = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        // Runs the routine up to its next yield; a nested IEnumerator runs inside it.
        internal void Step()
        {
            m_current = null;
            while (!m_done && m_stack.Count > 0)
            {
                var top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    m_done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator)
                {
                    m_stack.Push((IEnumerator)y);
                    continue;
                }
                m_current = y is WaitForSeconds ? (object)new WaitUntilTime(Time.time + ((WaitForSeconds)y).m_Seconds) : y;
                return;
            }
            m_done = true;
        }
    }

    internal sealed class WaitUntilTime
    {
        public readonly float time;
        public WaitUntilTime(float t) { time = t; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 on completion here, where Unity reports fractional progress
        /// while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        /// <summary>
        /// Only stored: Complete never reads it, whereas in Unity setting it false holds a scene
        /// load short of done.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            if (completed != null) completed(this);
        }
    }
}
