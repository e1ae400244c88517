/*
 * Keeps this object at the target's height, with x fixed at 0 and z unchanged. If no target is
 * assigned, Start uses PlayManager's zimmyZip, or else the ZimmyZip child of a CameraPack object.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
	public Transform targetTF;


	void Start()
	{
		if (targetTF == null) {
			if (PlayManager.instanceEnabled) {
				if (PlayManager.instance.zimmyZip != null)
					targetTF = PlayManager.instance.zimmyZip.transform;
			}
		}

		if (targetTF == null) {
			GameObject go = GameObject.Find ("CameraPack");
			if (go != null)
				targetTF = go.transform.Find ("ZimmyZip");
		}
	}
	
	void LateUpdate()
	{
		// With no target found, the object stays where it is.
		if (targetTF == null) 
			return ;

		gameObject.transform.position = new Vector3(0, targetTF.position.y, gameObject.transform.position.z);
	}
}
