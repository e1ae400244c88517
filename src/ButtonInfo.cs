/*
 * Serves as the shared hub for the persistent UI buttons. Awake registers the instance, hides the
 * side and bottom groups, then InitScene shows or hides each group for the current scene. Other
 * code reaches it through ButtonInfo.instance to open the shop, notices, toasts and the ad reward
 * popup, or to refresh the top counters. In this class the top, side and bottom groups are shown
 * and hidden only through UIButton.Init, so a group animates only when its on/off state actually
 * changes.
 */
using UnityEngine;
using System;

public class ButtonInfo : MonoBehaviour {
	private static ButtonInfo _instance = null;
	public static ButtonInfo instance {
		get {
			return _instance;
		}
	}
	
	void Awake() {
		// Each Awake overwrites the static reference, so the most recently awakened ButtonInfo is
		// the one that instance returns.
		_instance = this;
		
		// Starting the groups hidden means the later Init(true) calls in InitScene change state
		// and play the slide-in tween instead of just activating; sideL is not touched again by
		// this class.
		sideL.Init( false, GameSceneManager.TYPE.NONE );
		sideR.Init( false, GameSceneManager.TYPE.NONE );
		bottom.Init( false, GameSceneManager.TYPE.NONE );
		
		//scene setting
		InitScene( GameSceneManager.GetCurrentScene() );
	}

	public TopButton top;
	public SideButton sideL;
	public SideButton sideR;
	public BottomButton bottom;
	public GameObject socialSharingButton;

	// popup Prefabs
	public GameObject prefShop;
	public GameObject prefNoticePanel;
	public GameObject prefToast;
	public Transform subPopupCanvas;
	public PopupADReward popupAdReward;

	//Ads
	public AdsRewardInfoPopup _adsRewardInfoPopup;
	
	/// <summary>
	/// Hides the right side group and the bottom group while character management is on, and shows
	/// them again when it is off; the bottom group receives TITLE either way.
	/// </summary>
	public void SetCharacterManageMode(bool isOn)
	{
		if (isOn)
		{
			sideR.Init (false, GameSceneManager.TYPE.NONE);
			bottom.Init (false, GameSceneManager.TYPE.TITLE);
		}
		else
		{
			sideR.Init (true, GameSceneManager.TYPE.NONE);
			bottom.Init (true, GameSceneManager.TYPE.TITLE);
		}
	}

	public void InitScene( GameSceneManager.TYPE type ) {
		// With stretched anchors, a negative sizeDelta.y makes each container shorter than its
		// anchor area, here by 120 units for the top and 100 for the bottom.
		if (GameManager.instance.iPhoneX) {
			top.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120);
			bottom.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -100);
		}
		
		// Scene types without a case, including NONE, leave every group in whatever state it
		// already had.
		switch ( type ) {
		case GameSceneManager.TYPE.SPLASH: {
			top.Init( false, GameSceneManager.TYPE.NONE);
			sideR.Init( false, GameSceneManager.TYPE.NONE );
			bottom.Init( false, GameSceneManager.TYPE.NONE );
			socialSharingButton.SetActive(false);
			break;
		}
		case GameSceneManager.TYPE.LOADING: {
			top.Init( false, GameSceneManager.TYPE.NONE );
			sideR.Init( false, GameSceneManager.TYPE.NONE );
			bottom.Init( false, GameSceneManager.TYPE.NONE );
			socialSharingButton.SetActive(false);
			break;
		}
		case GameSceneManager.TYPE.TITLE: {
			top.Init( true, GameSceneManager.TYPE.NONE ); // right
			sideR.Init( true, GameSceneManager.TYPE.NONE ); // right
			// Only TITLE and CHARACTERS pass their own scene type to the bottom group; every other
			// case passes NONE.
			bottom.Init( true, type ); //bot
			socialSharingButton.SetActive(true);
			break;
		}
		case GameSceneManager.TYPE.STAGE_MAP: {
			top.Init( true, GameSceneManager.TYPE.NONE );
			sideR.Init( true, GameSceneManager.TYPE.NONE );
			bottom.Init( true, GameSceneManager.TYPE.NONE );
			socialSharingButton.SetActive(false);
			break;
		}
		case GameSceneManager.TYPE.CHARACTERS: {
			top.Init( true, GameSceneManager.TYPE.NONE ); // right
			sideR.Init( false, GameSceneManager.TYPE.NONE ); // right
			bottom.Init( true, type ); //bot
			socialSharingButton.SetActive(false);
			break;
		}
		case GameSceneManager.TYPE.PLAY_GAME: {
			top.Init( false, GameSceneManager.TYPE.NONE );
			sideR.Init( false, GameSceneManager.TYPE.NONE );
			bottom.Init( false, GameSceneManager.TYPE.NONE );
			socialSharingButton.SetActive(false);
			break;
		}
		case GameSceneManager.TYPE.CUT_SCENE: {
			top.Init( false, GameSceneManager.TYPE.NONE );
			sideR.Init( false, GameSceneManager.TYPE.NONE );
			bottom.Init( false, GameSceneManager.TYPE.NONE );
			socialSharingButton.SetActive(false);
			break;
		}
		default:
			break;
		}
	}
	

	//Option setting 버튼	
	public void OnBtnSelect_OptionSetting(){

	}

	// FanPage 버튼	
	public void OnBtnSelect_FanPage(){
		Application.OpenURL("https://social.example/fanpage");
	}
	
    //goods shop 버튼
    public void OnBtnSelect_GoodsShop(int goodsTabType)
    {
        OpenGoodsShop();
    }

    public ShopPanel OpenGoodsShop(Action buyCompleteHandler = null)
    {


        return OpenShop();
    }

    public ShopPanel OpenShop()
    {
        // Returns null instead of a second panel when one is already open, so callers must handle
        // a null result.
        if (ShopPanel.isOpened)
        {
            EFDebug.Log("ShopPanel:OpenShop ShopPanel.isOpened is true");
            return null;
        }

        GameObject shopPanelObject = PopupUtil.LoadPopup(prefShop);
        return shopPanelObject.GetComponent<ShopPanel>();
    }
	
	
	
	
	public void OnBtnSelect_GoBack(){
		// When GoPreviewScene returns false, the title scene is loaded instead.
		if (!GameSceneManager.GoPreviewScene())
		{
			GameSceneManager.LoadScene(GameSceneManager.TYPE.TITLE);
		}
	}
	
	public void OnBtnSelect_Character(){

		// With batch processing, the scene load and a 0.1 second wait are queued and run as one
		// sequence; otherwise the scene loads directly.
		if (GameManager.instance.LoadBatchProcess())
		{
			Batch.instance.AddCommand(Batch.CommandType.LOAD_SCENE, GameSceneManager.TYPE.CHARACTERS);
			Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_SECONDS, 0.1f);
			Batch.instance.RunCommand();
		}
		else
		{
			GameSceneManager.LoadScene(GameSceneManager.TYPE.CHARACTERS);	
		}
	}
	
	
	//광고 보기  버튼	
	public void OnBtnSelect_AD(){
	}
	
	public void CreateToast(string msg, float showTime)
	{
		GameObject toast = GameObject.Instantiate(prefToast);
		toast.SetActive(true);
		// SetParent keeps the world transform, so scale and anchored position are reset afterwards
		// to place the toast at its parent's anchor point.
		toast.transform.SetParent(top.transform.parent);
		toast.transform.localScale = Vector3.one;
		toast.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

		toast.GetComponent<ToastPanel>().SetData(msg, showTime);
	}
	
	public void ShowPostArriveEffect()
	{
	}

	public bool LoadNotice( HttpData_NoticeData _data, bool _forceOpen = false )
	{
		GameObject obj = PopupUtil.LoadPopup(prefNoticePanel);
		if (obj != null) {
			obj.GetComponent<NoticePanel> ().SetData (_data, _forceOpen);
			return true;
		}
		return false;
	}

	public void OpenAdsRewardInfoPopup()
    {
		_adsRewardInfoPopup.OpenPopup();
	}
}
