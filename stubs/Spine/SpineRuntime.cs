// Stand-in for the Spine runtime (spine-csharp 3.x): AnimationState with timed tracks, TrackEntry, Event, EventData, Skeleton, TransformConstraint.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class EventData
	{
		private readonly string name;

		public EventData(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			this.name = name;
		}

		public string Name { get { return name; } }

		public override string ToString() { return name; }
	}

	public class Event
	{
		private readonly EventData data;

		public Event(float time, EventData data)
		{
			if (data == null) throw new ArgumentNullException("data");
			// The time argument is dropped and the event has no Time, unlike the Spine runtime's
			// Event, which keeps the time it is given.
			this.data = data;
		}

		public EventData Data { get { return data; } }

		public override string ToString() { return data.Name; }
	}

	/// <summary>One animation playing (or queued) on a track. Its length comes from the skeleton's
	/// animation lengths (1 s unless the component says otherwise).</summary>
	public class TrackEntry
	{
		internal TrackEntry next;
		internal float startDelay;
		internal bool completedOnce;
		internal float elapsed;

		public string AnimationName { get; internal set; }
		public int TrackIndex { get; internal set; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get; set; }
		public float AnimationEnd { get; set; }
		public float TimeScale { get; set; } = 1f;

		public override string ToString()
		{
			return AnimationName ?? "<none>";
		}
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		private readonly List<TrackEntry> tracks = new List<TrackEntry>();
		private readonly Func<string, float> lengthOf;
		private readonly Func<string, IList<string>> eventsAtEndOf;

		public float TimeScale { get; set; } = 1f;

		/// <param name="lengthOf">seconds an animation lasts</param>
		/// <param name="eventsAtEndOf">names of the events keyed at the end of an animation</param>
		public AnimationState(Func<string, float> lengthOf, Func<string, IList<string>> eventsAtEndOf)
		{
			this.lengthOf = lengthOf ?? (n => 1f);
			this.eventsAtEndOf = eventsAtEndOf ?? (n => (IList<string>)Array.Empty<string>());
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			if (animationName == null) throw new ArgumentNullException("animationName");
			if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex");
			// Any name is accepted and its length comes from lengthOf, whereas the Spine runtime
			// throws ArgumentException for an animation name that the skeleton data lacks.
			TrackEntry entry = NewEntry(trackIndex, animationName, loop, 0f);
			EnsureTrack(trackIndex);
			TrackEntry old = tracks[trackIndex];
			tracks[trackIndex] = entry;
			if (old != null && End != null) End(old);
			if (Start != null) Start(entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			if (animationName == null) throw new ArgumentNullException("animationName");
			if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex");
			EnsureTrack(trackIndex);
			TrackEntry last = tracks[trackIndex];
			if (last == null) {
				// An empty track: the entry starts after the delay.
				TrackEntry first = NewEntry(trackIndex, animationName, loop, delay > 0f ? delay : 0f);
				first.TrackTime = -first.startDelay;
				tracks[trackIndex] = first;
				if (first.startDelay <= 0f && Start != null) Start(first);
				return first;
			}
			while (last.next != null) last = last.next;
			// A delay of zero or less counts from the end of the previous entry.
			float start = delay > 0f ? delay : Math.Max(0f, last.AnimationEnd + delay);
			TrackEntry entry = NewEntry(trackIndex, animationName, loop, start);
			last.next = entry;
			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
			tracks.Clear();
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < 0 || trackIndex >= tracks.Count) return;
			TrackEntry old = tracks[trackIndex];
			tracks[trackIndex] = null;
			if (old != null && End != null) End(old);
		}

		/// <summary>Advances every track by delta seconds (scaled by TimeScale), raising Event and Complete
		/// as animations reach their end, restarting looping ones and starting queued ones.</summary>
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry entry = tracks[i];
				if (entry == null) continue;
				float step = delta * entry.TimeScale;
				bool waiting = entry.TrackTime < 0f;
				entry.TrackTime += step;
				if (entry.TrackTime < 0f) continue;
				if (waiting && Start != null) Start(entry);
				entry.elapsed += waiting ? entry.TrackTime : step;

				if (entry.AnimationEnd <= 0f) {
					if (!entry.completedOnce) Finish(entry);
				} else if (entry.Loop) {
					while (entry.TrackTime >= entry.AnimationEnd && tracks[i] == entry) {
						entry.TrackTime -= entry.AnimationEnd;
						Finish(entry);
					}
				} else if (!entry.completedOnce && entry.TrackTime >= entry.AnimationEnd) {
					Finish(entry);
				}
				if (tracks.Count <= i || tracks[i] != entry) continue; // a handler changed the track

				// The queued entry takes over once its start time, counted from this entry's start, is reached.
				TrackEntry next = entry.next;
				if (next != null && entry.elapsed >= next.startDelay) {
					next.TrackTime = entry.elapsed - next.startDelay;
					next.elapsed = next.TrackTime;
					tracks[i] = next;
					if (End != null) End(entry);
					if (Start != null) Start(next);
				}
			}
		}

		private void Finish(TrackEntry entry)
		{
			entry.completedOnce = true;
			IList<string> names = eventsAtEndOf(entry.AnimationName);
			if (names != null) {
				foreach (string n in names) {
					// Events are raised only when an animation ends, using the names from
					// eventsAtEndOf, whereas the Spine runtime raises each keyed event at its own
					// time in the animation.
					if (Event != null) Event(entry, new Event(entry.AnimationEnd, new EventData(n)));
				}
			}
			if (Complete != null) Complete(entry);
		}

		private TrackEntry NewEntry(int trackIndex, string name, bool loop, float startDelay)
		{
			return new TrackEntry {
				AnimationName = name,
				TrackIndex = trackIndex,
				Loop = loop,
				Delay = startDelay,
				startDelay = startDelay,
				AnimationEnd = Math.Max(0f, lengthOf(name)),
			};
		}

		private void EnsureTrack(int index)
		{
			while (tracks.Count <= index) tracks.Add(null);
		}

		/// <summary>The names of the animations on the tracks, as the runtime prints them.</summary>
		public override string ToString()
		{
			List<string> names = new List<string>();
			foreach (TrackEntry t in tracks) {
				if (t != null) names.Add(t.ToString());
			}
			return names.Count == 0 ? "<none>" : string.Join(", ", names);
		}
	}

	public class TransformConstraintData
	{
		public TransformConstraintData(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class TransformConstraint
	{
		public TransformConstraint(TransformConstraintData data)
		{
			Data = data;
			RotateMix = 1f; TranslateMix = 1f; ScaleMix = 1f; ShearMix = 1f;
		}

		public TransformConstraintData Data { get; private set; }
		public float RotateMix { get; set; }
		public float TranslateMix { get; set; }
		public float ScaleMix { get; set; }
		public float ShearMix { get; set; }

		public override string ToString() { return Data.Name; }
	}

	public class Skeleton
	{
		private readonly List<TransformConstraint> transformConstraints = new List<TransformConstraint>();

		public Skeleton(IEnumerable<string> transformConstraintNames)
		{
			if (transformConstraintNames != null) {
				foreach (string n in transformConstraintNames) {
					if (!string.IsNullOrEmpty(n)) transformConstraints.Add(new TransformConstraint(new TransformConstraintData(n)));
				}
			}
		}

		/// <summary>The constraint of that name, or null when the skeleton has none.</summary>
		public TransformConstraint FindTransformConstraint(string constraintName)
		{
			if (constraintName == null) throw new ArgumentNullException("constraintName");
			foreach (TransformConstraint c in transformConstraints) {
				if (c.Data.Name == constraintName) return c;
			}
			return null;
		}
	}
}
