/*
 * Runs the stage-map screen. Start plays the map music, lets StageMapManager build the scene and
 * adjusts the bottom panel when iPhoneX is set. The stage-pass handler takes the selected stage,
 * may check start conditions, locks the screen and flags whether this is the last open stage. It
 * then starts a coroutine that writes a fixed clear record and queues batch commands to move on
 * the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// StageMapScene 꾸미는 메니저
/// 현재 스탬프 이펙트시 사용중
/// </summary>
public class StageMapSceneManager : CommonSceneManager
{
    // ### Inspector Value ###
    public Transform canvas;
    public HeroCursor heroCursor;
    public GameObject prefLastStageEffect; // 마지막 스테이지 이펙트 
    public GameObject defaultStoryModeStageButton; // 마지막 스테이지 로드.

    public FieldMap fieldMap; // Field Map Data 에서 cell data 들을 deep copy하여 참조. 스테이지 버튼 정보를 효율적으로 표현할 때 사용.

    public GameObject prefComingSoon;

    public Text stageTitleText;
    public GameObject imgLock;
    public RectTransform bottomContents;
    #region LocalFunctions

    // Use this for initialization
    void Start()
    {
        AudioManager.instance.Play("SOUND_BG_ENTERMODE");

        StageMapManager.instance.InitScene();

        if (GameManager.instance.iPhoneX)
        {
            // A sizeDelta of (0, -100) makes the panel 100 units shorter than its anchor span,
            // with width equal to that span.
            bottomContents.sizeDelta = new Vector2(0, -100);
        }
    }

    /// <summary>
    /// freeHeart true skips CheckStartCondition; when the check fails it returns before locking,
    /// but curStage has already been set.
    /// </summary>
    public void OnBtnSelect_StagePassCheat(bool freeHeart)
    {
        Global.instance.curStage = StageMapManager.selectedStageButton.GetStageData();

        int stageKey = Global.instance.curStage.stage_key;

        // 스테이지 통과패스 스테이지에 따른 추가 조건을 체크
        if (freeHeart == false)
        {
            // 새로운 히어로생성으로 인한 체크 추가
            if (StageMapManager.instance.CheckStartCondition(stageKey) == false)
            {
                return;
            }
        }

        // 게임 씬으로 넘어가는 동안에 인풋을 막는다.
        GameManager.instance.LockScreen(true, "stage_pass");

        // isTryLastStage is true only when the skipped stage equals openStageKey; the boss path
        // reads it to decide on MOVE_NEXT_STAGE.
        if (Global.instance.curStage.stage_key == DataManager.instance.userData.stageRecord.openStageKey)
        {
            Global.instance.isTryLastStage = true;
        }
        else
        {
            Global.instance.isTryLastStage = false;
        }

        // The screen stays locked while the coroutine runs; the batch's STAGE_MOVE_COMPLETE (and the
        // boss path below) unlocks it.
        StartCoroutine(StageSkipCoroutine(freeHeart));
    }

    IEnumerator StageSkipCoroutine(bool _isFreeHeart = false)
    {
        DataManager dm = DataManager.instance;
        bool isStageClear = true;

        if(Global.instance.curStage == null)
        {
            yield break;
        }
        // 1. 스테이지 통과 스코어 데이타를 기록한다.
        Global.instance.curStageRecordData = dm.userData.stageRecord.GetStageRecord(Global.instance.curStage.stage_key);
        if (Global.instance.curStageRecordData == null)
        {
            EFDebug.LogError("Global.instance.curStageRecordData is null");
            EFDebug.LogError("StageMapManager.cs::StageSkipCoroutine()");
            // The fresh record is assigned only to Global here and is not stored back into
            // stageRecord.
            Global.instance.curStageRecordData = new StageRecordData();
        }

        dm.userData.stageRecord.lastPlayStageKey = Global.instance.curStage.stage_key;
        dm.userData.stageRecord.lastPlayFieldNo = Global.instance.curStage.field_no;

        // Every skip writes the same result: cleared, zero retries, score 10 and 5 fish.
        Global.instance.curStageRecordData.isClear = true;
        Global.instance.curStageRecordData.retryCount = 0;
        Global.instance.curStageRecordData.score = 10;
        Global.instance.curStageRecordData.totalFish = 5;

        // 2. StageData를 받아와 StageClear 해줌,
        isStageClear = StageMapManager.instance.SetStageClearData();


        // 보스스테이지일 경우 
        switch (Global.instance.curStage.stage_kind)
        {
            // Boss stages run their own batch and exit, so the batch below never runs for them;
            // MOVE_NEXT_STAGE is added only for the last open stage when SetStageClearData
            // returned false.
            case STAGE_KIND.BOSS_STAGE:

                if (GameManager.instance.LoadBatchProcess())
                {
                    Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_END_OF_FRAME);
                    Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_END_OF_FRAME);

                    if (Global.instance.isTryLastStage == true && isStageClear == false)
                    {
                        Batch.instance.AddCommand(Batch.CommandType.MOVE_NEXT_STAGE);
                    }

                    Batch.instance.AddCommand(Batch.CommandType.STAGE_MOVE_COMPLETE);
                    Batch.instance.RunCommand();

                    // The unlock happens only inside this branch, after RunCommand.
                    GameManager.instance.LockScreen(false, "stage_pass");
                }

                yield break;
        }

        if (GameManager.instance.LoadBatchProcess())
        {
            Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_END_OF_FRAME);
            Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_END_OF_FRAME);

            // A true result from SetStageClearData moves to the next field; false moves to the
            // next stage.
            if (isStageClear == true)
            {
                Batch.instance.AddCommand(Batch.CommandType.MOVE_NEXT_FIELD);
            }
            else
            {
                Batch.instance.AddCommand(Batch.CommandType.MOVE_NEXT_STAGE);
            }

            Batch.instance.AddCommand(Batch.CommandType.STAGE_MOVE_COMPLETE);
            Batch.instance.RunCommand();
        }

        yield break;
    }

    public void OnBtnSelect_Test_TutorialView(bool isOn)
    {
        Global.instance.isTutorialTest = isOn;
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            // Random.Range(0, 100) gives 0 to 99 and 50 of those values pass, so each resume shows
            // an ad half the time.
            if (Random.Range(0, 100) < 50)
            {
                AdsManager.instance.ShowInterstitialAd();
            }
        }
    }
    #endregion
}
