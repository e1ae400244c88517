/*
 * Plays the button sound on pointer down, but only when this object has a Selectable component
 * whose enabled flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonSoundEvent : MonoBehaviour, IPointerDownHandler {

	public void OnPointerDown(PointerEventData ped)
	{
            if (GetComponent<UnityEngine.UI.Selectable>() != null && GetComponent<UnityEngine.UI.Selectable>().enabled)
            {
                AudioManager.instance.Play("SOUND_EF_BUTTON");
            }
	}
}
