using UnityEngine;




namespace TalsaVel
{

public class WxSdk
{
	private static IWxSdk s_instance = null;

	public static IWxSdk instance
	{
		get
		{
			if (s_instance == null)
			{
				Init();
			}
			return s_instance;
		}
	}

	
	
    private static void Init ()
    {
        #if UNITY_EDITOR
        
        #elif UNITY_STANDALONE
            // The stand-alone player reaches the same native SDK calls as Android's.
            s_instance = new TalsaVel.WX.WxSdkAndroid();
        #elif UNITY_IOS
        #elif UNITY_ANDROID
            s_instance = new TalsaVel.WX.WxSdkAndroid();
        #endif

        if (s_instance != null) {

            s_instance.Init();
        }
        WX.PayRoutine.Init("1");
    }
}

}
