using System;
using System.Collections.Generic;

namespace TalsaVel
{
	/// <summary>
	/// The signed-in player: filled from each finished login or refresh, cleared on logout.
	/// </summary>
	internal class StMyInfo : IMyInfo
	{
		public PersonInfo myInfo { get; private set; }
		public string openId { get; private set; }
		public string token { get; private set; }

		public void QueryMyInfo(Action<bool, PersonInfo> onFinish)
		{
			if (onFinish != null)
			{
				onFinish(myInfo != null, myInfo);
			}
		}

		/// <summary>
		/// There is no friend service behind the SDK: the answer is always a failure with no one.
		/// </summary>
		public void QueryMyFriendInfo(Action<bool, IList<PersonInfo>> onFinish)
		{
			if (onFinish != null)
			{
				onFinish(false, new List<PersonInfo>());
			}
		}

		public void HandleOnLoginFinish(ILoginResult res)
		{
			if (res == null || res.ret != 0)
			{
				return;
			}
			openId = res.openId;
			token = res.token;
			myInfo = new PersonInfo() { openId = res.openId };
		}

		public void HandleOnLogout()
		{
			openId = null;
			token = null;
			myInfo = null;
		}

		public void HandleOnQueryMyLocation(ILbsLocationInfoResult res)
		{
			if (res == null || res.ret != 0 || myInfo == null)
			{
				return;
			}
			myInfo.province = res.province;
			myInfo.city = res.city;
		}
	}
}
