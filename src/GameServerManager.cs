/*
 * Loads server settings from an XML string into static state and answers lookups against the
 * currently selected environment. Initialize must run first: it rebuilds the list of
 * per-environment configs, the app-store flag and the default environment. It then leaves the
 * current environment at 0 until SetCurServerEnvi picks one. GetGameServerCfg and
 * GetUpdateServerCfg match entries by that current environment, and the release, show and test
 * checks compare it against fixed enum sets. Server time is kept as the last value received plus
 * the real seconds elapsed since it arrived.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

/**
 * 游戏服务器配置管理.
 */ 
public class GameServerManager 
{
	/// <summary>
	/// One wrapper per server_config node, in document order; lookups return the first wrapper
	/// whose type matches.
	/// </summary>
	private static List<ServerConfWrapper> s_conflist;
	// 是否启用应用宝(默认启用)
	private static bool s_enableYYB;
	// 当前服务器环境类型
	private static int s_serverEnvi;
	// 默认服务器环境类型
	private static int s_defaultEnvi;
	
	private static int s_curServerTime;
	/// <summary>
	/// Time.realtimeSinceStartup when curServerTime was last set; GetCurrentTime measures elapsed
	/// seconds from it.
	/// </summary>
	private static float s_receiveServerTime;

	private static ServerEnvi[] s_releaseEnvi = new ServerEnvi[]{ServerEnvi.TencentPR2, ServerEnvi.TencentAppleBy, ServerEnvi.TencentStage, ServerEnvi.TencentPRD, ServerEnvi.TencentGray};
	private static ServerEnvi[] s_enableShowEnvi = new ServerEnvi[]{ServerEnvi.TencentStage};

	// 服务器连接IP
	public static string currentIP {get;set;}
	// 服务器连接端口
	public static string currentPort {get;set;}

	public static bool enableYYB 
	{
		get { return s_enableYYB; }
	}

	/**
	 *	初始化服务器配置
	 */ 
	public static void Initialize(string content)
	{
		s_enableYYB = true;
		s_defaultEnvi = 11;
		
		s_conflist = new List<ServerConfWrapper>();
		// 解析xml文档
		XmlDocument doc = getXMLFromString(content);
		if (doc == null)
			return;
		
		// server config root node
		XmlNode root = doc.SelectSingleNode("root");
		// 杂项信息
		XmlNode misc = root.SelectSingleNode("misc");
		// A misc node without an enable_yyb attribute throws here; a value of 1 or more enables
		// the flag and 0 disables it.
		s_enableYYB = (misc != null) ? (int.Parse(misc.Attributes["enable_yyb"].Value) >= 1) : true;

		// 默认环境
		XmlNode n = root.SelectSingleNode("default");
		if (n != null)
		{
			s_defaultEnvi = int.Parse(n.Attributes["type"].Value);
			Debug.Log("default server envi, " + s_defaultEnvi);
		}
		// 解析每一个服务器配置
		XmlNodeList confList = root.SelectNodes("server_config");
		for (int i = 0; i < confList.Count; i++)
		{
			s_conflist.Add(parseServerConfWrapper(confList[i]));
		}

		// 读取播放器默认参数
		s_serverEnvi = s_defaultEnvi;
		string str = s_serverEnvi.ToString();
		if (!Int32.TryParse(str, out s_serverEnvi))
		{
			Debug.LogError("server envi format error.");
		}
		Debug.Log("init server conf, " + s_serverEnvi);

		// The current environment is reset to 0 here, so callers pick the active one afterwards
		// through SetCurServerEnvi.
		s_serverEnvi = 0;
	}

	/**
	 * 是否是发布环境服务器
	 */ 
	public static bool isReleaseEnvi()
	{
		for (int i = 0; i < s_releaseEnvi.Length; ++i)
		{
			if ((int)s_releaseEnvi[i] == s_serverEnvi)
			{
				return true;
			}
		}
		
		return false;
	}

	public static bool isShowEnvi()
	{
		for (int i = 0; i < s_enableShowEnvi.Length; ++i)
		{
			if ((int)s_enableShowEnvi[i] == s_serverEnvi)
			{
				return true;
			}
		}

		return false;
	}

	/**
	 * 设置当前的服务器环境
	 */ 
	public static void SetCurServerEnvi(int serverEnvi)
	{
		// Logs the environment being replaced, before the assignment.
		Debug.Log("SetCurServerEnvi, " + s_serverEnvi);
		s_serverEnvi = serverEnvi;
	}

	public static ServerEnvi serverEnvi
	{
		get { return (ServerEnvi)s_serverEnvi; }
	}
	public static ServerEnvi defaultEnvi
	{
		get { return (ServerEnvi)s_defaultEnvi; }
	}
	
	public static int curServerTime
	{
		get { return s_curServerTime; }
		set
		{ 
			s_curServerTime = value;
			s_receiveServerTime = Time.realtimeSinceStartup;
		}
	}
	
	public static int GetCurrentTime()
	{
		// Adds whole elapsed seconds to the last received server time: set to 1000 at realtime 5.0
		// and read at 7.9, this returns 1000 + (int)2.9 = 1002.
		return s_curServerTime + (int)(Time.realtimeSinceStartup - s_receiveServerTime);
	}
	/**
	 * 获取游戏服务器配置信息
	 * @param gp : GPPlatform
	 */ 
	public static ServerConfItem GetGameServerCfg(int gp)
	{
		// Scans wrappers for the current environment, then their game-server items for the given
		// platform. A matching environment with no matching platform lets the scan continue to
		// later wrappers, and null comes back when nothing matches.
		for (int i = 0; i < s_conflist.Count; ++i)
		{
			if (s_conflist[i].serverEnvi == s_serverEnvi)
			{
				for (int j = 0; j < s_conflist[i].gameServerConfs.Count; ++j)
				{
					if (s_conflist[i].gameServerConfs[j].plaforom == gp)
					{
						return s_conflist[i].gameServerConfs[j];
					}
				}
			}
		}
		
		return null;
	}
	
	/**
	 * 获取升级服务器配置信息
	 */ 
	public static ServerConfItem GetUpdateServerCfg()
	{
		for (int i = 0; i < s_conflist.Count; ++i)
		{
			if (s_conflist[i].serverEnvi == s_serverEnvi)
			{
				// Only the first wrapper with the current environment counts; its update config
				// can itself be null if that node had no item.
				return s_conflist[i].updateServerConf;
			}
		}
		
		return null;
	}
	
	private static ServerConfWrapper parseServerConfWrapper(XmlNode node)
	{
		ServerConfWrapper conf = new ServerConfWrapper();
		// server type
		if (!Int32.TryParse(node.Attributes["type"].Value, out conf.serverEnvi))
		{
			// On a non-numeric type, TryParse leaves serverEnvi at 0, so the wrapper is matched as
			// environment 0.
			Debug.LogError("server type format error.");
		}
		// game server
		XmlNode gs = node.SelectSingleNode("game_server");
		XmlNodeList gsn = gs.SelectNodes("item");
		foreach (XmlNode nn in gsn)
		{
			conf.gameServerConfs.Add(parseOne(nn));
		}
		
		
		// update server
		XmlNode us = node.SelectSingleNode("update_server");
		gsn = us.SelectNodes("item");
		// Only the first update_server item is kept; any others are ignored.
		if (gsn.Count > 0)
			conf.updateServerConf = parseOne(gsn[0]);
		
		return conf;
	}
	
	private static ServerConfItem parseOne(XmlNode node)
	{
		string ip = node.Attributes["ip"].Value;
		string port = node.Attributes["port"].Value;
		string vips = node.Attributes["vips"].Value; 
		int platform = 0;
		if (!Int32.TryParse(node.Attributes["platform"].Value, out platform))
		{
			Debug.LogError("platform format error, use qq platform for default.");
		}
		return new ServerConfItem(ip, port, vips, platform);
	}

	public static bool IsTestServer()
	{
		return serverEnvi == ServerEnvi.Tencent194 || serverEnvi == ServerEnvi.Tencent193;
	}
	
	public static XmlDocument getXMLFromString(string content)
	{
		XmlDocument doc = null;
		doc = new XmlDocument();

		XmlReaderSettings setting = new XmlReaderSettings();
		setting.IgnoreComments = true;
		setting.IgnoreWhitespace = true;
		TextReader txtReader = new StringReader(content);
		// Comments and whitespace-only nodes are dropped while reading, so node lookups see only
		// elements and attributes; malformed XML makes Load throw.
		XmlReader xmlReader = XmlReader.Create(txtReader, setting);
		doc.Load(xmlReader);
		return doc;
	}
}
