// Stand-in for AdBrixRmAOS.AdBrixRm (AdBrix Remaster SDK, event tracking): takes the events and level milestones it is given; nothing is sent.
namespace AdBrixRmAOS
{
	public static class AdBrixRm
	{
		public static void events(string eventName)
		{
		}

		public static void gameLevelAchieved(int level)
		{
		}
	}
}
