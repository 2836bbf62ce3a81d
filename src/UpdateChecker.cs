/*
 * Runs the update check: Startup reads serverconfig.xml from streaming assets, hands it to
 * GameServerManager, connects to the update server and sends get_update_info once connected. The
 * response's attach_msg is parsed into the caller's UpdateData, and the outcome reaches the
 * callback as a Result_E. CanInstall means every package is already on disk, CanDownload means
 * some must be fetched, and TryEnterGame covers connect failure, timeout or a bad response. Update
 * must be called every frame, since it pumps the connection and advances the 15-second timeout for
 * the pending request.
 */
using UnityEngine;
using System;
using LuaFramework;

public class UpdateChecker : INetStateListener
{
	public enum Result_E
	{ 
		CanDownload,
		CanInstall,
		TryEnterGame,
	}

	/// <summary>
	/// Tracks the request lifecycle; the timeout counter only runs in GetUpdateInfoStart, and
	/// TimeoutError makes a late response be dropped.
	/// </summary>
	private enum State_E
	{
		None = 0,
		ConnectStart,
		GetUpdateInfoStart,
		TimeoutError,
		GetUpdateInfo,
	}
	
	private State_E m_state;
	/// <summary>
	/// Seconds spent waiting for the get_update_info response; reset only when the timeout fires.
	/// </summary>
	private float m_runTime = 0f;
	private const float INTERVAL_TIME = 15.0f;
	private WReader m_wReader;

	private Action<object> m_callback;
	private UpdateData m_data;
	private RemoteConnection m_connection;
	private bool m_isFirst = true;

	public UpdateChecker() 
	{
		m_connection = new RemoteConnection();
		m_connection.AddNetStateListener(this);
		// Registers the wire schemas and onRecvData as the receive handler; the get_update_info
		// response's attach_msg string is what StartChecker later passes to UpdateData for JSON
		// parsing.
		m_connection.Initialize(@"
.package {
	type 0 : integer
	session 1 : integer
}", @"
.package {
	type 0 : integer
	session 1 : integer
}


get_update_info 1 {
	request {
		-- platform define
		phone_plat 0 : integer
		-- current app version
		client_version 1 : string
		-- current res version
		res_version 2 : string
		-- login channel
		login_channel 3 : string
	}
	response {
		-- 错误码
		error_code 0 : integer
		-- 升级包链接，可能有多个
		-- update_url 1 : string
        -- update_url = { string }
		-- 升级包附加信息
		attach_msg 1 : string
		-- 升级包大小
		-- update_size_byte 2 : integer
        -- update_size_byte = { integer }
		-- 游戏下载渠道
		update_bonus 2 : string
		update_text 3 : string	--这个字段是跟newbonus联动的.
	}
}


heartbeat 2 {
	
}


unit_test 3 {
	request {
	}
	response {
		error_code 0 : integer
	}	
}
", "package", onRecvData, false);
	}

	public void Startup(UpdateData data, Action<object> callback)
	{
		m_data = data;
		m_callback = callback;
		m_isFirst = true;

		m_wReader = WReader.Create();
		// The read is asynchronous; OnReadServerConfComplete continues the chain with the file
		// text.
		m_wReader.Startup(GetStreamingUrl("serverconfig.xml"), typeof(string), OnReadServerConfComplete);
	}

	public void Update()
	{
		m_connection.Update();

		timeoutCounter();
	}

	public static string GetStreamingUrl(string name)
	{
		string url = Application.streamingAssetsPath + "/" + name;
		return url;
	}
	
	private void OnReadServerConfComplete(object obj)
	{
		m_wReader.Dispose();

		string text = obj as string;
		if (string.IsNullOrEmpty(text))
		{
			Debug.Log("loadServerCfg error.");
			return;
		}
		
		GameServerManager.Initialize(text);
		
		CheckNetworkAndConnect();
	}

	private void CheckNetworkAndConnect()
	{
		if (CheckNetwork())
		{
			StartConnect();
		}
		else
		{
			Debug.LogError("Network Error");
		}
	}

	private bool CheckNetwork()
	{
		return true;
	}

	private void StartConnect()
	{
		m_state = State_E.ConnectStart;

		ServerConfItem conf = GameServerManager.GetUpdateServerCfg();
		// The update server address comes from the environment GameServerManager currently
		// selects; with none, the game is entered without updating.
		UnityEngine.GameLogger.Assert(conf != null, "update startup error, cfg == null");
		if (conf != null)
		{
			// Picks one address from the primary ip and the vips list; a non-numeric port makes
			// Int32.Parse throw.
			string ip = IPAddressUtil.GetOneAvailableIp(conf.ip, conf.vips);
			GameLogger.Log("update server ip: " + ip + " port: " + conf.port);
			m_connection.Connect(ip, Int32.Parse(conf.port), false);
		}
		else
		{
			InvokeCallback(Result_E.TryEnterGame);
		}
	}
	
	public void OnNetStateChanged(NetState state, object param = null)
	{
		GameLogger.Log(string.Format("network state:{0}, param:{1}", state, param));

		switch (state)
		{
			case NetState.ConnectStart:
			{
				GameLogger.Log("UpdateChecker NetState.ConnectStart");
			}
			break;
			case NetState.ConnectFail:
			{
				GameLogger.LogError("UpdateChecker NetState.ConnectFail");
				// A failed connection is not retried; the caller is told to enter the game.
				InvokeCallback(Result_E.TryEnterGame);
			}
			break;
			case NetState.ConnectSuccess:
			{
				GetUpdateInfo();
			}
			break;
			case NetState.Disconnect:
			{
				GameLogger.Log("UpdateChecker NetState.Disconnect");
			}
			break;
			case NetState.Error:
			break;
		}
	}
	public void onRecvData(SpRpcResult result)
	{
		// Exceptions from the handlers are caught and logged with the current stack trace, so they
		// do not propagate out of onRecvData.
		try
		{
			switch (result.Op)
			{
				case SpRpcOp.Request:
					onServerRequest(result.Protocol.Name, result.Arg, result.Session);
					break;
				case SpRpcOp.Response:
					onServerResponse(result.Protocol.Name, result.Arg, result.Session);
					break;
			}
		}
		catch (Exception e)
		{
			GameLogger.LogError("update onRecvData error, exp: " + e);
			GameLogger.LogError("environment stackTrace: " + Environment.StackTrace);
		}
	}
	private void onServerRequest(string protocol, SpObject args, int session)
	{

	}
	
	private void onServerResponse(string protocol, SpObject args, int session)
	{
		switch(protocol)
		{
			case "get_update_info":
				OnRecvUpdateInfo(args, session);
				break;
		}
	}

	private void GetUpdateInfo()
	{
		// The platform value sent is 0 when GameDef.APP_PLATFORM is 2 and 1 for any other value;
		// the login channel is sent empty.
		int platform = (GameDef.APP_PLATFORM == 2) ? 0 : 1;
		string channelId = String.Empty; 	// 小米平台渠道号
		SpObject arg = new SpObject(SpObject.ArgType.Table, new object[] { "phone_plat", platform, "client_version", VersionMgr.data.appIdentifer, "res_version", VersionMgr.data.resIdentifer, "login_channel", channelId});
		GameLogger.Log("getUpdateInfo.");
		Util.DumpObject(arg);
		m_state = State_E.GetUpdateInfoStart;
		m_connection.Send("get_update_info", arg);
	}

	private void OnRecvUpdateInfo(SpObject arg, int session)
	{
		Util.DumpObject(arg);
		// The connection is closed as soon as any response arrives; a response after a timeout is
		// then discarded.
		m_connection.Close();
		if (isTimeout())
		{
			return;
		}
		
		m_state = State_E.GetUpdateInfo;
		if (isResponseError(arg))
		{
			InvokeCallback(Result_E.TryEnterGame);
			return;
		}

		string update_bonus = (arg["update_bonus"] != null) ? arg["update_bonus"].AsString() : null;
		string update_text = (arg["update_text"] != null) ? arg["update_text"].AsString() : null;
		// attach_msg is known to be non-empty here because isResponseError rejected a missing or
		// empty one.
		StartChecker(arg["attach_msg"].AsString(), update_bonus, update_text);
	}

	private bool isTimeout()
	{
		bool condition = m_state == State_E.TimeoutError;
		if (condition)
		{
			GameLogger.LogError("get update list timeout.");
		}
		return condition;
	}
	
	private void timeoutCounter()
	{
		// 状态为请求更新信息
		if (m_state == State_E.GetUpdateInfoStart)
		{
			// 请求超时
			m_runTime += Time.deltaTime;
			// After more than 15 seconds of accumulated frame time, the connection is closed and
			// TryEnterGame is reported once, since the state leaves GetUpdateInfoStart.
			if (m_runTime > INTERVAL_TIME)
			{
				m_runTime = 0f;
				m_state = State_E.TimeoutError;
				m_connection.Close();
				InvokeCallback(Result_E.TryEnterGame);
			}
		}
	}
	
	private bool isResponseError(SpObject arg)
	{
		int error = -1;
		if (arg == null)
		{
			GameLogger.LogError("onGetUpdateInfo arg == null");
			return true;
		}
		// A missing error_code counts as -1, so only an explicit 0 passes.
		error = (arg["error_code"] != null) ? arg["error_code"].AsInt() : -1;
		if (error != 0)
		{
			GameLogger.LogError("onGetUpdateInfo error, error code " + error);
			return true;
		}
		
		if (arg["attach_msg"] == null || String.IsNullOrEmpty(arg["attach_msg"].AsString()))
		{
			GameLogger.LogError("onGetUpdateInfo error, attach_msg is null or empty.");
			return true;
		}
		
		return false;
	}
	
	private void StartChecker(string msg, string bonus, string text)
	{  
		if (!m_data.Initialize(msg, bonus, text))
		{
			InvokeCallback(Result_E.TryEnterGame);
			return;
		}

		// Fills realUpdateInfos with the packages not yet on disk and sums their sizes into
		// UpdateData's static total.
		UpdateData.Statistic(m_data.allUpdateInfos, out m_data.realUpdateInfos);
		// AllExist is false for an empty list, so a package-less update goes down the download
		// branch.
		if (m_data.AllExist())
		{
			InvokeCallback(Result_E.CanInstall);
		}
		else
		{
			if (DownloadDirectory.Initialize(m_data, msg))
			{
				CheckWifiAndDownload();
			}
			else
			{
				GameLogger.LogError("can not find a valid path to save.");
			}
		}
	}

	private void CheckWifiAndDownload()
	{
		CheckStorageAndDownload();
	}

	private void CheckStorageAndDownload()
	{
		InvokeCallback(Result_E.CanDownload);
	}
	
	private void InvokeCallback(object obj)
	{
		if (m_callback != null)
		{
			m_callback(obj);
		}
	}
}
