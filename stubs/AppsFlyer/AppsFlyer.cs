// Stand-in for AppsFlyer (AppsFlyer Unity SDK, install and event tracking): takes the key, app id and the events it is given; nothing is sent.
using System.Collections.Generic;

public class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setAppID(string appleAppId)
	{
	}

	public static void init(string devKey, string callbackObject)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}
