/*
 * Collectible fish whose pickup rule depends on its type. A magnet trigger parents it to the hero
 * and tweens it in, then collects it. Other triggers collect it by type. GainFish runs only once,
 * removes the fish and awards the count.
 */
using UnityEngine;
using Spine.Unity;

public class GoldFish : EventFlag {

	public SkeletonAnimation ani = null;
	public bool isFakeFish = false;

	public bool isGain = false;	

	public void FakeFish(bool isDisable = false)
	{
		if (isDisable) {
			// Builds the empty animation name from the state's string form plus "_Empty".
			string aniName = ani.state.ToString();
			ani.state.SetAnimation(0, aniName + "_Empty", true);
			isFakeFish = true;
		}
	}

	public void RemoveMark()
	{
		PlayManager.instance.hero.curGoldFish = null;
		Destroy (gameObject);
	}

	public override void OnFlagOn()
	{
		// Flying fish ignore OnFlagOn and are collected only through the trigger.
		if(type != TYPE.fish_fly){
            GainFish();
		}
	}

	public void GainFish(){
		if (isGain)
		{
			return;
		}
		
		isGain = true;
		// Destroy takes effect at the end of the frame, so the effects and count below still run.
		RemoveMark();
		AudioManager.instance.Play ("SOUND_EF_FISH");
		GameObject go = GameObject.Instantiate(FxManager.instance.prefFxFirework);
		go.transform.position = transform.position;
		go.transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Fly";
		
		PlayManager.instance.AddFishCount();
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag ("HERO_MAGNET")) {
			gameObject.transform.SetParent (PlayManager.instance.curHero.transform);
			// Moves to the hero's local origin over 0.4 seconds, then OnComplete collects the
			// fish.
			iTween.MoveTo (gameObject, iTween.Hash ("position", Vector3.zero, "oncomplete", "OnComplete", "easetype", "linear", "time", 0.4f, "islocal", true));
		} else {
		
			switch (type) {
			case TYPE.fish:
				{
					if (collision.CompareTag ("HERO_FLY") || collision.CompareTag ("HERO")) {	//걸으면 오른다.
						// A walking fish is collected only when the hero is on the ground or
						// riding a turtle.
						if (PlayManager.instance.hero.isOnGround || PlayManager.instance.hero.mountedTurtle != null) {
							GainFish ();
						}
					}
				}
				break;
			case TYPE.fish_fly:
				{//날면 오른다.
					if(collision.CompareTag("HERO_FLY")||collision.CompareTag("HERO")) {	//걸으면 오른다.
						GainFish();
					}
				}
				break;
			case TYPE.fish_surface:
				{//헤엄치기 높이 까지 오른다.
					if(collision.CompareTag("HERO")) { //걸을 떄만
						// A surface fish is collected only by a hero tagged HERO who is riding a
						// turtle.
						if(PlayManager.instance.hero.mountedTurtle != null)	//물고기 유저가 거북이를 타고 있는 경우.
						{
							GainFish();
						}
					}
				}
				break;
			}
		}
	}

	void OnComplete()
	{
		GainFish ();
	}
}
