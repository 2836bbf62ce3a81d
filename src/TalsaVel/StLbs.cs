/*
 * Gives the login flow a location query: a successful login or token refresh stores the player's
 * open id and asks the native side where they are, and logout clears the id. Each query first
 * registers a one-shot callback for its response id, then calls a static method of a Java class,
 * and the callback wraps the returned hash table in a result object.
 */
using System;

namespace TalsaVel
{
	/// <summary>
	/// Location through the platform's location service. A player without one (the stand-alone
	/// player) gets no StLbs from Create.
	/// </summary>
	internal class StLbs : ILbs
	{
		public event Action<ILbsLocationInfoResult> onQueryMyLocation;
		private string mUserId;

		public static StLbs Create()
		{
			return UnityEngine.Application.isMobilePlatform ? new StLbs() : null;
		}

		public void HandleOnLoginFinish(ILoginResult res)
		{
			// ret 0 is taken as success; any other result, or none at all, leaves the stored id as
			// it was and starts no query.
			if (res != null && res.ret == 0)
			{
				mUserId = res.openId;
				// true asks for place names as well as coordinates; the result reaches only
				// onQueryMyLocation subscribers, since no callback is passed.
				QueryMyLocation(true, mUserId, null);
			}
		}

		public void HandleOnRefreshTokenFinish(ILoginResult res)
		{
			HandleOnLoginFinish(res);
		}

		public void HandleOnLogoutFinish()
		{
			mUserId = null;
			ClearNearbyInfo();
		}

		public void QueryMyLocation(bool withReGeo, string userId, Action<ILbsLocationInfoResult> cb)
		{
			// Registered before the native call, so the handler is in place when the response
			// comes; the same result object goes to the event and then to cb.
			CallbackMgr.AddOnceFunc(CallbackFuncId.AMapMyLocationResp, json => {
				var res = new LocationResult(json);
				if (onQueryMyLocation != null)
				{
					onQueryMyLocation(res);
				}
				if (cb != null)
				{
					cb(res);
				}
			});
			UnityEngine.AndroidJavaClass api = new UnityEngine.AndroidJavaClass("com.valmevio.talsavel.TalsaVelApi");
			api.CallStatic("QueryMyLocation", withReGeo, userId);
		}

		public void QueryNearbyPersonInfo(int radius, int timeRange, int count, double latitude, double longitude, Action<ILbsNearbyPersonResult> cb)
		{
			CallbackMgr.AddOnceFunc(CallbackFuncId.AMapNearbyResp, json => {
				if (cb != null)
				{
					cb(new NearbyResult(json));
				}
			});
			UnityEngine.AndroidJavaClass api = new UnityEngine.AndroidJavaClass("com.valmevio.talsavel.TalsaVelApi");
			api.CallStatic("QueryNearby", radius, timeRange, count, latitude, longitude);
		}

		public void ClearNearbyInfo()
		{
		}

		private class LocationResult : ILbsLocationInfoResult
		{
			public LocationResult(System.Collections.Hashtable json)
			{
				rawResult = json;
				// A null table, or one without errCode, gets TalsaVelErrNoRetResult; errCode has
				// to be stored as an int for this cast to succeed.
				ret = json != null && json.ContainsKey("errCode") ? (int)json["errCode"] : (int)LbsErrCode.TalsaVelErrNoRetResult;
				// Coordinates and place names are read only when ret is 0; otherwise they keep
				// their defaults, 0 and null.
				if (ret != 0 || json == null)
				{
					return;
				}
				longitude = Convert.ToDouble(json["longitude"]);
				latitude = Convert.ToDouble(json["latitude"]);
				country = (string)json["country"];
				province = (string)json["province"];
				city = (string)json["city"];
				cityCode = (string)json["cityCode"];
			}
			public int ret { get; private set; }
			public string errorMsg { get; private set; }
			public System.Collections.IDictionary rawResult { get; private set; }
			public bool cancelled { get { return ret == (int)LbsErrCode.UserCancel; } }
			public double longitude { get; private set; }
			public double latitude { get; private set; }
			public string country { get; private set; }
			public string province { get; private set; }
			public string city { get; private set; }
			public string cityCode { get; private set; }
			public IResult uploadRes { get; set; }
		}

		private class NearbyResult : ILbsNearbyPersonResult
		{
			public NearbyResult(System.Collections.Hashtable json)
			{
				rawResult = json;
				ret = json != null && json.ContainsKey("errCode") ? (int)json["errCode"] : (int)LbsErrCode.TalsaVelErrNoRetResult;
				// Only the code is taken from the response; the id and distance lists are always
				// empty.
				userIds = new string[0];
				distances = new float[0];
			}
			public int ret { get; private set; }
			public string errorMsg { get; private set; }
			public System.Collections.IDictionary rawResult { get; private set; }
			public bool cancelled { get { return ret == (int)LbsErrCode.UserCancel; } }
			public string[] userIds { get; private set; }
			public float[] distances { get; private set; }
		}
	}
}
