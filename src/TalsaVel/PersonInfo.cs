namespace TalsaVel
{
	/// <summary>
	/// The signed-in player as the SDK knows them: the open id from login, the place from the last
	/// location query.
	/// </summary>
	public class PersonInfo {
		public string openId;
		public string province;
		public string city;
	}
}
