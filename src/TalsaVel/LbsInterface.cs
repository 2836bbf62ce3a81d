/*
 * Defines the location-service contract: error codes, result shapes for the caller's own position
 * and for nearby users, and ILbs, whose queries report back through callbacks rather than return
 * values.
 */
using System;
using UnityEngine;

using TalsaVel;

namespace TalsaVel
{
	public enum LbsErrCode
	{
		Ok = 0,
		Unknown = -1,		// -1未知错误
		UserCancel = -2,	// -2取消

		TalsaVelErrNoRetResult = 1,		// 1没有返回值
		TalsaVelErrJsonFmtError = 2,		// 2Json格式错误
		TalsaVelErrJsonParseDataErr = 3,	// 3解析data出错
		TalsaVelErrException = 4,			// 4发生异常
		SdkErr = 5,						// 5SDK错误
		SdkErrRespArgsMiss = 6,			// 6响应参数缺失
		SdkSettingsErr = 7,				// 7SDK设置错误
		SdkVerifyErr = 8,				// 8校验错误
		SdkNoPermision = 9,				// 9用户没有开启LBS权限
		SdkArgsErr = 10,				// 10调用SDK传参错误
		SdkNetworkErr = 11,				// 11网络问题
		LocaltionOkUploadErr = 12,		// 12定位成功但上传失败

		/// <summary>
		/// With no explicit value this member takes 13, one past LocaltionOkUploadErr, so it stays
		/// distinct from SdkNoPermision (9).
		/// </summary>
		NoPermision,					// 没有定位权限
	}

	// 定位信息结果
	public interface ILbsLocationInfoResult : IResult {
		double longitude { get; }
		double latitude { get; }
		string country { get; }
		string province { get; }
		string city { get; }
		string cityCode { get; }
		/// <summary>
		/// This is the only settable member, so an upload outcome can be attached after the
		/// location result is built; LocaltionOkUploadErr covers a fix whose upload failed.
		/// </summary>
		IResult uploadRes { get; set;}
	}

	// 邻近的人
	public interface ILbsNearbyPersonResult : IResult {
		string[]	userIds { get; }		// 用户列表
		float[]		distances { get; }		// 距离
	}

	public interface ILbs {
		void QueryMyLocation(bool withReGeo, string userId, System.Action<ILbsLocationInfoResult> cb);
		void QueryNearbyPersonInfo(int radius, int timeRange, int count, double latitude, double longitude, System.Action<ILbsNearbyPersonResult> cb);
		void ClearNearbyInfo();
	}
}
