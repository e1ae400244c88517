using System.Collections;
using UnityEngine;

/// <summary>
/// The bonus stage: the hero gathers fish for limitTime seconds of play; when the time is up the stage is
/// cleared with what it gathered (reaching the top clears it earlier).
/// </summary>
public class BonusGameManager : MonoBehaviour
{
	public float limitTime = 15f;

	public void StartGame()
	{
		StopAllCoroutines();
		StartCoroutine(Timer());
	}

	IEnumerator Timer()
	{
		float remainTime = limitTime;
		while (remainTime > 0f)
		{
			yield return null;
			// The time runs only in play: it stands through a pause and a game over (until a continue).
			PlayManager.STATE state = PlayManager.instance.GetGameStatus();
			if (state == PlayManager.STATE.STAGE_CLEAR)
			{
				yield break;
			}
			if (state == PlayManager.STATE.PLAY && !GameManager.instance.isGamePause)
			{
				remainTime -= Time.deltaTime;
			}
		}
		PlayManager.instance.hero.StageClear();
	}
}
