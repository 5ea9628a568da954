// Stand-in for Spine.Event and Spine.EventData (Spine runtime): an event keyed in an animation, with its int and string values.
namespace Spine
{
	public class Event
	{
		public EventData Data { get; private set; }
		public int Int { get; private set; }
		public string String { get; private set; }
		internal float Time { get; private set; }

		internal Event(EventData data, float time, int intValue, string stringValue)
		{
			Data = data;
			Time = time;
			Int = intValue;
			String = stringValue;
		}
	}

	public class EventData
	{
		public string Name { get; private set; }

		internal EventData(string name)
		{
			Name = name;
		}
	}
}
