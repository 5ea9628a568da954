// Stand-in for Spine.Animation (Spine runtime): a named animation with its duration and its keyed events; nothing is posed.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		internal readonly string Name;
		internal readonly float Duration;
		// Events sorted by time.
		readonly List<Event> events;

		internal Animation(string name, float duration, List<Event> events)
		{
			Name = name;
			Duration = duration;
			this.events = events;
		}

		// The events keyed in (lastTime, time], wrapping over the end when looping.
		internal void FireEvents(float lastTime, float time, bool loop, List<Event> firedEvents)
		{
			if (events.Count == 0) return;
			if (loop && Duration > 0)
			{
				time %= Duration;
				if (lastTime > 0) lastTime %= Duration;
				if (lastTime > time)
				{
					Collect(lastTime, float.MaxValue, firedEvents);
					lastTime = -1;
				}
			}
			Collect(lastTime, time, firedEvents);
		}

		void Collect(float lastTime, float time, List<Event> firedEvents)
		{
			for (int i = 0; i < events.Count; i++)
			{
				float t = events[i].Time;
				if (t > lastTime && t <= time) firedEvents.Add(events[i]);
			}
		}
	}
}
