/*
 * Runs the options popup: sound toggles, tilt mode, language, achievements, coupon redemption and
 * cloud save and load. Opening the popup binds the toggle buttons to the stored GameOptions. Every
 * toggle or tilt change writes the button states back and saves them at once. Coupon and cloud
 * actions send a request through NetworkAPI and handle the JSON reply in a callback that shows a
 * system popup for each result code. A cloud load that passes its stage check overwrites the local
 * save and sends the game back to the intro.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using SA.Common;

public class GUIOptionCtrl : CommonPopupPanel
{
    public OnOffButtonObject btnFxSound;
    public OnOffButtonObject btnBgm;
    public GameObject[] btnImgGoogle; // 구글 버튼이미지
    public GameObject[] btnImgIOS; // IOS 버튼 이미지

    public Text _couponText; // 쿠폰 인풋
    public Text _accountText; // 계정 표시

    bool isOptionView;

    GameOptions options;
    Coroutine optionOnOffCoroutine;

    public LanguageSettingPanel languageSettingPanel;
    public GameObject couponBox;
    public GameObject couponBtn;

    /// <summary>
    /// One indicator object per tilt mode, indexed by the enum's integer value; only the entry for
    /// the current mode is shown.
    /// </summary>
    public GameObject[] tiltModeList = new GameObject[(int)GameOptions.TILT_MODE.MAX];

    public float expandSize = 100;

    // 계정 표시 처리
    void Update()
    {
        // Runs every frame, so the label always follows the current userID and overwrites whatever
        // Init wrote; a null or empty ID shows a sign-in prompt instead.
        string userID = NetworkAPI.instance.userID;
        if(string.IsNullOrEmpty(userID))
        {
            userID = "Google Play authentication is required";

            this._accountText.text = userID;
        }
        else
        {
            this._accountText.text = "User ID : " + userID;
        }
    }

    void Start()
    {
        if (GameManager.instance.iPhoneX)
        {
            // A sizeDelta of (0, -100) makes the rect 100 units shorter than its anchored size and
            // leaves the width as anchored.
            GetComponent<RectTransform>().sizeDelta = new Vector2(0, -100.0f);
        }

        Init();
    }

    public void Init()
    {
        // Caches the shared options object; SaveOption and LoadOption work through it, and
        // LoadOption refills it if Init has not run yet.
        this.options = GameManager.instance.options;

        isOptionView = false;

        Debug.Log(Application.platform);

        // Android shows the Google button images; every other platform, the editor included, shows
        // the iOS ones.
        for(int i=0; i<this.btnImgGoogle.Length; ++i)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                this.btnImgGoogle[i].SetActive(true);
            }
            else
            {
                this.btnImgGoogle[i].SetActive(false);
            }
        }
        
        for(int i=0; i<this.btnImgIOS.Length; ++i)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                this.btnImgIOS[i].SetActive(false);
            }
            else
            {
                this.btnImgIOS[i].SetActive(true);
            }
        }

        // Update replaces this with its formatted text on the next frame.
        this._accountText.text = NetworkAPI.instance.userID;
    }

    public void DeInit()
    {
        SaveOption();
    }

    void SaveOption()
    {
        // The buttons are the source of these values, so LoadOption must have bound them before
        // this runs.
        options.isFxSoundOn = btnFxSound.isOn;
        options.isBgmOn = btnBgm.isOn;

        options.tiltMode = GameManager.instance.options.tiltMode;
        options.SaveOptions();
    }

    public void SetButtonInteractable(GameOptions.TILT_MODE curMode)
    {
        // Stops at the smaller of the mode count and the array length and skips empty slots, so a
        // short or partly filled array still works.
        for (int i = 0; i < (int)GameOptions.TILT_MODE.MAX && i < this.tiltModeList.Length; ++i)
        {
            if (this.tiltModeList[i] == null) continue;

            if (curMode == (GameOptions.TILT_MODE)i)
            {
                this.tiltModeList[i].SetActive(true);
            }
            else
            {
                this.tiltModeList[i].SetActive(false);
            }
        }
    }

    public override void OpenPopup()
    {
        base.OpenPopup(null);

        // LoadOption then syncs the toggles to the stored values each time the popup opens.
        this.isDontDestroy = true;
        LoadOption();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
    }


    // BGM 버튼 토글
    public void OnBtnSelect_BGM_OnOff(bool enableBG)
    {
        // Applies the change to audio right away, then saves all option values.
        AudioManager.instance.SetEnableBG(enableBG);
        SaveOption();
    }

    // FX 사운드 토글
    public void OnBtnSelect_FX_OnOff(bool enableFX)
    {
        AudioManager.instance.SetEnableFX(enableFX);
        SaveOption();
    }

    // 틸트 모드
    public void OnBtnSelect_TiltSwitch()
    {
        // Moves forward one mode; the last mode before MAX wraps back to DEGREE_0, so with three
        // modes the order is 0, 1, 2, 0.
        if(GameManager.instance.options.tiltMode < GameOptions.TILT_MODE.MAX-1)
        {
            GameManager.instance.options.tiltMode++;
        }
        else
        {
            // 0으로
            GameManager.instance.options.tiltMode = GameOptions.TILT_MODE.DEGREE_0;
        }

        SetButtonInteractable(GameManager.instance.options.tiltMode);

        // The accelerometer is reset only when a PlayManager exists, so the new mode takes effect
        // during play.
        if (PlayManager.instanceEnabled == true)
        {
            PlayManager.instance.InitAccel();
        }
        SaveOption();
    }

    // 언어 변경
    public void OnBtnSelect_LanguageChange()
    {
        this.languageSettingPanel.OpenPopup(null);
    }

    // 업적 보기
    public void OnBtnSelect_Achievement()
    {
        GPGSManager.instance.ShowAchievement();
    }

    // 페이스 북 페이지로 이동
    public void OnBtnSelect_FacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio");
    }

    // 다운로드 페이지로 이동
    public void OnBtnSelect_MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER"); 
    }

    public void OnBtnSelect_CouponInput()
    {
        
        
            // Sends the typed text as it is; the reply arrives in OnCouponReward.
            NetworkAPI.instance.GetCouponReward(this._couponText.text, OnCouponReward);
        
    }

    public void OnCouponReward(bool isSuccess, string resJson)
    {
        Debug.Log(resJson);
        // A reply that is not a JSON object is reported as an invalid coupon.
        Dictionary<string, object> data = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
        if(data == null)
        {
            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err02")); // 유효하지 않은 쿠폰
            return;
        }

        // Missing or null fields fall back to success false, detail 4 and item "0", so a sparse
        // reply ends in a detail-4 message.
        bool success = (!data.ContainsKey("success") || data["success"] == null) ? false: (bool)data["success"];
        int detail = (!data.ContainsKey("detail") || data["detail"] == null) ? 4 : System.Convert.ToInt32(data["detail"]);
        string item = (!data.ContainsKey("item") || data["item"] == null) ? "0" : data["item"].ToString();
        if (success == true)
        {
            switch (detail)
            {
                case 0:
                    // Only detail 0 on success grants a reward. The item value is read as a fish
                    // count: item "500" adds 500 fish, saves them, refreshes the top bar and puts
                    // 500 in place of {1} in the message. Convert.ToInt32 throws on non-numeric
                    // item text.
                    int fish = System.Convert.ToInt32(item);
                    DataManager.instance.userData.fish.AddAmount(fish);
                    DataManager.instance.userData.fish.Save();
                    ButtonInfo.instance.top.UpdateTopValueAll();
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_complete_description").Replace("{1}", fish.ToString())); // 쿠폰 사용완료
                    break;
                case 1:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err03"));
                    break;
                case 2:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err03")); // 이미 
                    break;
                case 3:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err02"));
                    break;
                case 4:
                    GameManager.instance.LoadSystemPopup("Invalid Coupon!(4)");
                    break;
            }
        }
        else
        {
            // Detail codes outside 0 to 4 match no case and show nothing, on either branch.
            switch (detail)
            {
                case 0:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err02")); // not redeemed
                    break;
                case 1:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err03"));
                    break;
                case 2:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err03")); // 이미 
                    break;
                case 3:
                    GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("coupon_err02"));
                    break;
                case 4:
                    GameManager.instance.LoadSystemPopup("Invalid Coupon!(4)");
                    break;
            }
        }
    }
    public void OnBtnSelect_CloudSave()
    {
        // When not signed in to Google Play, this only starts the connection; the user must press
        // again once connected.
        if(!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
            return;
        }

        // The upload runs only if the user confirms, through _SaveData and then OnSaveData.
        GameManager.instance.LoadYesOrNoPopup(TextLocalization.GetLocalText("SAVE_UPLOAD"), TextLocalization.GetLocalText("WARNING_SAVE_UPLOAD"), _SaveData);
    }

    public void _SaveData()
    {
        NetworkAPI.instance.SaveData(this.OnSaveData);
    }

    public void OnBtnSelect_CloudLoad()
    {

        if (!GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayConnection.Instance.Connect();
            return;
        }

        GameManager.instance.LoadYesOrNoPopup(TextLocalization.GetLocalText("SAVE_DOWNLOAD"), TextLocalization.GetLocalText("WARNING_SAVE_DOWNLOAD"), _LoadData);
    }

    public void _LoadData()
    {
        NetworkAPI.instance.LoadData(this.OnLoadData);
    }

    public void OnSaveData(bool isSuccess, string resJson)
    {
        // An unparseable reply shows the raw response text.
        Dictionary<string, object> data = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
        if(data == null)
        {
            GameManager.instance.LoadSystemPopup("Save Faield! : " + resJson);
            return;
        }

        // Both success and info must be present and non-null; otherwise a generic connection
        // failure is shown.
        if (data.ContainsKey("success") && data.ContainsKey("info") && data["success"] != null && data["info"] != null)
        {
            bool isSucc = (bool)data["success"];
            int info = System.Convert.ToInt32(data["info"]);

            if(isSucc == true)
            {
                // On success, info 0 and info 1 both count as a finished upload. Info 2 shows a
                // connection failure with the code appended, and any other code an unknown error.
                switch(info)
                {
                    case 0:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SUCC_SAVE_UPLOAD"));
                        break;
                    case 1:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SUCC_SAVE_UPLOAD"));
                        break;
                    case 2:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL") + data["info"]);
                        break;
                    default:
                        GameManager.instance.LoadSystemPopup("Unknown Error! : " + data["info"]);
                        break;
                }
            }
            else
            {
                switch (info)
                {
                    case 0:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL") + data["info"]);
                        break;
                    case 1:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL") + data["info"]);
                        break;
                    case 2:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL") + data["info"]);
                        break;
                    default:
                        GameManager.instance.LoadSystemPopup("Unknown Error! : " + data["info"]);
                        break;
                }
            }
        }
        else
        {
            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL"));
        }
    }

    public void OnLoadData(bool isSuccess, string resJson)
    {
        Dictionary<string, object> data = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
        if(data == null)
        {
            GameManager.instance.LoadSystemPopup("Load Failed! : " + resJson);
            return;
        }
        if (data.ContainsKey("success") && data.ContainsKey("info") && data["success"] != null && data["info"] != null)
        {
            bool isSucc = (bool)data["success"];
            int info = System.Convert.ToInt32(data["info"]);

            if (isSucc == true)
            {
                switch (info)
                {
                    case 0:

                        // 성공시 검증을 추가한다.
                        // Base64로 인코딩 된 문자열을 확인한다.
                        string resData = data.ContainsKey("detail") ? data["detail"] as string : null;
                        if(string.IsNullOrEmpty(resData))
                        {
                            return;
                        }
                        // Convert.FromBase64String throws a FormatException on text that is not
                        // valid Base64. The decoded bytes are written to a cache row first, so
                        // they can be read and checked before the real save is touched.
                        byte[] decodeByte = Convert.FromBase64String(resData);
                        Util.ES2SaveRow("save_cache_data", decodeByte);

                        int cache_cleared_stage = Util.ES2Load<int>("save_cache_data", "cleared_stage_no");
                        long cache_save_time = Util.ES2Load<long>("save_cache_data", "last_save_time", 0);


                        // The cloud save is accepted only if its cleared stage is at least the
                        // local one. Cloud 12 against local 15 is refused; 15 against 15 is
                        // accepted and copied over save_data.
                        if (cache_cleared_stage >= DataManager.instance.userData.cleared_stage_no.GetValue())
                        {
                            Util.ES2SaveRow("save_data", decodeByte);
                            // OnLoadComplete runs from this popup: it closes the panel and
                            // restarts from the intro, so the replaced save is the one in use.
                            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SUCC_SAVE_DOWNLOAD"), OnLoadComplete);
                        }
                        else
                        {
                            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SERVERDATA_LOAD_FAIL"));
                        }

                        break;
                    case 1:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("DATA_LOAD"));
                        break;
                    case 2:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("NO_SERVER_DATA"));
                        break;
                    default:
                        GameManager.instance.LoadSystemPopup("Unkown Error! : " + data["info"]);
                        break;
                }
            }
            else
            {
                switch (info)
                {
                    case 0:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SERVERDATA_LOAD_FAIL"));
                        break;
                    case 1:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("DATA_LOAD"));
                        break;
                    case 2:
                        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("NO_SERVER_DATA"));
                        break;
                    default:
                        GameManager.instance.LoadSystemPopup("Unkown Error! : " + data["info"]);
                        break;
                }
            }
        }
        else
        {
            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("CONNECT_FAIL"));
        }
    }

    public void OnLoadComplete()
    {
        ClosePopup();
        GameManager.instance.GoBackToIntro();
    }

    void LoadOption()
    {
        // Refills the cached options if Init has not run yet.
        if(this.options == null)
        {
            this.options = GameManager.instance.options;
        }
        // Binds each toggle to its stored value and change handler, so later presses save through
        // SaveOption.
        btnFxSound.SetButton(options.isFxSoundOn, OnBtnSelect_FX_OnOff);
        btnBgm.SetButton(options.isBgmOn, OnBtnSelect_BGM_OnOff);

        SetButtonInteractable(GameManager.instance.options.tiltMode);
    }
}
