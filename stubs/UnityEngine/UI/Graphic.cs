// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text and Image: state only, nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] float m_LineSpacing = 1f;

		public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

		/// <summary>The longest line's characters x fontSize x 0.5 (no glyph metrics here).</summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines()) longest = Math.Max(longest, line.Length);
				return longest * m_FontSize * 0.5f;
			}
		}

		/// <summary>Lines x fontSize x 1.2 x lineSpacing.</summary>
		public virtual float preferredHeight
		{
			get { return Lines().Length * m_FontSize * 1.2f * m_LineSpacing; }
		}

		string[] Lines() { return string.IsNullOrEmpty(m_Text) ? new string[0] : m_Text.Replace("\r\n", "\n").Split('\n'); }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>Sizes the rect to the sprite's pixel size (placeholder sprites have none: no change).</summary>
		public override void SetNativeSize()
		{
			if (m_Sprite == null) return;
			RectTransform rt = rectTransform;
			if (rt != null && m_Sprite.rect.width > 0f && m_Sprite.rect.height > 0f)
				rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
		}
	}
}
