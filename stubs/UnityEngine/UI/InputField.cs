// Stand-in for UnityEngine.UI.InputField: the typed text, shown in its text component, with its value-changed and end-edit events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] Text m_TextComponent;
		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		/// <summary>A new text shows in the text component and raises onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == (value ?? "")) return;
				m_Text = value ?? "";
				if (m_TextComponent != null) m_TextComponent.text = m_Text;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}
