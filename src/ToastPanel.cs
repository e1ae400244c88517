/*
 * Shows a message, waits the given seconds, fires the animator's End trigger and destroys the
 * panel one second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToastPanel : MonoBehaviour 
{
	public Text msgText;

	public void SetData(string _msg, float _time)
	{
		msgText.text = _msg;
		StartCoroutine(TimerCoroutine(_time));
	}

	IEnumerator TimerCoroutine(float _t)
	{
		yield return new WaitForSeconds(_t);

		GetComponent<Animator>().SetTrigger("End");
		Destroy(this.gameObject, 1.0f);
	}
}
