/*
 * Bonus-zone marker. Reaching it through OnFlagOn counts as a clear: sound, firework, pushed
 * sprite, 1000 points and a fade after one second. Calling RemoveMark with no delay counts as a
 * failure instead.
 */
using UnityEngine;

public class BonusScoreMark : EventFlag {

	public Sprite _spritePush;

	public SpriteRenderer _renderer;


	private bool isSuccess;

	void Start()
	{

	}

	public void RemoveMark(float delay = 0f)
	{
		// Once a clear is recorded, later calls, including failure calls, do nothing.
		if (isSuccess) {
			return ;
		}

		// A positive delay marks the success path and skips the failure sound and count.
		if (delay > 0f) {
			isSuccess = true;
		} else {
			AudioManager.instance.Play ("SOUND_EF_BONUSZONEFAIL");

			PlayManager.instance.AddBonusFailedCount ();
		}

		// Detaches the marker from the hero before it fades and is destroyed.
		PlayManager.instance.hero.curEventFlag = null;

		iTween.FadeTo (gameObject, iTween.Hash ("amount", 0, "time", 0.5f, "easetype", "linear", "delay", delay));
		Destroy(gameObject, 0.5f + delay);
	}

	override public void OnFlagOn()
	{
		RemoveMark (1f);
		AudioManager.instance.Play("SOUND_EF_BONUSZONECLEAR");
		
		GameObject go = GameObject.Instantiate(FxManager.instance.prefFxFirework);
		go.transform.position = transform.position;

		_renderer.sprite = _spritePush;

		PlayManager.instance.AddGameScore(1000);
	}
}
