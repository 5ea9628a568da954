// Stand-in for Spine.AnimationState (Spine runtime): tracks of animations whose time moves on with Update; Apply raises Complete and Event.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		readonly AnimationStateData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Event> events = new List<Event>();

		public AnimationStateData Data { get { return data; } }
		public float TimeScale { get; set; }

		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		internal AnimationState(AnimationStateData data)
		{
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			TimeScale = 1;
		}

		/// <summary>
		/// Only the track times move here; Spine's Update also advances the mixing between
		/// animations.
		/// </summary>
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;
				current.Time += delta * current.TimeScale;
			}
		}

		/// <summary>
		/// The skeleton is never touched here; Spine's Apply also poses the skeleton's bones and
		/// slots from each track's animation.
		/// </summary>
		public void Apply(Skeleton skeleton)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;

				float time = current.Time;
				float lastTime = current.LastTime;
				float endTime = current.endTime;
				bool loop = current.Loop;
				if (!loop && time > endTime) time = endTime;

				events.Clear();
				current.Animation.FireEvents(lastTime, time, loop, events);
				for (int e = 0; e < events.Count; e++)
				{
					if (Event != null) Event(this, i, events[e]);
				}

				// 一周ごと、またはループしないアニメーションの終わりで Complete。
				if (loop ? (endTime > 0 && lastTime % endTime > time % endTime) : (lastTime < endTime && time >= endTime))
				{
					int count = endTime > 0 ? (int)(time / endTime) : 1;
					if (Complete != null) Complete(this, i, count);
				}

				// A callback may have changed the track.
				if (i < tracks.Count && tracks[i] == current) current.LastTime = current.Time;
			}
		}

		internal void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return;
			tracks[trackIndex] = null;
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			while (index >= tracks.Count) tracks.Add(null);
			tracks[index] = entry;
		}

		// An unknown name throws, as the real runtime does.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = data.skeletonData.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
			return SetAnimation(trackIndex, animation, loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			TrackEntry entry = new TrackEntry(animation, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return null;
			return tracks[trackIndex];
		}
	}
}
