/*
 * Popup that opens and closes through an optional Animator. Without an Animator it shows at once,
 * or tears down immediately through CloseComplete. With one, it sets the Close or Destroy trigger
 * and leaves teardown to CloseComplete. isDontDestroy decides whether teardown deactivates the
 * object or destroys it. Closing during play also updates the shared PopupUtil.panelCount.
 */
using UnityEngine;

public class CommonPopupPanel : Popup
{
	protected Animator anim = null;
	protected object param = null;
	
	[HideInInspector]
	public bool isDontDestroy;

	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	
	public virtual void OpenPopup(object param1 = null)
	{
		param = param1;

		// The Animator is looked up again in case Awake has not run yet, as on an instance created
		// inactive.
		if (anim == null)
			anim = GetComponent<Animator>();
		
		if(anim == null)
		{
			gameObject.SetActive(true);
			isActive = true;
			return;
		}

		// A popup that is already active only has a pending Open trigger cleared.
		if(gameObject.activeSelf == true)
		{
			ResetTriggerOpen();
		}
		else
		{
			gameObject.SetActive(true);
		}
		isActive = true;
	}
	
	public virtual void ClosePopup()
	{
		ClosePopup(false);
	}


	public virtual void ClosePopup(bool isDestroy)
	{
		isActive = false;

		if (anim == null)
			anim = GetComponent<Animator>();
		
		if(anim == null)
			CloseComplete();
		else if (isDestroy)
			anim.SetTrigger("Destroy");
		else
			anim.SetTrigger("Close");
		
		if(GameManager.instance.isPlaying)
		{
			--PopupUtil.panelCount;
			// Returns while other popups remain open. For example, with a count of 2, closing one
			// leaves 1 and animation stays paused.
			if (PopupUtil.panelCount > 0)
				return;
			
			GameManager.instance.pauseAni(false, true);
		}
	}

	public virtual void DestroyPopup()
	{
		ClosePopup(true);
	}


	public override void OnCloseAction()
	{
		DestroyPopup();
	}
	
	public override void OnCloseAction(Popup popup)
	{
		DestroyPopup();
	}

	public void SetTriggerOpen()
	{
		isActive = true;

		if (anim == null)
			anim = GetComponent<Animator>();
		
		if(anim != null)
			anim.SetTrigger("Open");
	}

	public void ResetTriggerOpen()
	{
		isActive = true;
		if (anim == null)
			anim = GetComponent<Animator>();
		
		if(anim != null && anim.parameters != null)
		{
			for (int i = 0; i < anim.parameters.Length; ++i)
			{
				if(anim.parameters[i].name == "Open")
				{
					anim.ResetTrigger("Open");
				}
			}
		}
	}

	public override void OpenComplete()
	{
		if (!isActive) return;

		base.OpenComplete();
	}
	
	public override void CloseComplete()
	{
		// Skips teardown if the popup was reopened before the close finished.
		if (isActive) return;

		if(isDontDestroy)
			gameObject.SetActive(false);
		else
			Destroy(gameObject);
		
		OnClose();
	}
}
