// Stand-in for CrittercismAndroid (crash reporting SDK, Android start): holds the app id it is started with; nothing is sent.
public static class CrittercismAndroid
{
	static string s_appId;

	public static void Init(string appId)
	{
		s_appId = appId;
	}
}
