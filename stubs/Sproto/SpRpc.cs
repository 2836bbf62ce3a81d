// Replacement for the sproto library's RPC: packages of a header (.package: type, session) and a body, packed.
using System;
using System.Collections.Generic;

public enum SpRpcOp
{
    Request = 0,
    Response = 1,
    Unknown = 2,
}

public class SpRpcResult
{
    public SpRpcOp Op;
    public SpProtocol Protocol;
    public SpObject Arg;
    public int Session;

    public SpRpcResult(SpRpcOp op, SpProtocol protocol, SpObject arg, int session)
    {
        Op = op;
        Protocol = protocol;
        Arg = arg;
        Session = session;
    }
}

/// <summary>
/// One end of a sproto RPC: its own requests use the protocols of the outgoing schema, requests
/// from the other end those of the incoming one. A request that expects a response gets a session,
/// and the response is matched back to its protocol by that session.
/// </summary>
public class SpRpc
{
    private readonly SpTypeManager m_incoming;
    private readonly SpTypeManager m_outgoing;
    private readonly SpType m_header;
    private readonly Dictionary<int, SpProtocol> m_sessions = new Dictionary<int, SpProtocol>();
    private int m_nextSession = 1;

    public SpRpc(SpTypeManager incoming, SpTypeManager outgoing, string headerType)
    {
        m_incoming = incoming;
        m_outgoing = outgoing;
        m_header = incoming.GetType(headerType);
        if (m_header == null) throw new ArgumentException("sproto: no header type " + headerType);
    }

    public SpTypeManager incoming { get { return m_incoming; } }
    public SpTypeManager outgoing { get { return m_outgoing; } }

    /// <summary>A request to the other end; session is 0 for a protocol without a response.</summary>
    public byte[] Request(string protocolName, SpObject args, out int session)
    {
        var p = m_outgoing.GetProtocolByName(protocolName);
        if (p == null) throw new ArgumentException("sproto: unknown protocol " + protocolName);
        session = 0;
        var header = new SpObject(SpObject.ArgType.Table, "type", p.Tag);
        if (p.HasResponse)
        {
            session = m_nextSession++;
            header.Insert("session", session);
            m_sessions[session] = p;
        }
        return Package(header, p.Request, args);
    }

    public byte[] Request(string protocolName, SpObject args)
    {
        int session;
        return Request(protocolName, args, out session);
    }

    /// <summary>The response to a request of the other end.</summary>
    public byte[] Response(string protocolName, SpObject args, int session)
    {
        var p = m_incoming.GetProtocolByName(protocolName);
        if (p == null) throw new ArgumentException("sproto: unknown protocol " + protocolName);
        var header = new SpObject(SpObject.ArgType.Table, "session", session);
        return Package(header, p.Response, args);
    }

    private byte[] Package(SpObject header, SpType body, SpObject args)
    {
        byte[] h = SpCodec.Encode(m_header, header);
        byte[] b = body != null ? SpCodec.Encode(body, args) : new byte[0];
        var all = new byte[h.Length + b.Length];
        Array.Copy(h, all, h.Length);
        Array.Copy(b, 0, all, h.Length, b.Length);
        return SpCodec.Pack(all);
    }

    /// <summary>Reads a package from the other end: a request of its schema, or a response to one of ours.</summary>
    public SpRpcResult Dispatch(byte[] package)
    {
        byte[] buf = SpCodec.Unpack(package);
        int pos = 0;
        var header = SpCodec.Decode(m_header, buf, ref pos, buf.Length);
        int session = header.AsInt("session", 0, false);
        if (header["type"] != null)
        {
            var p = m_incoming.GetProtocolByTag(header["type"].AsInt());
            if (p == null) return new SpRpcResult(SpRpcOp.Unknown, null, null, session);
            return new SpRpcResult(SpRpcOp.Request, p, Body(p.Request, buf, pos), session);
        }
        SpProtocol req;
        if (!m_sessions.TryGetValue(session, out req)) return new SpRpcResult(SpRpcOp.Unknown, null, null, session);
        m_sessions.Remove(session);
        return new SpRpcResult(SpRpcOp.Response, req, Body(req.Response, buf, pos), session);
    }

    private static SpObject Body(SpType type, byte[] buf, int pos)
    {
        if (type == null) return null;
        if (pos + 2 > buf.Length) return new SpObject(SpObject.ArgType.Table);
        return SpCodec.Decode(type, buf, ref pos, buf.Length);
    }
}
