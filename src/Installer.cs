/*
 * Applies a downloaded update according to Updater.data: full packages go to the install handler,
 * and anything else is extracted into place with the resource version saved to version.txt under
 * the persistent data path. The stored callback receives true when extraction fails and false when
 * it succeeds outside the before-login mode.
 */
using UnityEngine;
using System;


public class Installer 
{

	private bool m_isStartupBeforeLogin = false;
	private Action<bool> m_callback;

	public Installer()
	{

	}

	public void Startup(Action<bool> callback, bool isUpdateBeforeLogin)
	{
		m_callback = callback;
		m_isStartupBeforeLogin = isUpdateBeforeLogin;
		if (Updater.data.packageType == PackageType.Full)
		{
			onInstallBtnClieked(null);
		}
		else
		{
			extractResource(null);
		}
	}

	private void onInstallBtnClieked(GameObject target)
	{
	}

	private void extractResource(object obj)
	{
		if (UpdateOnline.Util.ExtractAllFiles(Updater.data))
		{
			VersionMgr.data.resIdentifer = Updater.data.newVersion;
			VersionMgr.SaveToFile(Application.persistentDataPath + "/version.txt");
			
			if (m_isStartupBeforeLogin)
			{
				onQuitClicked(null);
			}
			else
			{
				invokeCallback(false);
			}
		}
		else
		{
			GameLogger.LogError("extract failed.");
			invokeCallback(true);
		}
	}

	private void invokeCallback(object obj)
	{
		if (m_callback != null)
		{
			m_callback((bool)obj);
		}
	}

	private void onQuitClicked(GameObject target)
	{
	}
}
