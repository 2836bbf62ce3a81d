/*
 * Collects SpObject frames in a static list shared across the process. On OutputLog, each frame is
 * dumped through Util.DumpObject into one text file under a timestamped BFSync folder.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using LuaFramework;

public class BFServerFrameRecord
{
	private static List<SpObject> m_datas = new List<SpObject>();

	public BFServerFrameRecord (){}

	public static void Record(SpObject args)
	{
		m_datas.Add(args);
	}

	private static string GetFolderPath()
	{
		string path = Application.dataPath;
		// Drops the last path segment of Application.dataPath, so BFSync sits beside that folder
		// rather than inside it.
		int lastfIndex = path.LastIndexOf("/");
		path = path.Substring(0, lastfIndex);
		path += "/BFSync";
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		System.DateTime time = System.DateTime.Now;
		// The folder name has one-second resolution; two outputs in the same second reuse it, and
		// the later write replaces the file.
		string folderName = string.Format("{0}-{1:D2}-{2:D2} {3:D2}-{4:D2}-{5:D2}", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
		path = string.Format("{0}/{1}", path, folderName);
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
	
	public static void OutputLog(bool clearDatas)
	{
		if(m_datas.Count>0)
		{
			StringBuilder sbBuilder = new StringBuilder();
			
			m_datas.ForEach((SpObject data) =>
			{
				Util.DumpObject(data, 0, sbBuilder);
				sbBuilder.AppendLine();
			});
			
			string path = GetFolderPath();
			File.WriteAllText(string.Format("{0}/frameSpObjects.txt", path), sbBuilder.ToString());
		}
		// The list is emptied at the end of every call, whether or not anything was written.
		m_datas.Clear();
	}
}
