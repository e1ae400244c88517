using UnityEngine;

/// <summary>
/// Texture helpers, global so that files importing only UnityEngine.UI reach them.
/// </summary>
public static class TextureExtensions
{
	/// <summary>
	/// A sprite over the whole texture, pivot in the middle. Null for a null texture.
	/// </summary>
	public static Sprite ToSprite(this Texture2D texture)
	{
		if (texture == null)
		{
			return null;
		}
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
