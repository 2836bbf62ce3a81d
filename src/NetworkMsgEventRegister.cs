/// <summary>
/// Passes every request the server can send (the s2c schema) on as an EventDispatcher event of the
/// protocol's name, with the message, so that views and scripts can listen for server pushes.
/// </summary>
public class NetworkMsgEventRegister
{
    public void RegistNetworkMsgEvent()
    {
        foreach (SpProtocol p in SpTypeManager.Import(s2c.sproto).Protocols)
        {
            ProtocolProcessor.AddCallback(SpRpcOp.Request, p.Name, OnServerRequest);
        }
    }

    private static void OnServerRequest(string protoName, SpObject args)
    {
        EventDispatcher.instance.DispatchEvent(protoName, args);
    }
}
