// Stand-in for Spine.AnimationState (Spine runtime): tracks of animations whose time moves on with Update; Apply raises Start, End, Complete and Event.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		readonly AnimationStateData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Event> events = new List<Event>();

		public AnimationStateData Data { get { return data; } }
		public float TimeScale { get; set; }

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		internal AnimationState(AnimationStateData data)
		{
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			TimeScale = 1;
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;
				float trackDelta = delta * current.TimeScale;
				current.Time += trackDelta;
			}
		}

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
					current.OnEvent(this, i, events[e]);
					if (Event != null) Event(this, i, events[e]);
				}

				// 一周ごと、またはループしないアニメーションの終わりで Complete。
				if (loop ? (endTime > 0 && lastTime % endTime > time % endTime) : (lastTime < endTime && time >= endTime))
				{
					int count = endTime > 0 ? (int)(time / endTime) : 1;
					current.OnComplete(this, i, count);
					if (Complete != null) Complete(this, i, count);
				}

				// A callback may have changed the track.
				if (i < tracks.Count && tracks[i] == current) current.LastTime = current.Time;
			}
		}

		internal void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return;
			TrackEntry current = tracks[trackIndex];
			if (current == null) return;
			current.OnEnd(this, trackIndex);
			if (End != null) End(this, trackIndex);
			tracks[trackIndex] = null;
		}

		TrackEntry ExpandToIndex(int index)
		{
			if (index < tracks.Count) return tracks[index];
			while (index >= tracks.Count) tracks.Add(null);
			return null;
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			TrackEntry current = ExpandToIndex(index);
			if (current != null)
			{
				current.OnEnd(this, index);
				if (End != null) End(this, index);
			}
			tracks[index] = entry;
			entry.OnStart(this, index);
			if (Start != null) Start(this, index);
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
