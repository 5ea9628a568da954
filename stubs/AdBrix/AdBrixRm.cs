// Stand-in for AdBrixRmAOS.AdBrixRm (AdBrix Remaster SDK, event tracking): keeps the events and level milestones it is given; nothing is sent.
using System.Collections.Generic;

namespace AdBrixRmAOS
{
	public static class AdBrixRm
	{
		static readonly List<string> s_events = new List<string>();
		static readonly List<int> s_levels = new List<int>();

		public static void events(string eventName)
		{
			s_events.Add(eventName);
		}

		public static void gameLevelAchieved(int level)
		{
			s_levels.Add(level);
		}
	}
}
