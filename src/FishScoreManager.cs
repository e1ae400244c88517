using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fish counter of the in-game indicator.
/// </summary>
public class FishScoreManager : MonoBehaviour
{
	public Text fishScoreText;

	int fishScore;

	public void Init()
	{
		fishScore = 0;
		UpdateText();
	}

	public void AddFishScore()
	{
		fishScore++;
		UpdateText();
	}

	void UpdateText()
	{
		if (fishScoreText != null)
		{
			fishScoreText.text = fishScore.ToString();
		}
	}
}
