/*
 * Holds the result of parsing the update server's JSON: update type, package type, newest version
 * and one PackageInfo per listed package, each checked against disk when created. Initialize
 * returns false for no update, missing keys, parse exceptions or an empty package list outside the
 * iPhone full-package case. Statistic then splits out the packages still to fetch and keeps their
 * byte total in static state shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpdateData 
{
	/// <summary>
	/// Shared by all instances and overwritten by each non-empty Statistic call; the MB and KB
	/// views divide it by 1024, so 1048576 bytes reads as 1.0 MB.
	/// </summary>
	private static long s_totalSize = 0;
	private UpdateType m_type;
	private PackageType m_packageType;
	private string m_newVersion;
	// 并不是都会下载的.
	public List<PackageInfo> realUpdateInfos;
	private List<PackageInfo> m_allUpdateInfos;
	private string m_content;
	private bool m_enableRewriteChannelId;

	public UpdateData()
	{
		m_type = UpdateType.DontNeed;
		m_newVersion = "1.0.0.0";
		m_packageType = PackageType.None;
	}

	public static long totalByte { get { return s_totalSize; } }
	public static float totalMB { get { return s_totalSize / 1024.0f / 1024.0f; } }
	public static float totalKB { get { return s_totalSize / 1024.0f; } }
	public UpdateType type { get { return m_type; } }
	public PackageType packageType { get { return m_packageType; } }
	public string newVersion { get { return m_newVersion; } }
	public List<PackageInfo> allUpdateInfos { get { return m_allUpdateInfos; } }
	public string content { get { return m_content; } }
	public bool enableRewriteChannelId { get { return m_enableRewriteChannelId; } }

	public bool Initialize(string updateInfo, string updateBonus = null, string text = null)
	{
		try
		{
			m_content = text;
			// Any exception from JSON parsing, casts or int.Parse inside ParseInfos ends up as a
			// false return.
			return ParseInfos(updateInfo);
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			return false;
		}
	}

	private bool ParseInfos(string json)
	{
		if(string.IsNullOrEmpty(json))
		{
			return false;
		}
		// json string to dic
		
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);
		
		string keyStr = string.Empty;
		if (!UpdateOnline.Util.IsDataContainkeys(data, out keyStr, "update_type"))
		{
			Debug.LogError("not contain key, " + keyStr);
			return false;
		}
		
		m_type = (UpdateType)((int)data["update_type"]);
		// Type 0 means no update and is reported as failure, so UpdateChecker tells its caller to
		// enter the game.
		if ((int)m_type == 0)
		{
			Debug.Log("dont need update.");
			return false;
		}
		
		if (!UpdateOnline.Util.IsDataContainkeys(data, out keyStr, "package_type", "newest_version", "package_infos"))
		{
			Debug.LogError("not contain key, " + keyStr);
			return false;
		}
		
		m_packageType = (PackageType)((int)data["package_type"]);
		m_newVersion = data["newest_version"].ToString();
		
		m_enableRewriteChannelId = false;
		if (UpdateOnline.Util.IsDataContainkeys(data, "rewrite_channel_id"))
		{
			// Only the value 1 enables channel-id rewriting; the value is parsed from its string
			// form, so a non-numeric value throws.
			m_enableRewriteChannelId = int.Parse(data["rewrite_channel_id"].ToString()) == 1;
		}

		LitJson.JsonData infos = data["package_infos"];
		m_allUpdateInfos = new List<PackageInfo>();
		// package_infos may be a single object, treated as package index 0, or an array, parsed
		// entry by entry; other shapes leave the list empty.
		if (infos.IsObject)
		{
			parseJsonObj2PackageInfos(infos);
		}
		else if (infos.IsArray)
		{
			parseJsonArr2PackageInfos(infos);
		}
		else
		{
			UnityEngine.Debug.LogError(" client error in parse update data!!");
		}
		
		// An empty list is accepted only for a full package on iPhone; anywhere else it fails.
		if (m_allUpdateInfos.Count == 0)
		{
			// iPad 暂时不强更，只弹出提示.
			if (Application.platform != RuntimePlatform.IPhonePlayer || packageType != PackageType.Full)
			{
				Debug.LogError("update info == empty.");
				return false;
			}

		}

		return true;
	}
	
	private void parseJsonObj2PackageInfos(LitJson.JsonData data)
	{
		PackageInfo info = parsePackageInfo(data, 0);
		if (info != null)
			m_allUpdateInfos.Add(info);
	}
	
	private void parseJsonArr2PackageInfos(LitJson.JsonData data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			PackageInfo info = parsePackageInfo(data[i], i);
			if (info != null)
				m_allUpdateInfos.Add(info);
		}
	}
	
	private PackageInfo parsePackageInfo(LitJson.JsonData data, int index)
	{
		string keyStr = string.Empty;
		if (!UpdateOnline.Util.IsDataContainkeys(data, out keyStr, "url", "md5"))
		{
			Debug.LogError("not contain key, " + keyStr);
			return null;
		}
		
		string url = data["url"].ToString();
		string md5 = data["md5"].ToString();
		// size is optional and defaults to 0, which then adds nothing to the download total.
		int size = (data as System.Collections.IDictionary).Contains("size") ? (int)data["size"] : 0;

		// Full packages are always named fish3d.apk; others are numbered from 1, so array entry 1
		// becomes 2.zip. The name decides which file PackageInfo looks for on disk.
		string name = (m_packageType == PackageType.Full) ? "fish3d.apk" : string.Format("{0}.zip", index + 1);
		PackageInfo info = new PackageInfo(url, name, md5, size);
		
		return info;
	}

	public bool AllExist()
	{
		if (m_allUpdateInfos == null || m_allUpdateInfos.Count == 0)
		{
			return false;
		}

		int exitCount = 0;
		for (int i = 0; i < m_allUpdateInfos.Count; ++i)
		{
			if (m_allUpdateInfos[i].isExist)
			{
				exitCount ++;
			}
		}
		return exitCount == m_allUpdateInfos.Count;
	}

	public string GetApkSavePath()
	{
		if (m_packageType == PackageType.Full && m_allUpdateInfos.Count > 0)
		{
			return m_allUpdateInfos[0].saveFullPath;
		}
		
		return string.Empty;
	}

	public static void Statistic(List<PackageInfo> list, out List<PackageInfo> realUpdateInfos)
	{
		realUpdateInfos = new List<PackageInfo>();
		if (list == null || list.Count == 0)
		{
			Debug.LogError("list == null");
			return;
		}

		// Example: sizes 100 and 200 with the first already present give a total of 200 and one
		// real entry.
		s_totalSize = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			if (!list[i].isExist)
			{
				s_totalSize += list[i].size;
				realUpdateInfos.Add(list[i]);
			}
		}
	}
}
