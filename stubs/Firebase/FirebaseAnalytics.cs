// Stand-in for Firebase.Analytics.FirebaseAnalytics (Firebase Unity SDK): takes the events it is given; nothing is sent.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLevelUp = "level_up";
		public const string EventLogin = "login";
		public const string EventTutorialBegin = "tutorial_begin";
		public const string EventTutorialComplete = "tutorial_complete";

		public static void LogEvent(string name)
		{
		}
	}
}
