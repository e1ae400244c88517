using System.Collections;
using UnityEngine;

/// <summary>
/// The hero standing on the stage map at the selected stage; it walks to another stage button over
/// moveTime seconds.
/// </summary>
public class HeroCursor : MonoBehaviour
{
	public float moveTime = 0.5f;

	[HideInInspector]
	public StageButton curButton;

	Coroutine moveCoroutine;
	bool isMoving;

	public bool IsMoving()
	{
		return isMoving;
	}

	public void SetPosition(StageButton button)
	{
		StopMove();
		curButton = button;
		if (button != null)
		{
			transform.position = button.transform.position;
		}
	}

	/// <summary>
	/// Walks to the button; onComplete runs when it has arrived (not when the walk is stopped).
	/// </summary>
	public void MoveTo(StageButton button, System.Action onComplete = null)
	{
		StopMove();
		if (button == null)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		moveCoroutine = StartCoroutine(Move(button, onComplete));
	}

	IEnumerator Move(StageButton button, System.Action onComplete)
	{
		isMoving = true;
		Vector3 from = transform.position;
		Vector3 to = button.transform.position;
		float elapsed = 0f;

		while (elapsed < moveTime)
		{
			elapsed += Time.deltaTime;
			float t = moveTime > 0f ? elapsed / moveTime : 1f;
			if (t > 1f)
			{
				t = 1f;
			}
			transform.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
			if (t >= 1f)
			{
				break;
			}
			yield return null;
		}

		transform.position = to;
		curButton = button;
		isMoving = false;
		moveCoroutine = null;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void StopMove()
	{
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
		isMoving = false;
	}
}
