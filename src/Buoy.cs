/*
 * Marker that shows either a distance or a half-way sign, chosen by the SetData overload. Each
 * SetData enables the collider and clears the overlap list kept by the trigger callbacks. After a
 * delay, ColliderOff slides the buoy right while any FLOATING_VILLIAN-tagged object still overlaps
 * it, then disables the collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class Buoy : MonoBehaviour {

	public GameObject halfObj;
	public TextMeshPro distText;

	private Collider2D col;
	/// <summary>
	/// Objects currently inside the trigger. Stay adds them without duplicates, and Exit removes
	/// them.
	/// </summary>
	private List<GameObject> triggerInList = new List<GameObject>();

	void Awake()
	{
		col = GetComponent<Collider2D>();
	}

	IEnumerator ColliderOff(float time)
	{
		yield return new WaitForSeconds(time);

		//push aside while a floating villian still overlaps
		while (triggerInList != null && triggerInList.Count > 0) {
			bool isVillianOverlapping = false;
			for (int i = 0; i < triggerInList.Count; i++) {
				if (triggerInList[i].CompareTag("FLOATING_VILLIAN")) {
					isVillianOverlapping = true;
					transform.Translate(new Vector3(0.1f, 0f, 0f));
					break;
				}
			}

			if (!isVillianOverlapping)
				break;

			yield return new WaitForEndOfFrame();
		}

		col.enabled = false;
		triggerInList.Clear();
	}

	public void OnTriggerStay2D(Collider2D collision)
	{
		if (!triggerInList.Contains(collision.gameObject))
			triggerInList.Add(collision.gameObject);
	}

	public void OnTriggerExit2D(Collider2D collision)
	{
		// Exits are ignored once the collider is disabled. ColliderOff clears the list at that
		// point anyway.
		if (!GetComponent<Collider2D>().isActiveAndEnabled)
			return ;

		if (triggerInList.Contains(collision.gameObject))
			triggerInList.Remove(collision.gameObject);
	}

	public void SetData(int dist = 0)
	{
		halfObj.SetActive(false);
		distText.gameObject.SetActive(true);
		distText.text = dist.ToString();
		// The distance buoy is always placed at (3, 0, 0) and pushed aside after 1 second; the
		// position overload waits 3 seconds.
		transform.position = new Vector3(3f, 0f, 0f);

		col.enabled = true;
		triggerInList.Clear();
		StartCoroutine(ColliderOff(1f));
	}

	public void SetData(Vector3 position)
	{
		halfObj.SetActive(true);
		distText.gameObject.SetActive(false);
		transform.position = position;

		col.enabled = true;
		triggerInList.Clear();
		StartCoroutine(ColliderOff(3f));
	}
}
