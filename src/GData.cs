/*
 * Wraps PlayerPrefs string storage, keyed by a raw string or by a GDataType name. It also keeps a
 * JSON array of single-key objects per type as a small key/value list.
 */
using UnityEngine;
using LitJson;

public class GData{	

	public static void Set(string keyStr,string valueStr){
		PlayerPrefs.SetString(keyStr, valueStr);
	}
	
	public static string Get(string keyStr, string defaultValue){
		return PlayerPrefs.GetString(keyStr, defaultValue);
	}
	
	public static void Set(GDataType type, string value){
		PlayerPrefs.SetString(type.ToString(), value);
	}

	public static string Get(GDataType type, string defaultValue){
		return PlayerPrefs.GetString(type.ToString(), defaultValue);
	}

	public static void SetJsonData(GDataType type ,string Key, string Value){
		string ValueStr = Get(type,"[]");
		// Anything stored that is not a JSON array is dropped and the list restarts empty; for
		// example, a stored "abc" is treated as "[]".
		if(ValueStr.Length>0&&!ValueStr.StartsWith( "[" ))
		{
			ValueStr = "[]";
		}
		JsonData jsonData = JsonMapper.ToObject(ValueStr);
		bool hasKey = false;
		// Every element that holds Key is updated, not only the first. A new object is appended
		// only when no element held it.
		for(int i=0;i<jsonData.Count;i++){
			if (jsonData [i].ContainsKey (Key)) {
				jsonData[i][Key] = Value;
				hasKey = true;
			}
		}
		if (!hasKey) {
			JsonData tempData = new JsonData();
			tempData[Key] = Value;
			jsonData.Add(tempData);
		}
		Set (type,jsonData.ToJson ());
	}

	public static string GetJsonData(GDataType type ,string Key, string defaultValue){
		string ValueStr = Get(type,"[]");
		if(ValueStr.Length>0&&!ValueStr.StartsWith( "[" ))
		{
			// On a malformed value, the read also erases what is stored, then returns the default.
			ClearJsonData (type);
			return defaultValue;
		}
		JsonData jsonData = JsonMapper.ToObject(ValueStr);
		for(int i=0;i<jsonData.Count;i++){
			if (jsonData [i].ContainsKey (Key)) {
				return jsonData[i][Key].ToString();
			}
		}

		return defaultValue;
	}

	public static void ClearJsonData(GDataType type){
		Set (type,"[]");
	}
}
