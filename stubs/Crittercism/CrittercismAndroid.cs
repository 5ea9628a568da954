// Stand-in for CrittercismAndroid (crash reporting SDK, Android start): takes the app id it is started with; nothing is sent.
public static class CrittercismAndroid
{
	public static void Init(string appId)
	{
	}
}
