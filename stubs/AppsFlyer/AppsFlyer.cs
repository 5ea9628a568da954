// Stand-in for AppsFlyer (AppsFlyer Unity SDK, install and event tracking): holds the key, app id and the events it is given; nothing is sent.
using System.Collections.Generic;

public class AppsFlyer
{
	static string s_devKey;
	static string s_appId;
	static string s_callbackObject;
	static readonly List<KeyValuePair<string, Dictionary<string, string>>> s_events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setAppsFlyerKey(string key)
	{
		s_devKey = key;
	}

	public static void setAppID(string appleAppId)
	{
		s_appId = appleAppId;
	}

	public static void init(string devKey, string callbackObject)
	{
		s_devKey = devKey;
		s_callbackObject = callbackObject;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		s_events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
