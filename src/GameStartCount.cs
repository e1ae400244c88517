/*
 * Finishes the countdown animation. When the state exits, it either resumes a paused game,
 * restoring normal time scale and resetting the popup count, or completes a running batch command
 * and starts play. In both cases it then clears the screen lock and destroys the countdown object.
 */
using UnityEngine;

public class GameStartCount : StateMachineBehaviour
{
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		if(GameManager.instance.isGamePause)
		{
            Time.timeScale = 1.0f;

            PopupUtil.panelCount = 0;

            GameManager.instance.isGamePause = false;
		}
		else
		{
			if(Batch.instanceEnabled && Batch.instance.IsRun())
			{
				Batch.instance.CommandComplete();
			}

			if(PlayManager.instanceEnabled)
			{
				PlayManager.instance.StartGame();
			}
		}

		GameManager.instance.LockScreenClear();

        Destroy(animator.gameObject);
    }
}
