using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells what watching an ad pays; watching shows the ad and then the reward popup
/// (ButtonInfo.popupAdReward), which applies the reward on OK. Kept in the scene and hidden when
/// closed.
/// </summary>
public class AdsRewardInfoPopup : CommonPopupPanel
{
	public Text infoText;
	public DataType.Item rewardType = DataType.Item.FISH;
	public int rewardAmount = 10;

	public override void OpenPopup(object param1 = null)
	{
		isDontDestroy = true;
		base.OpenPopup(param1);

		if (infoText != null)
		{
			infoText.text = "x " + rewardAmount;
		}
	}

	/// <summary>
	/// Without a closing animation the popup is only hidden, as it stays in the scene.
	/// </summary>
	public override void ClosePopup(bool isDestroy)
	{
		if (GetComponent<Animator>() == null)
		{
			isActive = false;
			gameObject.SetActive(false);
			return;
		}
		base.ClosePopup(isDestroy);
	}

	public void OnBtnSelect_Watch()
	{
		AdsManager.instance.ShowInterstitialAd();

		if (ButtonInfo.instance != null && ButtonInfo.instance.popupAdReward != null)
		{
			ButtonInfo.instance.popupAdReward.ShowPopup(rewardType, rewardAmount);
		}
		ClosePopup();
	}

	public void OnBtnSelect_Close()
	{
		ClosePopup();
	}
}
