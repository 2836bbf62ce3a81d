/*
 * Builds a sample update-info JSON string in the shape UpdateData.ParseInfos expects, with the
 * given types and version and one package inside a package_infos array.
 */
using UnityEngine;
using LitJson;

public class UpdateInfoTester 
{

	public UpdateInfoTester()
	{
	}

	public static string MakeUpdateInfo(UpdateType updateType, PackageType packageType, string newestVer)
	{
		JsonData data = new JsonData();
		data["update_type"] = (int)updateType;
		data["package_type"] = (int)packageType;
		data["newest_version"] = newestVer;
		JsonData infos = new JsonData();
		JsonData update = new JsonData();
		update["url"] = "http://192.168.0.56//download/ddddd.zip";
		update["md5"] = "3e398d7c4d42bb01b976dd84c884032b";
		update["size"] = 351;
		infos.Add(update);
		
		data["package_infos"] = infos;
		
		return JsonMapper.ToJson(data);
	}
}
