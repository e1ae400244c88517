// Stand-in for UnityEngine.Sprite, Font and AudioClip: placeholder assets that carry a name and what they are made from.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>Pivot in pixels from the rect's corner (as the engine reports it).</summary>
		public Vector2 pivot { get; private set; }

		/// <summary>A blank placeholder (Resources.Load names it after its path).</summary>
		public Sprite() { }

		/// <summary>A sprite over part of a texture; pivot is normalized (0..1) over the rect.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			var s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}

	public sealed class Font : Object
	{
		public Font() { }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Length in seconds (placeholders last one second).</summary>
		public float length { get; set; } = 1f;
		public AudioClip() { }
	}
}
