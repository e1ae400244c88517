// Stand-in for UnityEngine.Renderer, SpriteRenderer and ParticleSystem: plain state, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
		bool m_playing;
		bool m_started;

		/// <summary>Effects start by themselves, as with "play on awake".</summary>
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get { return m_playing || (playOnAwake && !m_started && gameObject != null && gameObject.activeInHierarchy); }
		}

		public void Play() { m_started = true; m_playing = true; }
		public void Stop() { m_started = true; m_playing = false; }
	}
}
