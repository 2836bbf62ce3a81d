/*
 * Resolves a host name to one IP address string. If that fails, it tries the alternate hosts in
 * order and returns an empty string when none resolves.
 */
using UnityEngine;
using System.Net;

public class IPAddressUtil
{
	public static string GetOneAvailableIp( string host, string[] vip)
	{
		IPAddress address = null;
		if (getHostAddress (host, out address)) 
		{
			return address.ToString ();
		}
		
		if (vip != null) 
		{
			for (int i = 0; i < vip.Length; ++i) 
			{
				if (getHostAddress (vip [i], out address)) 
				{
					return address.ToString ();
				}
			}
		}
		return string.Empty;
	}
	
	private static bool getHostAddress( string host, out IPAddress ipAddress)
	{
		// The out parameter has to be assigned on every path, including when resolution throws.
		ipAddress = new IPAddress (0);
		try
		{
			IPAddress[] ads = Dns.GetHostAddresses(host);
			// Takes the first address Dns returns. An empty result throws here, so it is logged
			// and treated as a failure just like a lookup error.
			ipAddress = ads [0];
			return true;
		}
		catch(System.Exception ex)
		{
			GameLogger.Log("getHostAddress: host" + (host == null ? "<null>" : host) + " ex:" + ex);
		}
		return false;
	}
}
