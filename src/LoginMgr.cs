/// <summary>
/// Lazily created singleton that, after Init registers it, receives network state changes from
/// ClientNet and server "kick_user" requests. Connection start, success and failure states go to
/// Lua as integers. ResendFail only removes the wait panel, and other states are only logged. A
/// kick shows the server's message and calls Relogin straight away, whereas ReloginNoticeDlg runs
/// Relogin only when its dialog calls back. Relogin closes the connection, hides all panels,
/// removes the wait panel, dispatches "RELOGIN", and then hands control to Lua.
/// </summary>
public class LoginMgr : INetStateListener
{
    public static LoginMgr s_instance = null;
    public static LoginMgr instance
    {
        get {
            if (s_instance == null)
                s_instance = new LoginMgr();
            return s_instance;
        }
    }

    public void Init ()
    {
        ClientNet.instance.AddNetStateListener(this);

        ProtocolProcessor.AddCallback(SpRpcOp.Request, "kick_user", OnKickUser);
    }

    public void Connect (string ip, int port)
    {
        // Closes any current connection first, so every Connect call starts from a closed client.
        ClientNet.instance.Close();
        ClientNet.instance.Connect(ip, port, false);
    }

    public void OnNetStateChanged(NetState state, object param)
    {
        UnityEngine.GameLogger.Log(string.Format("network state:{0}, param:{1}", state, param));

        switch (state)
        {
            case NetState.ConnectStart:
            case NetState.ConnectSuccess:
            case NetState.ConnectFail:
                // The enum is cast to int because the Lua side receives the state as a plain
                // number.
                LuaCall.CallFunc("LoginConnect.OnConnectState", (int)state);
                break;

            case NetState.ResendStart:
            case NetState.ResendSuccess:
                break;

            case NetState.Disconnect:
            case NetState.Error:
                break;
            case NetState.ResendFail:
                CommonUi.DestroyWaitLoadingPanel();
                break;
        }
    }

    void OnKickUser(string protoName, SpObject args)
    {
        int reason = SpObject.AsInt(args, "reason", -1, false);
        string msg = SpObject.AsString(args, "msg", string.Empty, false);
        LuaCall.CallFunc("NoticeTipsDlg.Create", GlobalObjs.s_gamePanel, msg, null, I18NS.GetStr(4), null, string.Empty);
        Relogin();
    }

    void OnDisconnect ()
    {
        ReloginNoticeDlg();
    }

    public void ReloginNoticeDlg()
    {
        // Relogin runs only when the notice dialog invokes this callback with its GameObject, not
        // when the dialog is created.
        System.Action<UnityEngine.GameObject> worldCb = delegate (UnityEngine.GameObject obj) {
            Relogin();
        };

        LuaCall.CallFunc("NoticeTipsDlg.Create", GlobalObjs.s_gamePanel, I18NS.GetStr(20064), worldCb, I18NS.GetStr(20065), null, null);
    }

    public void Relogin()
    {
        ClientNet.instance.Close();

        PanelMgr.instance.HideAllPanel();

        CommonUi.DestroyWaitLoadingPanel();

        EventDispatcher.instance.DispatchEvent("RELOGIN");

        LuaCall.CallFunc("LoginEventCall.Relogin");
    }
}
