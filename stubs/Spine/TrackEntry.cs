// Stand-in for Spine.TrackEntry (Spine runtime): one animation playing on a track, with its time and its own callbacks.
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
		public float EndTime { get { return endTime; } set { endTime = value; } }

		public event AnimationState.StartEndDelegate Start;
		public event AnimationState.StartEndDelegate End;
		public event AnimationState.EventDelegate Event;
		public event AnimationState.CompleteDelegate Complete;

		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
			endTime = animation.Duration;
		}

		internal void OnStart(AnimationState state, int index)
		{
			if (Start != null) Start(state, index);
		}

		internal void OnEnd(AnimationState state, int index)
		{
			if (End != null) End(state, index);
		}

		internal void OnEvent(AnimationState state, int index, Event e)
		{
			if (Event != null) Event(state, index, e);
		}

		internal void OnComplete(AnimationState state, int index, int loopCount)
		{
			if (Complete != null) Complete(state, index, loopCount);
		}
	}
}
