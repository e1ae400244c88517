using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// PlayScene에서 전반적인 관리를 하는 메니저입니다.
/// PlayScene 준비 후에 스테이지 종류에 따라 게임을 초기화하고 시작합니다.
/// </summary>
public class PlayManager : CommonSceneManager
{
    private static PlayManager _instance = null;

    public MapManager mapManager;

    public GameObject curHero;

    [HideInInspector]
    public Hero hero;

    public HeroLoader heroLoader;

    public string curStageName;

    public enum STATE
    {
        READY,
        PLAY,
        GAME_OVER,
        STAGE_CLEAR,
    }
    public STATE gameState = STATE.READY;

    Vector3 playerLastPosition;

    public GameObject prefStageClearPanel;
    public GameObject prefGameOverPanel;
    public GameObject prefStartCountPanel;

    public GameObject zimmyZip;

    private DataManager dataManager;


    // ### 맵 타입에 대한 구분
    public STAGE_KIND stageKind;

    // Bonus Stage매니져
    [HideInInspector]
    public BonusGameManager bonusGameManager;

    public GameObject joyStick;

    public float heroStartPosY = -2.5f;
    #region LocalVariables
    #endregion

    // some data storages & stat info
    [HideInInspector]
    public List<StarFish> starFishs = new List<StarFish>();

    [HideInInspector]
    public List<SwordFish> swordFishs = new List<SwordFish>();

    [HideInInspector]
    public List<Octopus> octopuses = new List<Octopus>();

    public Vector3 initAccel;
    public Vector3 maxAccel;


    // stage play data
    ObscuredInt gameScore = 0;
    ObscuredInt distanceScore = 0;
    ObscuredInt raceScore = 0;
    ObscuredInt fishScore = 0;
    [HideInInspector]
    public ObscuredFloat playTime = 0;
    ObscuredInt bonusMarkRemainCount = 0;
    ObscuredInt bonusMarkMaxCount = 0;
    ObscuredInt bonusMarkFailedCount = 0;
    ObscuredInt bonusMarkSuccessCount = 0;

    [HideInInspector]
    public int goalNumber;

    private bool isRelayGame;

    [HideInInspector]
    public float relayGameDistance;

    public float maxHorizontalScope = 15f;
    public float maxHorizontalScopeTurtle = 3f;

    // ### property
    public static PlayManager instance
    {
        get
        {
            if (_instance == null)
            {
                EFDebug.Log("PlayManager is null!");
            }

            return _instance;
        }
    }

    public static bool instanceEnabled
    {
        get { return _instance != null; }
    }
    #region LocalFunctions

    /// <summary>
    /// Monobehavior 메소드로 PlayManager GameObject가 Awake 되면 가장 먼저 수행된다.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        AudioManager.instance.Init();

        // 게임이 종료될때까지는 슬립이 작동하지 않도록 한다. 
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        Global.instance.isSceneTestMode = false;
        // ### test data settings
        GameSceneManager.TYPE type = GameSceneManager.GetCurrentScene();

        if (Global.instance.isSceneTestMode == true)
        {
            switch (Global.instance.testSceneName)
            {
                case "SceneBonusGame":
                    Global.instance.curStage = new StageData(0, 1001, GameManager.GAME_MODE.STORY, null);
                    Global.instance.curStage.fileName = curStageName;
                    break;
                case "SceneBossTest1":
                    Global.instance.curStage = new StageData(0, 601, GameManager.GAME_MODE.STORY, null);
                    break;
            }
        }

        if (Global.instance.curStage == null)
        {
            switch (GameSceneManager.GetCurrentSceneName())
            {
                case "SceneBossLobster":
                    Global.instance.curStage = new StageData(0, 201, GameManager.GAME_MODE.STORY, null);
                    break;
                case "SceneBossShark":
                    Global.instance.curStage = new StageData(0, 101, GameManager.GAME_MODE.STORY, null);
                    break;
                default:
                    // ### 디폴트 스테이지
                    Global.instance.curStage = new StageData(1, 0, GameManager.GAME_MODE.STORY, curStageName);
                    break;
            }
        }
        // ### test data settings end

        GameSceneManager.SetFadeInEndCallBack(ReadyAndStartGame);

        // 스테이지 종류에 따른 초기화
        if (Global.instance.curStage != null)
        {
            switch (Global.instance.curStage.stage_kind)
            {
                case STAGE_KIND.BONUS_STAGE:
                    stageKind = Global.instance.curStage.stage_kind;
                    break;
                default:
                    stageKind = STAGE_KIND.NORMAL_STAGE;
                    break;
            }
        }

        Global.instance.curStageRecordData = null;
        InitAccel();
        goalNumber = 0;
    }

    /// <summary>
    /// Unity가 제공하는 Monobehavior 형 함수로 return 타입이 void인,
    /// start는 awake 호출 후에 호출되는 함수이다. 의존성이 있는 함수가 awake에 있다면
    /// start에서 코드를 작성하는 것이 적합할 것이다.
    /// </summary>
    void Start()
    {
        AudioManager.instance.StopBG(false);
        GameManager.instance.LockScreenClear();
        InitCommonSetting();
        InitStoryMode();


        // 준비가 완료될때까지 Pause 버튼을 Disable 한다.
        if (IndicatorInfo.instanceEnabled)
        {
            IndicatorInfo.instance.pauseBtn.interactable = false;
        }

        if (GameSceneManager.GetPreviewScene() == GameSceneManager.TYPE.NONE)
        {
            ReadyAndStartGame();
        }
        else
        {
            GameSceneManager.SceneReady();
        }
    }

    public void InitAccel()
    {
        initAccel = Input.acceleration;
#if UNITY_EDITOR
        initAccel.x = 0;
        playerLastPosition = new Vector3(0f, heroStartPosY, 0f);
#else
        initAccel.x = 0;
        playerLastPosition = new Vector3(0f, heroStartPosY, 0f);
#endif
        // 사용자 옵션에 따른 초기 기울이기 세팅
        // 기기별로 선택할 때마다 초기화 하여야한다.
        switch (GameManager.instance.options.tiltMode)
        {
            case GameOptions.TILT_MODE.DEGREE_0:
                initAccel.y = 0f;
                break;

            case GameOptions.TILT_MODE.DEGREE_15:
                initAccel.y = -Mathf.Sin(Mathf.Deg2Rad * 15);
                break;

            case GameOptions.TILT_MODE.DEGREE_30:
                initAccel.y = -Mathf.Sin(Mathf.Deg2Rad * 30);
                break;

            case GameOptions.TILT_MODE.DEGREE_45:
                initAccel.y = -Mathf.Sin(Mathf.Deg2Rad * 45);
                break;
            default:
                initAccel.y = -Mathf.Sin(Mathf.Deg2Rad * 15);
                break;
        }
    }

    /// <summary>
    /// play state시 게임 매니저와 히어로에대한 세팅 초기화
    /// play state는 씬이 로드되어 READY 상태가되면 수행한다.
    /// </summary>
    public void InitCommonSetting()
    {
        if (IndicatorInfo.instanceEnabled)
        {
            // ### 인디케이터 보드에 보여지는 기능들의 모드를 변경한다.(로드되는 메니저를 변경한다)
            IndicatorInfo.instance.SetMode(GameManager.instance.gameMode);
        }

        dataManager = DataManager.instance;

        playTime = 0;

        if (heroLoader.loadedHero != null)
        {
            curHero = heroLoader.loadedHero;
            hero = curHero.GetComponent<Hero>();

            heroPositionInit();
        }

        SetGameStatus(STATE.READY);
    }

    /// <summary>
    /// Hero의 포지션을 init시 셋팅한다.
    /// </summary>
    public void heroPositionInit()
    {
        hero.transform.position = new Vector3(playerLastPosition.x, heroStartPosY, 0f);
    }

    /// <summary>
    /// 다음 스테이지 로드
    /// </summary>
    public bool NextStageLoad()
    {
        int fieldNo = Global.instance.nextFieldNo;
        int stageKey = Global.instance.nextStageKey;

        StageData stageData = DataManager.instance.stageDataManager.GetData(stageKey);
        if (stageData == null)
        {
            return false;
        }

        Global.instance.currentFieldNo = fieldNo;
        Global.instance.curStage = stageData;

        StageMapManager.curStageData = Global.instance.curStage;
        StageMapManager.curStageRecord = DataManager.instance.userData.stageRecord.GetStageRecord(stageKey);

        StageMapManager.instance.LoadStageMapData(Global.instance.curStage);

        return true;
    }

    public void RelayStartGame()
    {
        hero.transform.SetParent(heroLoader.transform);
        relayGameDistance = hero.transform.position.y;

        if (Global.instance.curStage != null)
        {
            switch (Global.instance.curStage.stage_kind)
            {
                case STAGE_KIND.BONUS_STAGE:
                    stageKind = Global.instance.curStage.stage_kind;
                    break;
                default:
                    stageKind = STAGE_KIND.NORMAL_STAGE;
                    break;
            }
        }

        mapManager.Init();
        isRelayGame = true;

        Global.instance.curStageRecordData = null;
        goalNumber = 0;
        GameManager.instance.LockScreenClear();
        InitCommonSetting();
        InitStoryMode();

        if (GameSceneManager.GetPreviewScene() == GameSceneManager.TYPE.NONE)
        {
            ReadyAndStartGame();
        }
        else
        {
            GameSceneManager.SceneReady();
        }
    }

    /// <summary>
    /// 스토리 모드일때 초기화 메소드
    /// </summary>
    public bool InitStoryMode()
    {
        if (GameManager.instance.gameMode != GameManager.GAME_MODE.STORY)
        {
            return false;
        }

        if (dataManager != null)
        {
            if (Global.instance.curStage != null)
            {
                dataManager.userData.stageRecord.lastPlayStageKey = Global.instance.curStage.stage_key;
                dataManager.userData.stageRecord.lastPlayFieldNo = Global.instance.curStage.field_no;

                Global.instance.curStageRecordData = dataManager.userData.stageRecord.GetStageRecord(Global.instance.curStage.stage_key);
                if (Global.instance.curStageRecordData == null)
                {
                    Global.instance.curStageRecordData = DataManager.instance.userData.stageRecord.SetStageRecord(
                        Global.instance.curStage.stage_key, new StageRecordData()
                        );
                }

                if (!Global.instance.curStageRecordData.isClear)
                {
                    Global.instance.curStageRecordData.retryCount++;
                }

            }
        }



        SetGameScore(0);
        SetFishCount(0);

        if (IndicatorInfo.instanceEnabled)
        {
            if (IndicatorInfo.instance.fishScoreManager != null)
            {
                IndicatorInfo.instance.fishScoreManager.Init();
            }
        }


        bonusMarkRemainCount = 0;

        if (mapManager != null)
        {
            mapManager.MapLoad(isRelayGame);
            hero.ClearCurrentObject();
        }

        if (stageKind == STAGE_KIND.NORMAL_STAGE)
        {
            if (IndicatorInfo.instanceEnabled)
            {
                if (IndicatorInfo.instance.remainTimeText != null)
                {
                    IndicatorInfo.instance.remainTimeText.text = GetPlayTimeString();
                }
            }
        }

        if (Global.instance.curStage != null)
        {
            AnalyticsManager.instance.SendEvent("StoryPlay", "PlayStage", Global.instance.curStage.stage_name);
        }
        return true;
    }

    /// <summary>
    /// 시작할 때 한번 
    /// </summary>
    public void ReadyAndStartGame()
    {
        if (TutorialStart())
        {
            return;
        }

        if (GameSceneManager.GetCurrentScene() == GameSceneManager.TYPE.PLAY_GAME)
        {
            if (GameManager.instance.LoadBatchProcess())
            {
                Batch.instance.AddCommand(Batch.CommandType.WAIT_FOR_END_OF_FRAME);
                if (Global.instance.currentStageKey == 1)
                {
                    Batch.instance.AddCommand(Batch.CommandType.TUTORIAL_TILT);
                }
                Batch.instance.AddCommand(Batch.CommandType.COUNTDOWN_ANI);
                Batch.instance.RunCommand();
            }
        }
        else
        {
            StartGame();
        }
    }

    public bool TutorialStart()
    {
        return false;
    }

    /// <summary>
    /// 첫 스테이지에서 기울이기 튜토리얼을 보여준다.
    /// </summary>
    public bool TutorialTiltView()
    {
        if (stageKind == STAGE_KIND.NORMAL_STAGE && Global.instance.curStage.stage_key == 1)
        {
            GameObject tutorial = Instantiate(Resources.Load<GameObject>("Tutorial/Tutorial_Tilt"));
            if (tutorial != null)
            {
                tutorial.transform.SetParent(Util.GetTopCanvas());
                tutorial.transform.localScale = Vector3.one;
                tutorial.transform.localPosition = Vector3.zero;

                SkeletonAnimation skeletonAnimation = tutorial.transform.Find("SkeletonRenderer").GetComponent<SkeletonAnimation>();
                skeletonAnimation.state.Complete += delegate (TrackEntry trackEntry) { };
                return true;
            }
        }

        return false;
    }

    public void CountGame()
    {
        if (GameManager.instance.options.tiltMode == GameOptions.TILT_MODE.JOYSTICK)
        {
            instance.joyStick.SetActive(true);
        }
        else
        {
            instance.joyStick.SetActive(false);
        }

        PopupUtil.LoadPopup(prefStartCountPanel);
    }

    /// <summary>
    /// 게임 실제 시작시 호출한다.
    /// </summary>
    public void StartGame()
    {
        Time.timeScale = 1f;
        PopupUtil.panelCount = 0;

        SetGameStatus(STATE.PLAY);

        if (GameManager.instance.options.tiltMode == GameOptions.TILT_MODE.JOYSTICK)
        {
            instance.joyStick.SetActive(true);
        }
        else
        {
            instance.joyStick.SetActive(false);
        }

        hero.LoadHeroData();
        hero.GoHero();

        if (IndicatorInfo.instanceEnabled)
        {
            if (IndicatorInfo.instance.remainTimeText != null)
            {
                IndicatorInfo.instance.remainTimeText.text = GetPlayTimeString();
            }
        }

        switch (stageKind)
        {
            case STAGE_KIND.BONUS_STAGE:
                if (bonusGameManager != null)
                {
                    bonusGameManager.StartGame();
                }
                else
                {
                    GameObject obj = GameObject.Find("SceneManager");
                    if (obj != null)
                    {
                        obj.GetComponent<BonusGameManager>().StartGame();
                    }
                }
                break;
            case STAGE_KIND.NONE:
                break;
            default:
                break;
        }
    }

    bool playingBgm = false;

    /// <summary>
    /// 게임 플레이 상황에 따른 BGM
    /// </summary>
    private void PlayBGM()
    {
        if (playingBgm)
        {
            AudioManager.instance.BgmVolumeResume();
            return;
        }

        int no = Random.Range(1, 3);
        AudioManager.instance.Play("SOUND_BG_INGAME_" + no);
        playingBgm = true;
    }

    /// <summary>
    /// 플레이 타임 VS UI
    /// </summary>
    Coroutine indicatorUpdateCoroutine;

    public void StopIndicator()
    {
        if (indicatorUpdateCoroutine != null)
        {
            StopCoroutine(indicatorUpdateCoroutine);
        }
    }

    public void ResumeIndicator()
    {
        if (indicatorUpdateCoroutine != null)
        {
            StopCoroutine(indicatorUpdateCoroutine);
        }

        indicatorUpdateCoroutine = StartCoroutine(IndicatorUpdater(GameManager.instance.gameMode));
    }

    IEnumerator IndicatorUpdater(GameManager.GAME_MODE _gameMode)
    {
        WaitForEndOfFrame loopDelay = new WaitForEndOfFrame();

        while (true)
        {
            switch (_gameMode)
            {
                case GameManager.GAME_MODE.STORY:
                    RemainTimeUpdate();
                    break;
                default:
                    yield break;
            }

            yield return loopDelay;
        }
    }

    /// <summary>
    /// 진행 시간을 업데이트한다.
    /// </summary>
    void RemainTimeUpdate()
    {
        if (GameManager.instance.gameMode != GameManager.GAME_MODE.STORY)
        {
            return;
        }

        if (GameManager.instance.isGamePause)
        {
            return;
        }

        if (gameState != STATE.PLAY)
        {
            return;
        }

        playTime += Time.deltaTime;

        if (IndicatorInfo.instanceEnabled)
        {
            if (IndicatorInfo.instance.remainTimeText != null)
            {
                IndicatorInfo.instance.remainTimeText.text = GetPlayTimeString();
            }
        }
    }

    /// <summary>
    /// 플레이 시간을 보여지는 포맷에 맞게 출력
    /// </summary>
    /// <returns></returns>
    private string GetPlayTimeString()
    {
        float progress = playTime - (int)playTime;

        return string.Format("{0:00}.{1:0}", (int)playTime, (int)(progress * 10));
    }

    /// <summary>
    /// 게임 스코어에 대한 초기화 set
    /// </summary>
    public void SetGameScore(int val)
    {
        gameScore = val;
        if (IndicatorInfo.instanceEnabled)
        {
            if (IndicatorInfo.instance.gameScoreText != null)
            {
                IndicatorInfo.instance.gameScoreText.text = "0";
            }
        }
    }
    public int GetGameScore()
    {
        return gameScore;
    }

    public void ResetBonusMarkCount()
    {
        bonusMarkRemainCount = 0;
    }
    public void AddBonusMarkCount()
    {
        bonusMarkRemainCount++;
    }
    public int GetBonusMarkRemainCount()
    {
        return bonusMarkRemainCount;
    }

    public int GetBonusMarkSuccessCount()
    {
        return bonusMarkSuccessCount;
    }

    public void InitBonusCount()
    {
    }

    public void AddBonusSuccessCount()
    {
        bonusMarkRemainCount--;
        bonusMarkSuccessCount++;
    }

    public void AddBonusFailedCount()
    {
        bonusMarkFailedCount++;
    }

    // 게임 스코어
    public void AddGameScore(int val)
    {
        if (GameManager.instance.gameMode == GameManager.GAME_MODE.STORY)
        {
            AddBonusSuccessCount();
        }

        gameScore += val;
    }

    private int MakeRaceScore(float distance, int bonusScore)
    {
        return (int)(distance * 10) + bonusScore;
    }

    // 물고기 카운트
    public void SetFishCount(int val)
    {
        fishScore = val;
    }
    public int GetFishCount()
    {
        return fishScore;
    }
    public void AddFishCount()
    {
        fishScore++;

        if (IndicatorInfo.instanceEnabled)
        {
            if (IndicatorInfo.instance.fishScoreManager != null)
            {
                IndicatorInfo.instance.fishScoreManager.AddFishScore();
            }
        }
    }

    /// <summary>
    /// 히어로가 뭔가를 밟을때 발동시킨다.
    /// </summary>
    public void OnTrampleHero()
    {
        foreach (var e in starFishs)
        {
            if (e.ani.enabled)
            {
                e.OnTrampleHero();
            }
        }

        foreach (var e in swordFishs)
        {
            e.OnTrampleHero();
        }

        foreach (var e in octopuses)
        {
            if (e.ani.enabled)
            {
                e.OnTrampleHero();
            }
        }
    }

    // 몬스터 스킬에 의한 레디 모션에 대한 함수. 
    public void ReadyVillian()
    {
        foreach (var e in swordFishs)
        {
            e.Ready();
        }
    }

    public STATE GetGameStatus()
    {
        return gameState;
    }

    public void SetGameStatus(STATE status)
    {
        if (gameState == status)
        {
            return;
        }

        switch (status)
        {
            case STATE.READY:
                if (IndicatorInfo.instanceEnabled)
                {
                    IndicatorInfo.instance.pauseBtn.interactable = false;
                }

                break;

            case STATE.PLAY:

                if (IndicatorInfo.instanceEnabled)
                {
                    IndicatorInfo.instance.pauseBtn.interactable = true;
                }

                GameManager.instance.isPlaying = true;
                PlayBGM();
                zimmyZip.GetComponent<BoxCollider2D>().enabled = true;

                break;

            case STATE.GAME_OVER:

                if (indicatorUpdateCoroutine != null)
                {
                    StopCoroutine(indicatorUpdateCoroutine);
                }

                GameOver();
                if (IndicatorInfo.instanceEnabled)
                {
                    IndicatorInfo.instance.pauseBtn.interactable = false;
                }

                zimmyZip.GetComponent<BoxCollider2D>().enabled = false;

                break;

            case STATE.STAGE_CLEAR:

                if (indicatorUpdateCoroutine != null)
                {
                    StopCoroutine(indicatorUpdateCoroutine);
                }

                if (IndicatorInfo.instanceEnabled)
                {
                    IndicatorInfo.instance.pauseBtn.interactable = false;
                }

                GameClear();
                zimmyZip.GetComponent<BoxCollider2D>().enabled = false;

                break;
            default:

                break;
        }

        gameState = status;
    }

    /// <summary>
    /// 게임 오버시 기록을 하고 게임 오버란 팝업을 출력한다.
    /// </summary>
    public void GameOver()
    {
        GameManager.instance.isPlaying = false;
        instance.joyStick.SetActive(false);
        AudioManager.instance.BgmVolumeSilent();

        if (Global.instance.curStage == null)
        {
            return;
        }

        PopupUtil.LoadPopup(prefGameOverPanel);
        if (zimmyZip != null)
        {
            zimmyZip.GetComponent<CameraWork>().SetGrayScale(true);
        }

        if (GameManager.instance.gameMode == GameManager.GAME_MODE.STORY)
        {
            if (Global.instance.curStage != null)
            {
                AnalyticsManager.instance.SendEvent("StoryPlay", "FailStage", Global.instance.curStage.stage_name);
            }
        }

        if (DataManager.instance.userData.unlock_no_ads == false)
            PlayInterstitialAd(50);
    }

    /// <summary>
    /// 게임 클리어 시 기록을 하고 게임 클리어란 팝업을 출력한다.
    /// </summary>
    public void GameClear()
    {
        GameManager.instance.isPlaying = false;
        instance.joyStick.SetActive(false);
        AudioManager.instance.BgmVolumeSilent();

        if (Global.instance.curStage == null)
        {
            return;
        }

        starFishs.Clear();
        swordFishs.Clear();
        octopuses.Clear();

        switch (GameManager.instance.gameMode)
        {
            case GameManager.GAME_MODE.TIME_ATTACK:
                break;
            case GameManager.GAME_MODE.STORY:
                playerLastPosition = hero.transform.position;

                PopupUtil.LoadPopup(prefStageClearPanel);


                if (Global.instance.curStage != null)
                {
                    AnalyticsManager.instance.SendEvent("StoryPlay", "ClearStage", Global.instance.curStage.stage_name);
                    AnalyticsManager.instance.SendEvent("ClearFish", "Stage" + Global.instance.curStage.stage_name, GetFishCount().ToString());

                    // 마크 획득 체크
                    switch (Global.instance.curStage.stage_key)
                    {
                        case 10: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_10"); break;
                        case 20: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_20"); break;
                        case 30: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_30"); break;
                        case 40: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_40"); break;
                        case 50: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_50"); break;
                        case 60: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_60"); break;
                        case 70: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_70"); break;
                        case 80: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_80"); break;
                        case 90: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_90"); break;
                        case 100: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_100"); break;
                        case 110: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_110"); break;
                        case 120: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_120"); break;
                        case 130: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_130"); break;
                        case 140: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_140"); break;
                        case 150: GameManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_STAGE_150"); break;
                    }
                }

                break;
            default:
                break;
        }

        if (DataManager.instance.userData.unlock_no_ads == false)
            PlayInterstitialAd(35);
    }

    void PlayInterstitialAd(int prob)
    {
        if (Random.Range(0, 100) < prob)
        {
            StartCoroutine(_PlayInterstitialAd());
        }
    }

    IEnumerator _PlayInterstitialAd()
    {
        yield return new WaitForSeconds(3);
        AdsManager.instance.ShowInterstitialAd();
    }

    public int GetTimeScore()
    {
        if (mapManager == null)
        {
            return 9999;
        }
        float mapLength = mapManager.mapLoader.mapLength;
        float heroTimeRate = hero.jumpTimeScale * (mapLength / 10f);
        float remainTime = 4000 - 4000 * (1 - heroTimeRate / playTime);
        int point = (int)remainTime;

        if (point > 4000)
        {
            point = 4000;
        }
        else if (point < 0)
        {
            point = 0;
        }

        return point;
    }

    public void OnWhaleBust()
    {
        hero.whaleBust = true;
        hero.curWhalePower = 2.5f;
        hero.ani.timeScale = 1.5f;
        hero.ani.state.SetAnimation(0, "Jump_Whale", false);
        AudioManager.instance.Play("SOUND_EF_WHALE");
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause == true && GameManager.instance.isGamePause == false && GameManager.instance.isPlaying == true)
        {
            IndicatorInfo.instance.OnBtnSelect_Pause();
        }

        if (pause == false)
        {
            if (Random.Range(0, 100) < 50)
            {
                AdsManager.instance.ShowInterstitialAd();
            }
        }
    }
    #endregion
}
