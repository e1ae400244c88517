// Stand-in for UnityEngine.UI.ScrollRect, Dropdown, LayoutGroup/GridLayoutGroup, BaseMeshEffect/Shadow/Outline: plain state.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;

			public OptionData(string text) { m_Text = text; }

			public string text { get { return m_Text; } set { m_Text = value; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }

		/// <summary>The chosen option's index; a new value shows its text in the caption and raises onValueChanged.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (v == m_Value) return;
				m_Value = v;
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText == null) return;
			m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? (m_Options[m_Value].text ?? "") : "";
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);

		/// <summary>
		/// Setting cellSize only stores it here, and no child is moved or sized, unlike Unity,
		/// where the grid lays out its children from this size.
		/// </summary>
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
	}

	public class Outline : Shadow
	{
	}
}
