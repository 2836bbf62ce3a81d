using System.Collections;

namespace TalsaVel
{
	/// <summary>
	/// Listens for the native app-awake message (the app brought back with data); the last one is
	/// kept for whoever asks.
	/// </summary>
	public class AppMisc
	{
		public static Hashtable lastAwake { get; private set; }

		public static void Init()
		{
			CallbackMgr.AddStaticFunc(CallbackFuncId.AppMiscAwake, json => { lastAwake = json; });
		}
	}
}
