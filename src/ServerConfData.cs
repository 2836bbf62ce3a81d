/// <summary>
/// Holds one server entry: the ip and port as given, and vips split on ':' so that "a:b" becomes
/// two entries. ServerConfWrapper groups the game server entries, an update server entry and an
/// environment number.
/// </summary>
public class ServerConfItem
{
	private string m_ip;
	private string m_port;
	private string[] m_vips;
	private int m_platform;
	
	public ServerConfItem(string ip, string port, string vips, int platform) 
	{
		m_ip = ip;
		m_port = port;
		// vips must not be null, or Split throws.
		m_vips = vips.Split(new char[] { ':' });
		m_platform = platform;
	}
	
	public string ip
	{
		get{ return m_ip; }
	}
	public string port
	{
		get{ return m_port; }
	}
	public string[] vips
	{
		get{ return m_vips; }
	}
	public int plaforom
	{
		get{ return m_platform; }
	}
}

public class ServerConfWrapper
{
	public int serverEnvi;
	public System.Collections.Generic.List<ServerConfItem> gameServerConfs;
	public ServerConfItem	updateServerConf;
	
	public ServerConfWrapper()
	{
		gameServerConfs	=	new System.Collections.Generic.List<ServerConfItem>();
		serverEnvi	=	11;
		updateServerConf	=	null;
	}
}
