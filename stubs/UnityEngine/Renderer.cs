// Stand-in for UnityEngine.Renderer, SpriteRenderer and ParticleSystem: plain state, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName { get; set; } = "Default";
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
	}
}
