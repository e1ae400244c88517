using UnityEngine;

/// <summary>
/// The sea behind the stage. CameraWork writes the camera position into scrollOffset each frame;
/// HandleTexture turns it into the offset of the wave texture. Boss and bonus stages zoom out.
/// </summary>
public class SeaController : MonoBehaviour
{
	public Vector2 scrollOffset;

	/// <summary>
	/// The offset applied to the wave texture: the scroll scaled by scrollRate.
	/// </summary>
	public Vector2 textureOffset;
	public float scrollRate = 0.05f;

	public float zoomOutScale = 1.5f;
	public bool isZoomOut;

	public void SetCameraZoomOutMode(bool isZoomOut)
	{
		this.isZoomOut = isZoomOut;
		float scale = isZoomOut ? zoomOutScale : 1f;
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	public void HandleTexture()
	{
		float rate = isZoomOut ? scrollRate / zoomOutScale : scrollRate;
		textureOffset = new Vector2(scrollOffset.x * rate, scrollOffset.y * rate);
	}
}
