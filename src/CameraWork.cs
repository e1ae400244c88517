/*
 * Camera that follows the hero vertically with a fixed offset and horizontally only past a dead
 * zone. After each move it copies its position into the sea's scroll offset and refreshes the wave
 * texture. Init picks the wave zoom-out mode from the stage kind.
 */
using UnityEngine;

public class CameraWork : MonoBehaviour {

	public float marginY = 2.5f;

	public Hero hero = null;
	public SeaController wave = null;
	private Vector3 prevPosition;

	public float maxHorizonal = 2f;

	public UnityStandardAssets.ImageEffects.Grayscale grayScale = null;

	public bool isUnfollow = false;
	
	void Start () {
		Init ();
	}

	public void Init(){
		if (hero == null)
			hero = PlayManager.instance.hero;

		prevPosition = gameObject.transform.position;

		SetGrayScale (false);
		if (wave != null) {
			switch(PlayManager.instance.stageKind)
			{
			// Boss and bonus stages use the zoomed-out wave mode; every other stage kind uses the
			// normal mode.
			case STAGE_KIND.BOSS_STAGE:
			case STAGE_KIND.BONUS_STAGE:
				wave.SetCameraZoomOutMode(true);
				break;
			default:
				wave.SetCameraZoomOutMode(false);
				break;
			}
		}
	}

	void LateUpdate()
	{
		// While unfollowing, the camera stays put but the wave still tracks its current position.
		if(isUnfollow){
			if (wave != null) {
				wave.scrollOffset.x = gameObject.transform.position.x;
				wave.scrollOffset.y = gameObject.transform.position.y;
				prevPosition = gameObject.transform.position;
				wave.HandleTexture ();
			}
			return ;
		}

		if (hero == null)
			hero = PlayManager.instance.hero;
		if (hero != null) {

			float xPosition = hero.transform.position.x;
			// Dead zone example with maxHorizonal 2: hero x 3.5 gives camera x 1.5, hero x 1 gives
			// 0, and hero x -3 gives -1.
			if (xPosition > maxHorizonal)
				xPosition = hero.transform.position.x - maxHorizonal;
			else if (xPosition < -maxHorizonal)
				xPosition = hero.transform.position.x + maxHorizonal;
			else
				xPosition = 0;

			// The camera sits marginY units above the hero, 2.5 by default.
			gameObject.transform.position = new Vector3(xPosition, hero.transform.position.y + marginY, gameObject.transform.position.z);
			if (wave != null) {
				wave.scrollOffset.x = gameObject.transform.position.x;
				wave.scrollOffset.y = gameObject.transform.position.y;
				prevPosition = gameObject.transform.position;
				wave.HandleTexture ();
			}
		}
	}

	public void SetGrayScale(bool isGray){
	}
	
}
