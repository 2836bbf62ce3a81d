using UnityEngine;

/// <summary>
/// The client's two server connections: the game server and, during a battle, the room server.
/// Both speak the c2s schema out and the s2c schema in; what they receive goes to
/// ProtocolProcessor on the main thread, from this object's Update.
/// </summary>
public class ClientNet : MonoBehaviour
{
    private static ClientNet s_instance;

    private RemoteConnection m_game;
    private RemoteConnection m_room;

    public static ClientNet instance
    {
        get
        {
            if (s_instance == null)
            {
                Initialize();
            }
            return s_instance;
        }
    }

    public static void Initialize()
    {
        if (s_instance != null)
        {
            return;
        }
        GameObject go = new GameObject("ClientNet");
        DontDestroyOnLoad(go);
        s_instance = go.AddComponent<ClientNet>();
        s_instance.m_game = NewConnection();
        s_instance.m_room = NewConnection();
    }

    private static RemoteConnection NewConnection()
    {
        RemoteConnection c = new RemoteConnection();
        c.Initialize(s2c.sproto, c2s.sproto, "package", ProtocolProcessor.Dispatch, false);
        return c;
    }

    void Update()
    {
        m_game.Update();
        m_room.Update();
    }

    void OnDestroy()
    {
        m_game.Close();
        m_room.Close();
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public bool isConnect { get { return m_game.isConnect; } }
    public void AddNetStateListener(INetStateListener listener) { m_game.AddNetStateListener(listener); }
    public void Connect(string ip, int port, bool useSSL) { m_game.Connect(ip, port, useSSL); }
    public bool Send(string protoName, SpObject args) { return m_game.Send(protoName, args); }
    public void Close() { m_game.Close(); }

    /// <summary>
    /// Drops the game connection as the network would, so the listeners hear of it.
    /// </summary>
    public void Disconnect() { m_game.Disconnect(); }

    public bool isRoomConnect { get { return m_room.isConnect; } }
    public void AddRoomNetStateListener(INetStateListener listener) { m_room.AddNetStateListener(listener); }
    public void RoomConnect(string ip, int port, bool useSSL) { m_room.Connect(ip, port, useSSL); }
    public bool SendRoomMsg(string protoName, SpObject args) { return m_room.Send(protoName, args); }
    public void RoomDisconnect() { m_room.Close(); }
}
