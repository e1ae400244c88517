// Stand-in for spine-unity's components (Spine.Unity.SkeletonRenderer, SkeletonAnimation): no skeleton art; the skeleton's names and timings come from the component's fields (prefab data).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		/// <summary>Names of the skeleton's transform constraints (the skeleton data is not here).</summary>
		public string[] transformConstraints;

		[NonSerialized] private Skeleton _skeleton;

		public Skeleton skeleton
		{
			get
			{
				if (_skeleton == null) _skeleton = new Skeleton(transformConstraints);
				return _skeleton;
			}
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		/// <summary>Animation started on track 0 when the state is first needed (the real component's
		/// "Animation Name").</summary>
		public string animationName;
		public bool loop;
		public float timeScale = 1f;
		/// <summary>"Animation:seconds" entries; any other animation lasts defaultAnimationLength.</summary>
		public string[] animationLengths;
		public float defaultAnimationLength = 1f;
		/// <summary>Events keyed at the end of animations: "Animation:Event", or "Name" for an event named
		/// after the animation it ends.</summary>
		public string[] eventsAtEnd;

		[NonSerialized] private AnimationState _state;

		public AnimationState state
		{
			get
			{
				if (_state == null) {
					_state = new AnimationState(LengthOf, EventsAtEndOf);
					if (!string.IsNullOrEmpty(animationName)) _state.SetAnimation(0, animationName, loop);
				}
				return _state;
			}
		}

		void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}

		private float LengthOf(string name)
		{
			if (animationLengths != null) {
				foreach (string entry in animationLengths) {
					if (string.IsNullOrEmpty(entry)) continue;
					int colon = entry.LastIndexOf(':');
					if (colon <= 0) continue;
					float seconds;
					if (entry.Substring(0, colon) == name &&
						float.TryParse(entry.Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						return seconds;
				}
			}
			return defaultAnimationLength;
		}

		private IList<string> EventsAtEndOf(string name)
		{
			List<string> result = new List<string>();
			if (eventsAtEnd == null) return result;
			foreach (string entry in eventsAtEnd) {
				if (string.IsNullOrEmpty(entry)) continue;
				int colon = entry.IndexOf(':');
				if (colon < 0) {
					if (entry == name) result.Add(entry);
				} else if (entry.Substring(0, colon) == name) {
					result.Add(entry.Substring(colon + 1));
				}
			}
			return result;
		}
	}
}
