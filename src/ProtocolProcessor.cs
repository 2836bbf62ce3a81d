using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each message that ClientNet receives to the callbacks registered for its kind (a request
/// from the server, or the response to one of ours) and its protocol name.
/// </summary>
public class ProtocolProcessor
{
    public delegate void Callback(string protoName, SpObject args);

    private static readonly Dictionary<string, List<Callback>> s_callbacks = new Dictionary<string, List<Callback>>();

    private static string Key(SpRpcOp op, string protoName)
    {
        return (int)op + ":" + protoName;
    }

    public static void AddCallback(SpRpcOp op, string protoName, Callback cb)
    {
        List<Callback> list;
        string key = Key(op, protoName);
        if (!s_callbacks.TryGetValue(key, out list))
        {
            list = new List<Callback>();
            s_callbacks.Add(key, list);
        }
        if (!list.Contains(cb))
        {
            list.Add(cb);
        }
    }

    public static void RemoveCallback(SpRpcOp op, string protoName, Callback cb)
    {
        List<Callback> list;
        if (s_callbacks.TryGetValue(Key(op, protoName), out list))
        {
            list.Remove(cb);
        }
    }

    /// <summary>
    /// A message nobody registered for is logged and dropped. A callback that throws is logged and
    /// the others still run.
    /// </summary>
    public static void Dispatch(SpRpcResult result)
    {
        if (result.Protocol == null)
        {
            GameLogger.LogError("ProtocolProcessor: unknown message, session " + result.Session);
            return;
        }
        List<Callback> list;
        if (!s_callbacks.TryGetValue(Key(result.Op, result.Protocol.Name), out list) || list.Count == 0)
        {
            GameLogger.LogWarning("ProtocolProcessor: no callback for " + result.Op + " " + result.Protocol.Name);
            return;
        }
        foreach (Callback cb in list.ToArray())
        {
            try
            {
                cb(result.Protocol.Name, result.Arg);
            }
            catch (Exception e)
            {
                GameLogger.LogError(string.Format("ProtocolProcessor {0}: {1}", result.Protocol.Name, e));
            }
        }
    }
}
