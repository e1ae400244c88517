/*
 * Base for in-game panels that leave or restart the current stage.
 */
using UnityEngine;

public class IngameController : CommonPopupPanel
{
    // 게임을 종료한다
    public virtual void OnBtnSelect_GoBack()
    {
        ExitGame();
    }

    // 게임을 다시 시작한다.
    public virtual void OnBtnSelect_Retry()
    {
        RetryGame();
    }

    public void ExitGame()
	{
		// With a batch process pending, leaving goes through a queued go-back command. Otherwise
		// it returns to the previous scene, or to the stage map when GoPreviewScene reports
		// failure.
		if (GameManager.instance.LoadBatchProcess() == true)
		{
			Batch.instance.AddCommand(Batch.CommandType.STATE_GO_BACK);
			Batch.instance.RunCommand();
		}
		else
		{
            // 다이렉트 씬 이동 기능
            if (!GameSceneManager.GoPreviewScene())
            {
			    GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
            }
        }
    }

	public void RetryGame()
	{
		// Retry reloads the current scene only when the start condition check passes; otherwise
		// nothing happens.
		if (StageMapManager.instance.CheckStartCondition() == true)
		{
            GameSceneManager.LoadScene(GameSceneManager.GetCurrentScene());
		}
	}
}
