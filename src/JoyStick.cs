using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen joystick of the joystick tilt mode: a finger dragged on it sets its sideways value
/// (-1 full left .. 1 full right, at the edge of its width) that the hero steers by. It is let go
/// when hidden.
/// </summary>
public class JoyStick : MonoBehaviour, IDragHandler
{
	[HideInInspector]
	public float valueX;

	public void OnDrag(PointerEventData eventData)
	{
		float radius = ((RectTransform)transform).rect.width * 0.5f;
		valueX = Mathf.Clamp((eventData.position.x - transform.position.x) / radius, -1f, 1f);
	}

	void OnDisable()
	{
		valueX = 0f;
	}
}
