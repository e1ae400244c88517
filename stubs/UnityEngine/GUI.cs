// Stand-in for UnityEngine.GUI (IMGUI), GUIStyle, GUIStyleState and TextAnchor: labels are recorded, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight,
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public sealed class GUIStyle
	{
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUI
	{
		public struct LabelRecord
		{
			public Rect position;
			public string text;
			public GUIStyle style;
			public int frame;
			public override string ToString() { return text; }
		}

		/// <summary>Labels drawn during the last OnGUI pass (the host may print them). Cleared with <see cref="ClearLabels"/>.</summary>
		public static readonly List<LabelRecord> labels = new List<LabelRecord>();
		static int s_frame = -1;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			int f = Time.frameCount;
			if (f != s_frame) { labels.Clear(); s_frame = f; }
			labels.Add(new LabelRecord { position = position, text = text, style = style, frame = f });
		}

		public static void ClearLabels() { labels.Clear(); s_frame = -1; }
	}
}
