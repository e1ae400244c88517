using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene SceneCutAnimation: shows the cut chosen with SetCut, then (or on skip) goes on to the stage map.
/// </summary>
public class CutSceneManager : MonoBehaviour
{
	public enum CutIndex
	{
		CUT1,
		CUT2,
		CUT3,
		ENDING1,
		ENDING2,
	}

	static CutIndex selectedCut;

	public Text cutText;
	public float cutTime = 3f;

	bool isEnded;

	public static void SetCut(CutSceneManager.CutIndex index)
	{
		selectedCut = index;
	}

	void Start()
	{
		cutText.text = selectedCut.ToString();
		GameSceneManager.SceneReady();
		StartCoroutine(PlayCut());
	}

	IEnumerator PlayCut()
	{
		yield return new WaitForSeconds(cutTime);
		OnBtnSelect_Skip();
	}

	public void OnBtnSelect_Skip()
	{
		if (isEnded)
		{
			return;
		}
		isEnded = true;
		GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
	}
}
