using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using LuaInterface;

/// <summary>
/// Makes C# delegates of any delegate type that call a Lua function, for the Wraps that take Lua
/// functions where C# takes a delegate. The same Lua function gives the same delegate, so one that
/// was registered can be removed again.
/// </summary>
public static class DelegateFactory
{
    private static readonly Dictionary<KeyValuePair<Type, IntPtr>, Delegate> s_cache = new Dictionary<KeyValuePair<Type, IntPtr>, Delegate>();

    public static Delegate CreateDelegate(Type t, LuaFunction func)
    {
        return CreateDelegate(t, func, null);
    }

    /// <summary>
    /// With self, the function runs as a method of that table: self comes first.
    /// </summary>
    public static Delegate CreateDelegate(Type t, LuaFunction func, LuaTable self)
    {
        if (func == null)
        {
            return null;
        }
        var key = new KeyValuePair<Type, IntPtr>(t, func.Pointer);
        Delegate d;
        if (self == null && func.Pointer != IntPtr.Zero && s_cache.TryGetValue(key, out d))
        {
            return d;
        }
        MethodInfo invoke = t.GetMethod("Invoke");
        ParameterInfo[] ps = invoke.GetParameters();
        ParameterExpression[] args = new ParameterExpression[ps.Length];
        Expression[] boxed = new Expression[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            args[i] = Expression.Parameter(ps[i].ParameterType, ps[i].Name);
            boxed[i] = Expression.Convert(args[i], typeof(object));
        }
        bool expand = ps.Length == 1 && ps[0].ParameterType == typeof(object[]);
        LuaCaller caller = new LuaCaller(func, self, expand);
        Expression call = Expression.Call(Expression.Constant(caller), typeof(LuaCaller).GetMethod("Call"),
            Expression.NewArrayInit(typeof(object), boxed), Expression.Constant(invoke.ReturnType, typeof(Type)));
        Expression body = invoke.ReturnType == typeof(void) ? call : (Expression)Expression.Convert(call, invoke.ReturnType);
        d = Expression.Lambda(t, body, args).Compile();
        if (self == null && func.Pointer != IntPtr.Zero)
        {
            s_cache[key] = d;
        }
        return d;
    }

    /// <summary>
    /// Calls the Lua function with the delegate's arguments (a params object[] spread out) and
    /// converts its first result to the delegate's return type.
    /// </summary>
    public class LuaCaller
    {
        private readonly LuaFunction m_func;
        private readonly LuaTable m_self;
        private readonly bool m_expand;

        public LuaCaller(LuaFunction func, LuaTable self, bool expand)
        {
            m_func = func;
            m_self = self;
            m_expand = expand;
        }

        public object Call(object[] args, Type returnType)
        {
            List<object> list = new List<object>();
            if (m_self != null)
            {
                list.Add(m_self);
            }
            if (m_expand && args[0] is object[])
            {
                list.AddRange((object[])args[0]);
            }
            else
            {
                list.AddRange(args);
            }
            object[] r = m_func.Call(list.ToArray());
            if (returnType == typeof(void))
            {
                return null;
            }
            object v = r.Length > 0 ? r[0] : null;
            if (v == null || returnType.IsInstanceOfType(v))
            {
                return v == null && returnType.IsValueType ? Activator.CreateInstance(returnType) : v;
            }
            return Convert.ChangeType(v, returnType);
        }
    }
}
