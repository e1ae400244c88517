/*
 * Relays open and close animation events to the parent as PopupOpenComplete and PopupCloseComplete
 * messages.
 */
using UnityEngine;

public class PopupAniEvent : MonoBehaviour {

	public void PopupOpenCompleteEvent()
	{
		transform.parent.SendMessage("PopupOpenComplete");
	}
	
	public void PopupCloseCompleteEvent()
	{
		transform.parent.SendMessage("PopupCloseComplete");
	}
}
