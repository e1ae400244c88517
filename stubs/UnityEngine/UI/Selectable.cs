// Stand-in for UnityEngine.UI.Selectable, Button and Toggle: interactable state and the click/value events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>Interactable, enabled and on an active object.</summary>
		public virtual bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }

		public virtual void OnPointerDown(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A click: runs onClick when the button can be used.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>Setting a different value raises onValueChanged.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		/// <summary>A click flips the toggle when it can be used.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsInteractable()) return;
			isOn = !isOn;
		}
	}
}
