// Stand-in for Spine.TrackEntry (Spine runtime): one animation playing on a track, with its time.
namespace Spine
{
	public class TrackEntry
	{
		internal float LastTime = -1;
		internal float TimeScale = 1;

		public readonly Animation Animation;
		public bool Loop;
		public float endTime;

		public float Time { get; set; }
		public float EndTime { get { return endTime; } }

		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
			endTime = animation.Duration;
		}
	}
}
