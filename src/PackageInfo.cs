/*
 * Describes one update package and, on construction, looks for an already-downloaded copy whose
 * MD5 matches. Each directory in DownloadDirectory.lasts is probed in order; the first file with a
 * matching MD5 sets isExist, and its path becomes saveFullPath.
 */
using UnityEngine;
using System.IO;

public class PackageInfo 
{
	private int m_size;
	private bool m_exist;
	private string m_url;
	private string m_md5;
	private string m_name;
	private string m_saveFullPath;
	
	public PackageInfo(string url, string name, string md5, int size)
	{
		m_url = url;
		m_md5 = md5;
		m_size = size;
		m_name = name;

		// Runs after m_name and m_md5 are assigned, because the search reads them through the name
		// and md5 properties.
		verifyFile();
	}

	public void SetSavePath(string path)
	{ m_saveFullPath = path; }

	private void verifyFile()
	{
		m_exist = false;
		if (DownloadDirectory.lasts != null)
		{
			for (int i = 0; i < DownloadDirectory.lasts.Length; i++)
			{
				m_saveFullPath = DownloadDirectory.lasts[i] + "/" + name;
				if (File.Exists(m_saveFullPath))
				{
					string verfiyMD5 = UpdateOnline.Util.GetMD5FromFile(m_saveFullPath);
					m_exist =  verfiyMD5.Equals(md5);
					if (m_exist) break;
				}
			}
		}
	}

	public int size { get { return m_size; } }
	public bool isExist { get { return m_exist; } }
	public string url { get { return m_url; } }
	public string md5 { get { return m_md5; } }
	public string name { get{ return m_name;} }
	public string saveFullPath { get { return m_saveFullPath; } }
}
