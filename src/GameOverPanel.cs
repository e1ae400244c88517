/*
 * Shows the game-over screen for a failed stage. Awake hides the panel and the ice effect and
 * locks the cancel key. Start picks language-specific button art and runs a timed sequence that
 * records the stage result, reveals the ice effect and then the panel. Continuing costs 20 fish:
 * the button checks the balance, and a confirm popup calls ReviveGame, which takes the fish,
 * restores the camera, revives the hero and plays the close animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : GameEndPanel
{
    public GameObject panel;
    public Animator iceEffect;
    public Text continueFish;

    public Image[] imgBtn;
    public Sprite[] sprBtn;
    public Sprite[] sprBtnKR;

    #region 초기화
    void Awake()
    {
        this.dataManager = DataManager.instance;

        this.panel.SetActive(false);
        this.iceEffect.gameObject.SetActive(false);

        // 닫기 버튼 처리
        SetCancelKeyLock(true);
        // The back key stays locked until OpenComplete unlocks it.
        cancelKeyOverride = OnBtnSelect_GoBack;
    }

    // Use this for initialization
    void Start()
    {
        if (TextLocalization.GetCurLanguage() == TextLocalization.LANGUAGE_CODE.KR)
        {
            for (int i = 0; i < this.imgBtn.Length; i++)
            {
                // The Korean sprite array is read at the same indices, so both sprite arrays must
                // be at least as long as imgBtn.
                this.imgBtn[i].sprite = this.sprBtnKR[i];
            }
        }
        else
        {
            for (int i = 0; i < this.imgBtn.Length; i++)
            {
                this.imgBtn[i].sprite = this.sprBtn[i];
            }
        }

        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = Vector2.zero;

        StartCoroutine(LazyStarter());
    }
    #endregion

    public override void OpenPopup(object param1 = null)
    {
        this.isActive = true;
    }

    public override void ClosePopup()
    {
        this.isActive = false;
        // Closing is animated: isActive is cleared, then both animators get a Close trigger.
        this.panel.GetComponent<Animator>().SetTrigger("Close");
        this.iceEffect.SetTrigger("Close");
    }

    public override void ClosePopup(bool isDestroy)
    {
        ClosePopup();
    }

    // 열기 완료시 처리
    public override void OpenComplete()
    {
        SetCancelKeyLock(false);

        // The stage-skip popup opens only for an uncleared stage whose retry count is positive and
        // an exact multiple of 999999 plus the current field number.
        if(Global.instance.curStageRecordData != null && 
            !Global.instance.curStageRecordData.isClear && 
            Global.instance.curStageRecordData.retryCount > 0 &&
            Global.instance.curStageRecordData.retryCount % (999999 + Global.instance.currentFieldNo) == 0)
        {
            GameObject prefab = Resources.Load<GameObject>("UI/Panel_AD_Stage_Skip");
            GameObject skipPanel = PopupUtil.LoadPopup(prefab);
            Util.SetTopCanvas(skipPanel);
        }
    }

    // 닫기 완료시 처리
    public override void CloseComplete()
    {
        base.CloseComplete();
    }

    // 컨테이너에게 넘기기 위한 함수들
    public void PopupOpenComplete()
    {
        // Public wrappers, so the open and close completion steps can be invoked from outside the
        // class.
        OpenComplete();
    }

    public void PopupCloseComplete()
    {
        CloseComplete();
    }

    IEnumerator LazyStarter()
    {
        SettingData();

        // Timeline: the data is recorded at once, the ice effect appears after 1.4 seconds and the
        // panel after 1.9 seconds in total.
        yield return new WaitForSeconds(1.4f);

        this.iceEffect.gameObject.SetActive(true);

        

        yield return new WaitForSeconds(0.5f);

        if(this.continueFish != null)
        {
            // Shows the fixed continue cost of 20, the same amount that is checked and taken in
            // the continue flow.
            this.continueFish.text = string.Format("{0}", 20);
        }

        AudioManager.instance.Play("SOUND_BG_GAMEOVER");

        this.panel.SetActive(true);
    }

    protected override void SettingData()
    {
        // Skips all recording when the data managers are not ready.
        if (DataManager.instance == null || DataManager.instance.stageDataManager == null) return;

        base.SettingData();

        if (GameManager.instance.gameMode == GameManager.GAME_MODE.NORMAL)
        {
            // Only normal mode records the last played stage and field, stores the stage record
            // and saves it.
            dataManager.userData.stageRecord.lastPlayStageKey = Global.instance.curStage.stage_key;
            dataManager.userData.stageRecord.lastPlayFieldNo = Global.instance.curStage.field_no;

            dataManager.userData.stageRecord.SetStageRecord(Global.instance.curStage.stage_key, Global.instance.curStageRecordData);
            dataManager.userData.stageRecord.Save();
        }
    }

    public void OnBtnSelect_ContinueGame()
    {
        // With fewer than 20 fish, the user only sees a message and no confirm popup opens.
        if (DataManager.instance.userData.fish.GetAmount() < 20)
        {
            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("POP_FISH_DESC"));
            return;
        }

        this.PopupContinue();
    }

    void PopupContinue()
    {
        GameObject prefab = Resources.Load<GameObject>("PopupPrefab/Popup_Default");
        GameObject continuePopup = PopupUtil.LoadPopup(prefab, TextLocalization.GetLocalText("OK"), ReviveGame, TextLocalization.GetLocalText("CANCEL"), CloseContinuePopup);
        Util.SetTopCanvas(continuePopup);

        PopupUtil.SetPopupContents(continuePopup, null, string.Format(TextLocalization.GetLocalText("POP_CONTINUE"), 20));
    }

    public void CloseContinuePopup(CommonPopup popup)
    {
        popup.OnCloseAction();
    }

    public void OnBtnSelect_Store()
    {
    }


    // 게임 리시작 
    void ReviveGame(CommonPopup popup)
    {
        popup.OnCloseAction();

        // The 20 fish are taken only here, after confirmation, and saved at once.
        DataManager.instance.userData.fish.AddAmount(-20);
        DataManager.instance.userData.fish.Save();

        // 카메라 흑백 효과 해제
        if (PlayManager.instance.zimmyZip != null)
        {
            PlayManager.instance.zimmyZip.GetComponent<CameraWork>().SetGrayScale(false);
        }


        PlayManager.instance.hero.Revive();
        ClosePopup();


        AnalyticsManager.instance.SendEvent("StoryPlay", "Revive", Global.instance.curStage.stage_name);
    }
}
