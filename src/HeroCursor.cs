using System.Collections;
using UnityEngine;

/// <summary>
/// The hero standing on the stage map at the selected stage; it walks to another stage over moveTime seconds.
/// </summary>
public class HeroCursor : MonoBehaviour
{
	public float moveTime = 0.5f;

	Coroutine moveCoroutine;

	public void SetPosition(StageButton button)
	{
		StopMove();
		transform.position = button.transform.position;
	}

	/// <summary>
	/// Walks to the button; onComplete runs when it has arrived (not when the walk is stopped).
	/// </summary>
	public void MoveTo(StageButton button, System.Action onComplete)
	{
		StopMove();
		moveCoroutine = StartCoroutine(Move(button.transform.position, onComplete));
	}

	IEnumerator Move(Vector3 to, System.Action onComplete)
	{
		Vector3 from = transform.position;
		for (float t = 0f; t < moveTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, to, t / moveTime);
			yield return null;
		}
		transform.position = to;
		moveCoroutine = null;
		onComplete();
	}

	public void StopMove()
	{
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
	}
}
