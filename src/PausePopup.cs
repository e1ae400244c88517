/*
 * Pause menu popup: it keeps its panel hidden until opened, sets button sprites by language, and
 * on opening initialises the option settings. Closing tears those settings down, updates the play
 * joystick, and starts the panel's "Close" animation instead of hiding the panel directly. When
 * opening completes, it may load a stage-skip popup based on the current stage's retry record.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : IngameController
{
    public GameObject panel;

    public GameOptionSetting optionSetting;

    public Image[] imgBtn;

    public Sprite[] sprBtn;
    public Sprite[] sprBtnKR;

    private void Awake()
    {
        panel.SetActive(false);
    }

    private void Start()
    {
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        // Each button image takes the sprite at the same index, so both sprite arrays need at
        // least imgBtn.Length entries or the loop throws.
        if (TextLocalization.GetCurLanguage() == TextLocalization.LANGUAGE_CODE.KR)
        {
            for (int i = 0; i < imgBtn.Length; i++)
            {
                imgBtn[i].sprite = sprBtnKR[i];
            }
        }
        else
        {
            for (int i = 0; i < imgBtn.Length; i++)
            {
                imgBtn[i].sprite = sprBtn[i];
            }
        }
    }

    public override void OpenPopup(object param1 = null)
    {
        isActive = true;

        optionSetting.Init();

        panel.SetActive(true);
    }

    public override void ClosePopup()
    {
        optionSetting.DeInit();

        // The joystick is shown only in joystick tilt mode, so it matches whatever tilt mode the
        // options now hold.
        if (GameManager.instance.options.tiltMode == GameOptions.TILT_MODE.JOYSTICK)
            PlayManager.instance.joyStick.SetActive(true);
        else
            PlayManager.instance.joyStick.SetActive(false);

        isActive = false;

        panel.GetComponent<Animator>().SetTrigger("Close");
    }

    public override void ClosePopup(bool isDestroy)
    {
        ClosePopup();
    }

    public override void OpenComplete()
    {
        if (Global.instance.curStageRecordData != null)
        {
            int skipCondition = 999999 + Global.instance.currentFieldNo;
            // This fires only for an uncleared stage retried at least once whose retry count is an
            // exact multiple of skipCondition.
            if (!Global.instance.curStageRecordData.isClear && Global.instance.curStageRecordData.retryCount > 0 && Global.instance.curStageRecordData.retryCount % skipCondition == 0)
            {
                GameObject gameObj = PopupUtil.LoadPopup(Resources.Load<GameObject>("UI/Panel_AD_Stage_Skip"), null);
                Util.SetTopCanvas(gameObj);
            }
        }
    }

    public override void CloseComplete()
    {
        base.CloseComplete();
    }

    public void PopupOpenComplete()
    {
        OpenComplete();
    }

    public void PopupCloseComplete()
    {
        CloseComplete();
    }

    public void OnBtnSelect_TiltReset()
    {
    }

    public void OnBtnSelect_ContinueGame()
    {
        ClosePopup(true);
    }

    public void OnBtnSelect_ReStart()
    {
        switch (GameManager.instance.gameMode)
        {
            case GameManager.GAME_MODE.STORY:
                // In story mode a failed start check returns without reloading; other modes always
                // reload the current scene.
                if (!StageMapManager.instance.CheckStartCondition(0))
                    return;
                break;
            case GameManager.GAME_MODE.MAX:
                break;
            default:
                break;
        }
        GameSceneManager.LoadScene(GameSceneManager.GetCurrentScene(), null, null);
    }
}
