// Stand-in for Firebase.Analytics.FirebaseAnalytics (Firebase Unity SDK): keeps the events it is given; nothing is sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLevelUp = "level_up";
		public const string EventLogin = "login";
		public const string EventTutorialBegin = "tutorial_begin";
		public const string EventTutorialComplete = "tutorial_complete";

		static readonly List<string> s_events = new List<string>();

		public static void LogEvent(string name)
		{
			s_events.Add(name);
		}
	}
}
