/*
 * Ice wall whose Spine constraints blend in as the hero approaches from below. Any hero contact
 * calls CrashIceWall and plays Crash followed by Idle. A new Crash starts only after the previous
 * one ends, signalled by a Clear event or by the Crash track completing.
 */
using UnityEngine;
using Spine.Unity;

public class IceWall : EventFlag {

	public SkeletonAnimation ani = null;
	private Spine.TransformConstraint tcTop = null;
	private Spine.TransformConstraint tcBottom = null;
	private Spine.TransformConstraint tcSink = null;
	private bool isAnimationPlaying = false;
	
	void Start()
	{
		tcTop = ani.skeleton.FindTransformConstraint("top");
		tcBottom= ani.skeleton.FindTransformConstraint("bottom");
		tcSink= ani.skeleton.FindTransformConstraint("sink");
		
		ani.state.Event += HandleEvent;
	}

	public override void SetData(LitJson.JsonData data){
		base.SetData (data);
	}
	public override void ToJsonData(LitJson.JsonWriter writer){
		base.ToJsonData (writer);
	}

	private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if(e.Data.Name == "Clear")
		{
			isAnimationPlaying = false;
		}
	}
	
	void Update()
	{
		// Weight example with range 15: hero 15 or more units below gives 0, hero 6 below gives
		// 0.6, and hero level or above gives 1.
		float dist = PlayManager.instance.curHero.transform.position.y - transform.position.y;

		float range = 15;

		if (dist < -range) {
			dist = -range;
		} else if (dist > 0) {
			dist = 0;
		}

		dist = (dist + range) / range;

		float weightValue = dist;

		tcTop.TranslateMix = weightValue;
		tcTop.ScaleMix = weightValue;

		tcBottom.TranslateMix = weightValue;
		tcBottom.ScaleMix = weightValue;

		tcSink.TranslateMix = weightValue;
		tcSink.ScaleMix = weightValue;
	}
	

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag ("HERO") || collision.CompareTag ("HERO_FLY")) {
			PlayManager.instance.hero.CrashIceWall ();

			// The hero crash runs on every hit, but the animation restarts only when none is
			// playing.
			if (!isAnimationPlaying) {
				ani.state.ClearTracks();
				ani.state.SetAnimation(0, "Crash", false);
				ani.state.AddAnimation(0, "Idle", true, 0f);
				
				isAnimationPlaying = true;
				
				// Each crash adds a Complete handler that removes itself when its Crash ends.
				Spine.AnimationState.TrackEntryDelegate onComplete = null;
				onComplete = delegate(Spine.TrackEntry trackEntry)
				{
					// Compares the track's string form to the animation name, so Idle completions
					// are ignored.
					if (trackEntry.ToString() == "Crash")
					{
						isAnimationPlaying = false;
						ani.state.Complete -= onComplete;
					}
				};
				ani.state.Complete += onComplete;
			}
		}
	}
	
}
