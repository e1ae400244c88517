using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the cut scene chosen with SetCut (scene SceneCutAnimation), then returns to the stage map.
/// A tap on the skip button ends it at once.
/// </summary>
public class CutSceneManager : MonoBehaviour
{
	public enum CutIndex
	{
		NONE = -1,
		CUT1,
		CUT2,
		CUT3,
		ENDING1,
		ENDING2,
	}

	static CutIndex selectedCut = CutIndex.NONE;

	public Text cutText;
	public GameObject[] cutObjects;
	public float cutTime = 3f;

	bool isEnded;

	public static CutIndex GetCut()
	{
		return selectedCut;
	}

	public static void SetCut(CutSceneManager.CutIndex index)
	{
		selectedCut = index;
	}

	void Start()
	{
		isEnded = false;
		CutIndex cut = selectedCut;

		if (cutObjects != null)
		{
			for (int i = 0; i < cutObjects.Length; i++)
			{
				if (cutObjects[i] != null)
				{
					cutObjects[i].SetActive(i == (int)cut);
				}
			}
		}

		if (cutText != null)
		{
			cutText.text = cut.ToString();
		}

		GameSceneManager.SceneReady();
		StartCoroutine(PlayCut());
	}

	IEnumerator PlayCut()
	{
		yield return new WaitForSeconds(cutTime);
		EndCut();
	}

	public void OnBtnSelect_Skip()
	{
		EndCut();
	}

	/// <summary>
	/// Goes on to the stage map (or to the screen GameSceneManager queued before the cut).
	/// </summary>
	void EndCut()
	{
		if (isEnded)
		{
			return;
		}
		isEnded = true;
		selectedCut = CutIndex.NONE;

		GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
	}
}
