/*
 * Runs the in-game indicator bar: stage score, bonus progress, a hide animation and the pause
 * button. The last instance to wake becomes the static instance. SetMode must run before the score
 * methods, because it points gameScoreText at the story-mode text. Score counting and the hide
 * animation are both iTween value tweens on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorInfo : MonoBehaviour
{
	static IndicatorInfo _instance = null;

	public GameObject prefPausePopup;

    public Text stageNameText;
    public Text remainTimeText;
    public Text gameScoreText_StoryMode;
    public FishScoreManager fishScoreManager;

    [HideInInspector]
	public Text gameScoreText;

	public Button pauseBtn;


	public GameObject Indicator_StoryMode;
	public GameObject timeIconObject;

	bool isHide;

	public static IndicatorInfo instance{
		get{
			return _instance;
		}
	}
	void Awake(){
		_instance = this;
	}
	public static bool instanceEnabled{ get { return _instance != null; } }



	public void SetMode(GameManager.GAME_MODE _mode){
		if(GameManager.instance.iPhoneX){
			Indicator_StoryMode.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Indicator_StoryMode.transform.localPosition.x, -120.0f);
		}

		Indicator_StoryMode.SetActive (true);


		remainTimeText = null;
		// gameScoreText is hidden from the inspector and stays null until this line runs.
		gameScoreText = gameScoreText_StoryMode;
	}



	public bool Hide (bool _isHide)
	{
		Vector3 startSize = Vector3.one;
		Vector3 endSize = new Vector3(1.0f, 1.5f, 1.0f);

		// 같은 거면 그냥 리턴
		if (isHide == _isHide)
		{
			// Returns false without starting a tween when the state is unchanged, so repeated
			// calls don't restart the animation.
			return false;
		}

		isHide = _isHide;

        if (isHide == true)
        {
			// Hiding stretches the local scale on y from 1 to 1.5 over half a second; showing
			// plays the same change in reverse.
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", startSize,
				"to", endSize,
				"onupdatetarget", this.gameObject,
				"onupdate", "UpdateIndicatorScale",
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInExpo));
		}
		else
        {
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", endSize,
				"to", startSize,
				"onupdatetarget", this.gameObject,
				"onupdate", "UpdateIndicatorScale",
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutExpo));
		}

        return true;
	}

	void UpdateIndicatorScale(Vector3 _val)
	{
		this.transform.localScale = _val;
	}

	public void AdjustStoryScore(int _startScore, int _endScore)
	{
		// 기존 점수가 있다면 중지 시키고
		if(GameManager.instance.gameMode == GameManager.GAME_MODE.NORMAL)
		{
			// iTween.Stop clears every tween on this object, a running hide animation included,
			// before the score count starts.
			iTween.Stop(this.gameObject);
			// 새로운 값 시작
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", _startScore,
				"to", _endScore,
				"onupdatetarget", this.gameObject,
				"onupdate", "UpdateStoryScore",
				"time", 1.0f,
				"easetype", iTween.EaseType.linear));
		}
	}

    public void AdjustStoryModeBonusScore(int _curVal, int _maxVal, int _failedVal)
    {
        gameScoreText.text = string.Format("{0}/{1}", _curVal, _maxVal);
		// Examples: 3/5 with no failures is white, and any failure uses the failure color. 5/5
		// with no failures uses the completion color. A count above max with no failures keeps the
		// previous color.
		if(_failedVal == 0 && _maxVal > _curVal)
        {
			gameScoreText.color = Color.white;
		}
		else if(_failedVal > 0)
        {
			gameScoreText.color = new Color32(0xFF, 0x47, 0x47, 0xFF);
		}
		else if(_curVal == _maxVal)
        {
			gameScoreText.color = new Color32(0x39, 0x95, 0xE3, 0xFF);
		}

	}

	public void UpdateStoryScore(float _newValue)
	{
       
		// 숫자 부분 변경 시킴
		gameScoreText.text = string.Format("{0:n0}", (int)_newValue);

	}


	public void OnBtnSelect_Pause()
	{

		// Pausing is ignored once the hero has died or cleared the stage.
		if(PlayManager.instance.hero.IsDie() == true || PlayManager.instance.hero.IsClear() == true)
		{
			return;
		}
		// 버튼 꺼줌
		PlayManager.instance.joyStick.SetActive(false);

		PopupUtil.LoadPopup(prefPausePopup);
	}
}
