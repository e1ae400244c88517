// Stand-in for TextMesh Pro's text components (TMPro.TMP_Text, TMPro.TextMeshPro): they keep the text they are given; nothing is drawn.
namespace TMPro
{
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		protected string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
