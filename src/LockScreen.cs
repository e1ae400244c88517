/*
 * Destroys its own object only when no key is set or the caller's key matches.
 */
using UnityEngine;

public class LockScreen : MonoBehaviour {
	public string key;
	public bool UnLock(string _key = null) {
		if (gameObject == null) {
			return true;
		}

		if (!string.IsNullOrEmpty(key) && key != _key) {
			return false;
		}

		Destroy(gameObject);
		return true;
	}
}
