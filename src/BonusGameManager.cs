using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bonus stage: the hero gathers fish for limitTime seconds; when the time is up the stage is
/// cleared with what it gathered (reaching the top clears it earlier).
/// </summary>
public class BonusGameManager : MonoBehaviour
{
	public float limitTime = 15f;
	public Text remainTimeText;

	float remainTime;
	Coroutine timerCoroutine;

	public float GetRemainTime()
	{
		return remainTime;
	}

	public void StartGame()
	{
		remainTime = limitTime;
		if (timerCoroutine != null)
		{
			StopCoroutine(timerCoroutine);
		}
		timerCoroutine = StartCoroutine(Timer());
	}

	IEnumerator Timer()
	{
		while (remainTime > 0f)
		{
			yield return null;

			if (!PlayManager.instanceEnabled)
			{
				yield break;
			}
			PlayManager.STATE state = PlayManager.instance.GetGameStatus();
			if (state == PlayManager.STATE.GAME_OVER || state == PlayManager.STATE.STAGE_CLEAR)
			{
				yield break;
			}
			if (state != PlayManager.STATE.PLAY || GameManager.instance.isGamePause)
			{
				continue;
			}

			remainTime -= Time.deltaTime;
			if (remainTime < 0f)
			{
				remainTime = 0f;
			}
			if (remainTimeText != null)
			{
				remainTimeText.text = ((int)System.Math.Ceiling(remainTime)).ToString();
			}
		}

		timerCoroutine = null;
		if (PlayManager.instanceEnabled && PlayManager.instance.hero != null)
		{
			PlayManager.instance.hero.StageClear();
		}
	}
}
