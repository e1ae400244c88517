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
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		/// <summary>Scroll position 0..1 on each axis (1 = top for the vertical axis).</summary>
		public Vector2 normalizedPosition { get; set; } = new Vector2(0f, 1f);
		public float horizontalNormalizedPosition
		{
			get { return normalizedPosition.x; }
			set { normalizedPosition = new Vector2(Mathf.Clamp01(value), normalizedPosition.y); }
		}
		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, Mathf.Clamp01(value)); }
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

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

		public void AddOptions(List<string> texts) { foreach (string t in texts) m_Options.Add(new OptionData(t)); RefreshShownValue(); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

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
		[SerializeField] Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
	}

	public class Outline : Shadow
	{
	}
}
