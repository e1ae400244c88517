/*
 * Shows the stage-clear result panel. Half a second after Start, SettingData updates the stage
 * record (best fish, one-time ice reward, best score, clear flag, last played stage) and fills the
 * score texts, and the panel is then shown. Its OpenComplete starts a chain of TextUpdater
 * coroutines that move the fish, time and bonus scores into the total, and the cumulative score as
 * well. startValue and resultValue hold each score's start and end, indexed by ScoreType.
 * valueUpdateCoroutine tracks the running count so the go-next, go-back and retry handlers can
 * jump to the final values with OnBtnSelect_QuickPass before they act; those handlers ignore input
 * until OpenComplete has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameClearPanel : GameEndPanel
{
		/// <summary>
		/// Indexes startValue and resultValue; max is the count of real entries (5), used as the
		/// array size and loop bound.
		/// </summary>
		public enum ScoreType 
		{
			FishScore = 0,
			TimeScore,
			BonusScore,
			TotalScore,
			CumulativeScore,
			max,
		}

		public GameObject panel;

		/// <summary>
		/// Set only by OpenComplete and cleared by OpenPopup, so the navigation handlers do nothing
		/// while the panel is still opening.
		/// </summary>
		bool isOpenCompleted = false;

		public Text resultText_FishScore;
		public Text resultText_TimeScore;
		public Text resultText_BonusScore;
		public Text resultText_TotalScore;
		public Text resultText_CumulativeScore;

		public GameObject iceCurrency;
		public GameObject iceIcon;
		
		public GameObject newRecordObj;
    	public Button btnGoNextStage;

		protected Coroutine valueUpdateCoroutine;
		/// <summary>
		/// Values shown before counting; the TotalScore entry is also changed during counting to
		/// hold the running total.
		/// </summary>
		protected int[] startValue = new int[(int)ScoreType.max];
		/// <summary>
		/// Final values: fish, time and bonus end at 0, and total and cumulative end at their new
		/// sums.
		/// </summary>
		protected int[] resultValue = new int[(int)ScoreType.max];
		
		protected int fishUpVal = 0;
		bool isNewRecord = false;
		protected bool isLastStage = true;

		public GameObject imgLock;

		/// <summary>
		/// How far this run's total beats the stored score for the stage, or 0 if it doesn't.
		/// </summary>
		private int cumulative_up_val;

		public GameObject _guiRecommendPref;

		void Awake()
		{
			// The panel stays hidden and its Button stays disabled until ShowStageClearPopup and
			// OpenComplete run; the cancel key is locked and routed to OnBtnSelect_GoBack.
			dataManager = DataManager.instance;

			panel.SetActive(false);
			panel.GetComponent<Button>().enabled = false;
		
			SetCancelKeyLock(true);
			cancelKeyOverride = OnBtnSelect_GoBack;
			
			newRecordObj.SetActive(false);
		}
		
		// Use this for initialization
		void Start ()
		{
			iceCurrency.SetActive(false);
			
			GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			StartCoroutine(LazyStarter());
			
			if (GameManager.instance.iPhoneX)
			{
				// On the iPhoneX flag the panel is made 100 units smaller in height than its
				// anchors.
				panel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -100);
			}
		}
		
		public override void OpenPopup(object param1 = null)
		{
			isActive = true;
			isOpenCompleted = false;
		}
		
		public override void ClosePopup()
		{
			isActive = false;
			panel.GetComponent<Animator>().SetTrigger("Close");
		}

		public override void ClosePopup(bool isDestroy)
		{
			ClosePopup();
		}

		public void OpenRecommendPref()
		{
			// The recommendation popup is offered only after stage keys 10 and 20, and only when
			// GUIRecommendCtrl reports it is available.
			if (Global.instance.curStage.stage_key != 10
			 && Global.instance.curStage.stage_key != 20)
			{
				return;
			}

			if (!GUIRecommendCtrl.IsAvailable()) {
				return;
			}

			PopupUtil.LoadPopup( _guiRecommendPref );
		}
		
		public override void OpenComplete()
		{
			SetCancelKeyLock(false);
			
			isOpenCompleted = true;
			// Starts with FishScore; each TextUpdater starts the next type when it finishes.
			valueUpdateCoroutine = StartCoroutine( TextUpdater(ScoreType.FishScore) );

			panel.GetComponent<Button>().enabled = true;

			OpenRecommendPref();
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

		protected IEnumerator LazyStarter()
		{
			yield return new WaitForSeconds(0.5f);
			
			// SettingData runs before the null check, so the record in Global is updated even when
			// the stored data can't be saved.
			SettingData();
			
			if (dataManager == null ||
				 dataManager.stageDataManager == null)
			{
				yield return new WaitForSeconds(0.5f);
			
				ShowStageClearPopup();
				yield break;
			}
			
			Global.instance.stageClearCount++;
			
			// Must follow SettingData, which has already set the best score, fish count and clear
			// flag that this stores.
			dataManager.userData.stageRecord.SetStageRecord(Global.instance.curStage.stage_key,
				Global.instance.curStageRecordData);
			
			if (StageMapManager.instanceEnabled)
			{
				// isLastStage keeps its default of true when no StageMapManager is enabled, so the
				// next-stage button is hidden then.
				isLastStage = StageMapManager.instance.SetStageClearData();
			}
			
			yield return new WaitForSeconds(0.5f);
			
			ShowStageClearPopup();
			if(isLastStage)
			{
				btnGoNextStage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Runs the first action, waits, then runs the second; the handlers use it to jump to the
		/// final values before leaving.
		/// </summary>
		public IEnumerator LazyAction(System.Action _beforeAction, System.Action _afterAction, float waitTime = 0.1f)
		{
			_beforeAction();
			yield return new WaitForSeconds(waitTime);
			_afterAction();
		}
		
		public void ShowStageClearPopup()
		{
			AudioManager.instance.Play("SOUND_BG_CLEAR", null);
			
			panel.SetActive(true);
		}
		
		IEnumerator AniIceIcon()
		{
			// iceCurrency was scaled to zero in SettingData; after 1.5 s it grows to full size
			// with an overshoot, then the icon pulses to 1.2 scale and back without end.
			yield return new WaitForSeconds(1.5f);
			AudioManager.instance.Play("ICE_GET", null);
			iTween.ScaleTo(iceCurrency,iTween.Hash("scale", new Vector3(1f,1f,1f), "time",0.5f, "easetype", "easeOutBack"));
            yield return new WaitForSeconds(0.5f);
			iTween.ScaleTo(iceIcon,iTween.Hash("scale", new Vector3(1.2f,1.2f,1f), "time",0.5f, "looptype", "pingpong"));
		}
		
		protected override void SettingData()
		{
			base.SettingData();

			int nowIglooLevel = DataManager.instance.userData.igluLevel.GetValue();
			// The table is indexed by igloo level; the lock shows when its entry is below the next
			// stage key, e.g. entry 20 at stage key 20 gives 20 < 21, so locked.
			if(Iglu.lockStageforUpgrade[nowIglooLevel] < Global.instance.curStage.stage_key + 1)
			imgLock.SetActive(true);
			else
			imgLock.SetActive(false);

			Global.instance.curStageRecordData.retryCount = 0;

			// The stored fish count is the best run, capped at 5, and only the gain over the old
			// best is added to the user's fish; e.g. old best 3, this run 5 gives +2, while a run
			// of 2 adds nothing.
			int before_totalFish = Global.instance.curStageRecordData.totalFish;

			if (Global.instance.curStageRecordData.totalFish < PlayManager.instance.GetFishCount())
			{
					Global.instance.curStageRecordData.totalFish = PlayManager.instance.GetFishCount();
			}

			if(Global.instance.curStageRecordData.totalFish >= 5)
				Global.instance.curStageRecordData.totalFish = 5;


			fishUpVal = Global.instance.curStageRecordData.totalFish - before_totalFish;	

			if(fishUpVal > 0)
				DataManager.instance.userData.fish.AddAmount(fishUpVal);
			// 아이스언락
			if (Global.instance.curStageRecordData.totalFish >= 5 && 
				Global.instance.curStageRecordData.isGotIce == false)
			{
                 iceCurrency.transform.localScale = Vector3.zero;
				
				 iceCurrency.SetActive(true);
				 StartCoroutine(AniIceIcon());
                 DataManager.instance.userData.ice.AddAmount(StageRecordData.getIceNumber);
                 Global.instance.curStageRecordData.isGotIce = true;
			}

			
			// 현재 스테이지 정보 갱신
			int scoreFish = PlayManager.instance.GetFishCount()*1000;
			int scoreTime = PlayManager.instance.GetTimeScore();
			int scoreBonus = PlayManager.instance.GetGameScore();
			int scoreTotal = scoreFish + scoreTime + scoreBonus;
			
			// Read before LazyStarter saves this run, so these are the stored totals; e.g. stage
			// best 9000 and this run 12000 give cumulative_up_val 3000 and a new record.
			int totalBeforeScore = DataManager.instance.userData.stageRecord.GetTotalScore();
			int beforeStageScore = DataManager.instance.userData.stageRecord.GetStageScore(Global.instance.curStage.stage_key);
			int cumulativeScore = totalBeforeScore;
			int resultCumulative = cumulativeScore;
			cumulative_up_val = 0;
			if (scoreTotal > beforeStageScore)
			{
				cumulative_up_val = scoreTotal - beforeStageScore;
				resultCumulative += cumulative_up_val;
			
				isNewRecord = true;
			}
			
			startValue[(int)ScoreType.FishScore] = scoreFish;
			startValue[(int)ScoreType.TimeScore] = scoreTime;
			startValue[(int)ScoreType.BonusScore] = scoreBonus;
			startValue[(int)ScoreType.TotalScore] = 0;
			startValue[(int)ScoreType.CumulativeScore] = cumulativeScore;
			
			for (int i = 0; i < (int)ScoreType.max; i++)
			{
				SetText((ScoreType)i, startValue[i]);
			}
			
			resultValue[(int)ScoreType.FishScore] = 0;
			resultValue[(int)ScoreType.TimeScore] = 0;
			resultValue[(int)ScoreType.BonusScore] = 0;
			resultValue[(int)ScoreType.TotalScore] = scoreTotal;
			resultValue[(int)ScoreType.CumulativeScore] = resultCumulative;
			
			// The record keeps the higher of the stored and new totals.
			if (Global.instance.curStageRecordData.score < scoreTotal)
			Global.instance.curStageRecordData.score = scoreTotal;

			Global.instance.curStageRecordData.isClear = true;
			
			dataManager.userData.stageRecord.lastPlayStageKey = Global.instance.curStage.stage_key;
			dataManager.userData.stageRecord.lastPlayFieldNo = Global.instance.curStage.field_no;
		}
		
		/// <summary>
		/// "n0" adds group separators in the current culture and shows no decimals.
		/// </summary>
		void SetText(ScoreType type, int value)
		{
			switch (type)
			{
				case ScoreType.FishScore: resultText_FishScore.text = string.Format("{0:n0}", value); break;
				case ScoreType.TimeScore: resultText_TimeScore.text = string.Format("{0:n0}", value); break;
				case ScoreType.BonusScore: resultText_BonusScore.text = string.Format("{0:n0}", value); break;
				case ScoreType.TotalScore: resultText_TotalScore.text = string.Format("{0:n0}", value); break;
				case ScoreType.CumulativeScore: resultText_CumulativeScore.text = string.Format("{0:n0}", value); break;
				default: break;
			}
		}
		
		IEnumerator TextUpdater(ScoreType type)
		{
			int val = 0;
			int startVal = startValue[(int)type];
			int targetVal = resultValue[(int)type];
			// The counting loop runs until addedVal reaches 0.
			int addedVal = targetVal - startVal;
			
			if (type == ScoreType.CumulativeScore)
			{
				// Reaching CumulativeScore ends the chain: the panel Button is disabled and the
				// tracked coroutine is stopped.
				CheckEvent();
				StopCoroutine(valueUpdateCoroutine);
				valueUpdateCoroutine = null;
				yield break;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			while (true)
			{
			
				if (addedVal == 0)
				{
					SetText(type, resultValue[(int)type]);
					break;
				}

				if(type == ScoreType.FishScore || 
				   type == ScoreType.TimeScore || 
				   type == ScoreType.BonusScore)
				{
					// Each frame takes a deltaTime*10 share of what remains, so the count slows as
					// it nears the end; e.g. -4000 left at deltaTime 0.016 gives -640.
					int upVal = (int)(addedVal * Time.deltaTime * 10f);
					
					// addedVal is negative here; the clamp moves at least 1 per frame and never
					// past the target, e.g. -0.8 truncates to 0 and becomes -1.
					if (upVal > -1)
					upVal = -1;
					else if (upVal < addedVal)
						upVal = addedVal;

					val += upVal;
					addedVal -= upVal;
					SetText(type, startVal + val);
					
					// upVal is negative, so the total rises by exactly what the part loses.
					startValue[(int)ScoreType.TotalScore] -= upVal;
					SetText(ScoreType.TotalScore, startValue[(int)ScoreType.TotalScore]);
					
					int totalScore_remain_val = resultValue[(int)ScoreType.TotalScore] - startValue[(int)ScoreType.TotalScore];
					// The cumulative text starts rising once the total's remaining gap is smaller
					// than the record gain; e.g. a gain of 3000 and 2000 left shows start + 1000.
					if (totalScore_remain_val < cumulative_up_val)
					{
						int cumulative_val = cumulative_up_val - totalScore_remain_val;
						SetText(ScoreType.CumulativeScore, startValue[(int)ScoreType.CumulativeScore] + cumulative_val);

                            if (isNewRecord && !newRecordObj.activeSelf)
                            {
                                newRecordObj.SetActive(true);
                            }
					}

					yield return null;

				}
			}
			
			// After a pause the finished text is hidden and the next one shown; after BonusScore
			// the step goes straight to CumulativeScore, since the total was updated along the
			// way, and the bonus text stays visible.
			if (type < ScoreType.CumulativeScore)
			{
				yield return new WaitForSeconds(0.7f);
                switch (type)
                {
                    case ScoreType.FishScore:
                    resultText_FishScore.gameObject.SetActive(false);
                    resultText_TimeScore.gameObject.SetActive(true);
                    type += 1;
                    break;

                    case ScoreType.TimeScore:
                    resultText_TimeScore.gameObject.SetActive(false);
                    resultText_BonusScore.gameObject.SetActive(true);
                    type += 1;
                    break;

                    case ScoreType.BonusScore:
                    type = ScoreType.CumulativeScore;
                    break;

                }

				valueUpdateCoroutine = StartCoroutine( TextUpdater(type) );
			}
		}
		
		protected bool CheckEvent()
		{
			// Disables the panel's own Button that OpenComplete enabled; the result is always
			// false.
			panel.GetComponent<Button>().enabled = false;
			
			return false;
		}
		
		/// <summary>
		/// Stops the count and shows the end state at once, matching what the full chain would
		/// leave visible.
		/// </summary>
		public void OnBtnSelect_QuickPass()
		{
			if (valueUpdateCoroutine != null)
			{
				StopCoroutine(valueUpdateCoroutine);
				valueUpdateCoroutine = null;
			}
			
			CheckEvent();
			
			for (int i = 0; i < (int)ScoreType.max; i++)
			{
				SetText((ScoreType)i, resultValue[i]);
			}
			
			resultText_FishScore.gameObject.SetActive(false);
			resultText_TimeScore.gameObject.SetActive(false);
			resultText_BonusScore.gameObject.SetActive(true);
			resultText_CumulativeScore.gameObject.SetActive(true);
			
			if (isNewRecord && !newRecordObj.activeSelf) {
				newRecordObj.SetActive(true);
			}
		}

		public void OnBtnSelect_GoNext()
		{
			if (isOpenCompleted == false)
			return;
			
			
			int nowIglooLevel = DataManager.instance.userData.igluLevel.GetValue();

			if(Iglu.lockStageforUpgrade[nowIglooLevel] < Global.instance.curStage.stage_key + 1)
			{
				// A locked next stage shows a popup whose OK goes back to the title scene; its
				// close button is disabled, so OK is the only choice.
				GameObject popupObject = PopupUtil.LoadPopup(Resources.Load<GameObject>("PopupPrefab/Popup_Default"),
															TextLocalization.GetLocalText("OK"),
															delegate(CommonPopup popup){
																if (popup != null) {
																	popup.OnCloseAction();
																}
																
																GameSceneManager.LoadScene(GameSceneManager.TYPE.TITLE);
																
															});
															Util.SetTopCanvas(popupObject); 
				PopupUtil.SetPopupContents(popupObject, null, TextLocalization.GetLocalText("NEED_IGLOO"));
				PopupUtil.DisableCloseBtn(popupObject);

				return;
			}



			// If the count is still running, the screen is locked, the values jump to their end,
			// and after 0.5 s the game moves on; the lock key "stage_move" must match on unlock.
			if (valueUpdateCoroutine != null)
			{
				GameManager.instance.LockScreen(true, "stage_move");

				StartCoroutine(LazyAction(OnBtnSelect_QuickPass, () => {

					GoNext();
					GameManager.instance.LockScreen(false, "stage_move");
				}, 0.5f));
			}
			else GoNext();
			
		}
		
		public override void OnBtnSelect_GoBack()
		{
			if (isOpenCompleted == false)
			return;
			
			if (valueUpdateCoroutine != null)
			{
				GameManager.instance.LockScreen(true, "stage_move");

				StartCoroutine(LazyAction(OnBtnSelect_QuickPass,  () => {
				
					if (CheckNShowCutScene())
					{
						GameSceneManager.LoadScene(GameSceneManager.TYPE.CUT_SCENE);
					}
					else
					{
						ExitGame();
					}

					GameManager.instance.LockScreen(false, "stage_move");
				}, 0.1f));
			}
			else if (CheckNShowCutScene())
			{
				GameSceneManager.LoadScene(GameSceneManager.TYPE.CUT_SCENE);
			}
			else
			{
				ExitGame();
			}
		}
		
		public override void OnBtnSelect_Retry()
		{
			if (isOpenCompleted == false)
			return;
			
			if (valueUpdateCoroutine != null)
			{
				GameManager.instance.LockScreen(true, "stage_move");

				StartCoroutine(LazyAction(OnBtnSelect_QuickPass, ()=>{
					RetryGame();
					
					GameManager.instance.LockScreen(false, "stage_move");
				}, 0.1f));
			}
			else RetryGame();
			
			
		}
		
		private void GoNext()
		{
			// A cut scene comes first; otherwise the next stage is loaded in this scene, the hero
			// and camera are reset, play starts and this panel closes.
			if (CheckNShowCutScene())
			{
				GameSceneManager.LoadScene(GameSceneManager.TYPE.CUT_SCENE);
				return;
			}
			
			PlayManager.instance.NextStageLoad();
			Global.instance.RelayPlayGame();
			
			PlayManager.instance.hero.Init(true);
			PlayManager.instance.zimmyZip.GetComponent<CameraWork>().Init();
			PlayManager.instance.ReadyAndStartGame();
			
			ClosePopup(true);
		}
		
		private bool CheckNShowCutScene()
		{
			bool is_show = false;
			// Keys 25, 50, 75, 100 and 125 each map to one cut; data is saved before the scene
			// changes.
			switch (Global.instance.currentStageKey)
			{
				case 25: CutSceneManager.SetCut(CutSceneManager.CutIndex.CUT1); is_show = true; break;
				case 50: CutSceneManager.SetCut(CutSceneManager.CutIndex.CUT2); is_show = true; break;
				case 75: CutSceneManager.SetCut(CutSceneManager.CutIndex.CUT3); is_show = true; break;
				case 100: CutSceneManager.SetCut(CutSceneManager.CutIndex.ENDING1); is_show = true; break;
				case 125: CutSceneManager.SetCut(CutSceneManager.CutIndex.ENDING2); is_show = true; break;
			}
			
			if (is_show)
			{
				NetworkAPI.instance.SaveData(null);
			}
			
			return is_show;
		}
}
