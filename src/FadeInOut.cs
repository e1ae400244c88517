/*
 * FadeIn or FadeOut only records an animator trigger and a completion handler; Start then calls
 * Run, which fires the trigger, or calls the handler at once if no trigger was recorded. The
 * matching completion callback then runs the handler, and only a finished fade-in destroys the
 * object.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {

	public Animator anim;
	private Function func;
	private System.Action completeHandler;
	public enum Function
	{
		None,
		FadeIn,
		FadeOut
	}

	private string runTrigger;

	#region MonoBehaviour Methods

	// Use this for initialization
	void Start () {
		Run();
	}

	#endregion

	public void Run()
	{

		if (runTrigger != null)
		{
			anim.SetTrigger(runTrigger);
		}
		else if (completeHandler != null)
		{
			completeHandler();
		}
	}

	public void FadeIn(System.Action _completeHandler)
	{
		runTrigger = "FadeIn";
		func = Function.FadeIn;
		completeHandler = _completeHandler;
	}

	public void FadeOut(System.Action _completeHandler)
	{
		runTrigger = "FadeOut";
		func = Function.FadeOut;
		completeHandler = _completeHandler;
	}

	public void OnFadeInComplete()
	{
		if (func != Function.FadeIn)
			return;

		if (completeHandler != null)
		{
			completeHandler();
		}

		Destroy(this.gameObject);
	}

	public void OnFadeOutComplete()
	{
		if (func != Function.FadeOut)
			return;

		if (completeHandler != null)
		{
			completeHandler();
		}
	}
}
