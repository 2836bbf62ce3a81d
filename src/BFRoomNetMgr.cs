/*
 * Singleton that receives room connection state changes once Init registers it with ClientNet. It
 * handles some states in C# first and then forwards every state to Lua's OnRoomNetStateChanged,
 * with the state cast to int and the param passed unchanged.
 */
using UnityEngine;
using LuaInterface;

public class BFRoomNetMgr : INetStateListener
{
    private static BFRoomNetMgr s_instance;
    public static BFRoomNetMgr instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new BFRoomNetMgr();
            }
            return s_instance;
        }
    }

    public BFRoomNetMgr() { }

    public void Init()
    {
        ClientNet.instance.AddRoomNetStateListener(this);
    }

    [NoToLua]
    public void OnNetStateChanged(NetState state, object param = null)
    {
        GameLogger.Log(string.Format("room network state:{0}, param:{1}", state, param));
        // The C# handling runs before the Lua call, so Lua sees the state after the room login or
        // relogin notice has been triggered.
        Process(state, param);
        LuaFramework.NetworkManager.GetInstance().CallMethod("OnRoomNetStateChanged", (int)state, param);
    }

    private void Process(NetState state, object param = null)
    {
        switch (state)
        {
            case NetState.ConnectStart:
                break;
            case NetState.ConnectSuccess:
                // A fresh room connection immediately starts the room login.
                BFDataMgr.instance.LoginRoomRequest();
                break;
            case NetState.ConnectFail:
                break;
            case NetState.Disconnect:
            case NetState.Error:
                // Disconnect and Error share this path. The relogin notice only appears while
                // BFDataMgr reports inRoom.
                OnDisconnect();
                break;
            case NetState.ResendStart:
                break;
            case NetState.ResendSuccess:
                break;
            case NetState.ResendFail:
                break;
        }
    }

    private void OnDisconnect()
    {
        if (BFDataMgr.instance.inRoom)
        {
            LoginMgr.instance.ReloginNoticeDlg();
        }
    }
}
