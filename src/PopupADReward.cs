/*
 * Shows an ad reward dialog. ShowPopup sets the icon and count, then scales the box up from zero.
 * OK scales it back down and, after a short wait, grants the item, saves fish and ice, refreshes
 * the top bar and any title-scene content, then hides itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupADReward : MonoBehaviour {
	private DataType.Item type;
	private int val;
	public Sprite[] sprIcons;
	public Image imgIcon;
	public Text numText;
	public GameObject box;
	// Use this for initialization
	void Start () {
	
	}
	
	public void ShowPopup(DataType.Item rewardType, int val)
	{
		SetReward (rewardType, val);
		box.transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		iTween.ScaleTo(box, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", "linear"));
	}
	public void SetReward(DataType.Item rewardType, int val)
	{
		type = rewardType;
		this.val = val;
		// Only FISH uses the first sprite and every other item type shows the second, so sprIcons
		// needs at least two entries.
		if(rewardType == DataType.Item.FISH)
		{
			imgIcon.sprite = sprIcons[0];
		}
		else
		{
			imgIcon.sprite = sprIcons[1];
		}
		numText.text= "x "+val;
	}
	public void OnButtonOK()
	{
		iTween.ScaleTo(box, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", "linear"));
		StartCoroutine (_HidePopup ());
	}
	IEnumerator _HidePopup()
	{
		yield return new WaitForSeconds(0.3f);
		DataManager.instance.userData.ApplyItem (type, val);
		DataManager.instance.userData.fish.Save();
		DataManager.instance.userData.ice.Save ();
		ButtonInfo.instance.top.UpdateTopValueAll ();
		if (TitleSceneManager.instance != null)
			TitleSceneManager.instance.iglu.UpdateContent ();
		gameObject.SetActive (false);
	}
}
