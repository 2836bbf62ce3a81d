/*
 * Decides which version and resource set the game runs on. Initialize reads the bundled
 * version.txt through a WReader coroutine, or takes the text directly, and parses it into
 * VersionData. It then compares that with a version.txt in persistent storage: a different app
 * version deletes the downloaded files, while a higher local resource version is adopted and marks
 * resources as external. Afterwards the reader is disposed and the stored callback fires.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class VersionMgr
{
	private static Action s_callback = null;
	private static WReader	s_wreader = null;
	private static VersionData s_vd = new VersionData();
	private static bool s_isInExternal = false;
	private static string s_packTime = null;

	public static string packTime
	{
		get{ return s_packTime; }
	}

	public static bool isInExternal
	{
		get{ return s_isInExternal;	}
	}

	public static VersionData data {
		get {
			return s_vd;
		}
	}

	public static string appIdentifer
	{
		get { return data.aAppIdentifer; }
	}

	public static string resIdentifer
	{
		get { return data.aResIdentifer; }
	}

	public static void Initialize(Action callback)
	{
		dispose ();
		s_callback = callback;
		s_wreader = WReader.Create ();
		s_wreader.Startup ( ResourcePathBuilder.GetStreamingUrl("version.txt"), typeof(string), onReadVersionFileFinished);
	}

	public static void Initialize( string content )
	{
		onReadVersionFileFinished( content );
	}

	static void onReadVersionFileFinished(object obj)
	{
        readPackTime();
		s_isInExternal = false;

        string content = obj as string;
		// Empty input or a null parse result returns early, so the reader is kept and the callback
		// never runs.
		if (string.IsNullOrEmpty (content)) {
			GameLogger.LogError ("content == null");
            return;
        } 

		s_vd = JsonUtility.FromJson<VersionData> (content);

		if (s_vd == null) {
			GameLogger.LogError ("version data == null.");
            return;
		}

		try{
			string localPath = Application.persistentDataPath + "/version.txt";
			if (File.Exists (localPath)) {
				string lcontent = string.Empty;
				using (StreamReader sr = new StreamReader (localPath)) {
					lcontent = sr.ReadToEnd ();
				}
				if (!string.IsNullOrEmpty (lcontent)) {
					VersionData localVd = JsonUtility.FromJson<VersionData> (lcontent);

					if (iCompare (s_vd.appIdentifer, localVd.appIdentifer) != 0) {
                        GameLogger.Log("internalVer app version higher than external version, " + s_vd.appIdentifer + ", " + localVd.appIdentifer);
						DeleteExternalFiles ();
					} else if (!Compare (s_vd.resIdentifer, localVd.resIdentifer)) {
						s_vd.resIdentifer = localVd.resIdentifer;
						s_isInExternal = true;
					}
				}
			}
		}
		catch(Exception ex){
			// Any failure here, such as a non-numeric part rejected by int.Parse, wipes the
			// external files.
			DeleteExternalFiles ();
			GameLogger.LogError ("VersionInfoInit error, exp:" + ex);
		}
		dispose ();
		GameLogger.Log ("VersionMgr: " + s_vd.appIdentifer);
		if (s_callback != null) {
			// The callback is cleared before it runs, so it fires once, and a call to Initialize
			// from inside it can store a new one.
			Action call = s_callback;
            s_callback = null;
			call.Invoke ();
		}
    }
		
	public static void DeleteExternalFiles()
	{
		GameLogger.Log ("DeleteExternalFiles.");
		string localResPath = Application.persistentDataPath + "/res";
		string localVersionInfoPath = Application.persistentDataPath + "/version.txt";
		if (Directory.Exists (localResPath)) {
			Directory.Delete (localResPath, true);
		}
		if (File.Exists (localVersionInfoPath)) {
			File.Delete (localVersionInfoPath);
		}
	}

	public static bool Compare(string vi, string ve)//内置资源，外置资源
	{
		int c = iCompare (vi, ve);
		return c <= 0;
    }

	/// <summary>版本号比较函数</summary>
	public static int iCompare(string vi, string ve)
	{
		if (string.IsNullOrEmpty(vi) || string.IsNullOrEmpty(ve))
        {
            return -1;
        }

		string[] aivs = vi.Split ('.');
		string[] aves = ve.Split ('.');

		if (aivs.Length != 4 || aves.Length != 4)
		{
			return -1;
		}

		for (int i = 0; i < aivs.Length; i++) {
			if (int.Parse (aves [i]) < int.Parse (aivs [i])) {
				return -1;
			} else if (int.Parse (aves [i]) > int.Parse (aivs [i])) {
				return 1;
			}
		}
		return 0;
    }

	/// <summary>版本号比较函数,只比较前两位</summary>
	public static int iCompareBigVersion(string vi, string ve)
	{
		if (string.IsNullOrEmpty(vi) || string.IsNullOrEmpty(ve))
        {
            return -1;
        }

		string[] aivs = vi.Split ('.');
		string[] aves = ve.Split ('.');

		if (aivs.Length != 4 || aves.Length != 4)
		{
			return -1;
		}

		for (int i = 0; i < 2; i++) {
			if (int.Parse (aves [i]) < int.Parse (aivs [i])) {
				return -1;
			} else if (int.Parse (aves [i]) > int.Parse (aivs [i])) {
				return 1;
			}
		}
		return 0;
    }

	/// <summary>
	/// Defaults to version.txt under the streaming assets folder and overwrites it with the current
	/// data as indented JSON.
	/// </summary>
	public static void SaveToFile(string savePath = null)
	{
		if (savePath == null) {
			savePath = Path.Combine (Application.streamingAssetsPath, "version.txt");
		}
		using (StreamWriter sw = new StreamWriter (savePath)) {
			sw.Write (JsonUtility.ToJson(data, true));
		}
    }

	static void dispose()
	{
		if (s_wreader != null) {
			s_wreader.Dispose ();
			s_wreader = null;
		}
	}

    static void readPackTime()
    {
        TextAsset textAsset = UnityEngine.Resources.Load("packTimeCfg", typeof(TextAsset)) as TextAsset;
        if (textAsset != null)
        {
            s_packTime = textAsset.text;
        }
    }
}

/// <summary>
/// JsonUtility fills these public fields, and the appIdentifer and resIdentifer properties are
/// aliases for the a-prefixed pair.
/// </summary>
[Serializable]
public class VersionData
{
	public string aAppIdentifer = string.Empty;				
	public string iAppIdentifer = string.Empty;			
	public string aResIdentifer = string.Empty;				
	public string iResIdentifer = string.Empty;

	public string appIdentifer{
		get{ return aAppIdentifer;	}
		set{ aAppIdentifer = value;	}
	}

	public string resIdentifer{
		get{ return aResIdentifer;	}
		set{ aResIdentifer = value;	}
	}

	override public string ToString ()
	{
		return string.Format ("{0}-{1}-{2}-{3}", aAppIdentifer, iAppIdentifer, aResIdentifer, iResIdentifer);
	}
}

/// <summary>
/// Runs a download coroutine on its own GameObject. Once the request ends, the callback gets text,
/// a texture or an asset bundle for those requested types, and null on error or for any other type.
/// </summary>
public class WReader : MonoBehaviour
{
	Action<object> a_callback;
	public static WReader Create()
	{
		GameObject	wreaderObj = new GameObject ("WReaderObj");
		return wreaderObj.AddComponent<WReader> ();
	}

    WWW m_www;
	public void Startup(string url, Type t, Action<object> callback)
	{
		a_callback = callback;
		this.StartCoroutine(loadAsset(url, t));
	}

	IEnumerator loadAsset(string url, Type t)
	{
		object result = null;
		m_www = new WWW (url);
		yield return m_www;
        if (string.IsNullOrEmpty(m_www.error))
		{
			if(typeof(string) == t)
			{
				result = m_www.text;
			}
			else if(typeof(Texture) == t)
			{
				result = m_www.texture;
			}
			else if(typeof(AssetBundle) == t)
			{
                result = m_www.assetBundle;
			}
		}
		else
		{
			Debug.Log("streamingAssetReader error, " + m_www.error);
		}

		if (a_callback != null) {
			a_callback.Invoke( result );
		}
	}

	/// <summary>
	/// Disposes the request, drops the callback and destroys the host object, which also stops a
	/// coroutine still in progress.
	/// </summary>
	public void Dispose()
	{
		if (m_www != null) {
            m_www.Dispose();
            m_www = null;
        }

		a_callback = null;
        GameObject.Destroy(this.gameObject);
    }
}
