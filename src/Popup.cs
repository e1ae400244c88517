/*
 * Base popup component that tracks isActive and a cancel-key lock. On close it destroys its object
 * and decrements the shared PopupUtil.panelCount. During play, game animation resumes once no
 * popups remain.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

	protected bool isCancelKeyLock = false;
	
	public System.Action cancelKeyOverride = null;
	
	[HideInInspector]
	public bool isActive;
	
	public virtual void OpenPopup()
	{
		isActive = true;
	}

	/// <summary>
	/// A count at or below zero means no popup is open. For example, going from 1 to 0 resumes
	/// animation.
	/// </summary>
	protected void OnClose()
	{
		isActive = false;
		--PopupUtil.panelCount;
		if (PopupUtil.panelCount <= 0 && GameManager.instance.isPlaying)
			GameManager.instance.pauseAni(false, true);
	}
	
	public virtual void OnCloseAction()
	{
		Destroy(gameObject);
		OnClose();
	}
	
	public virtual void OnCloseAction(Popup popup)
	{
		Destroy(popup.gameObject);
		OnClose ();
	}
	
	public virtual void SetCancelKeyLock(bool isLock = true)
	{
		isCancelKeyLock = isLock;
	}
	
	public virtual bool IsCancelKeyLock()
	{
		return isCancelKeyLock;
	}

	public virtual void OpenComplete()
	{
	}
	
	public virtual void CloseComplete()
	{
		Destroy(gameObject);
		OnClose();
	}
}
