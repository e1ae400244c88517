using UnityEngine;
using Spine.Unity;

/// <summary>
/// A swordfish villain. When the hero jumps it takes aim (Ready); when the hero lands next it dashes
/// across the screen and back to its place. It gets the hero on touch.
/// </summary>
public class SwordFish : MonoBehaviour
{
	public SkeletonAnimation ani;
	public float dashDistance = 6f;
	public float dashSpeed = 10f;

	bool isReady;
	bool isDashing;
	float homeX;
	float dashDir = 1f;
	float dashed;

	void Start()
	{
		homeX = transform.localPosition.x;
		dashDir = homeX > 0f ? -1f : 1f;
		if (PlayManager.instanceEnabled && !PlayManager.instance.swordFishs.Contains(this))
		{
			PlayManager.instance.swordFishs.Add(this);
		}
	}

	void OnDestroy()
	{
		if (PlayManager.instanceEnabled)
		{
			PlayManager.instance.swordFishs.Remove(this);
		}
	}

	void PlayAnimation(string name, bool loop)
	{
		if (ani != null && ani.state != null)
		{
			ani.state.SetAnimation(0, name, loop);
		}
	}

	public void Ready()
	{
		if (isDashing)
		{
			return;
		}
		isReady = true;
		PlayAnimation("Ready", true);
	}

	public void OnTrampleHero()
	{
		if (!isReady || isDashing)
		{
			return;
		}
		isReady = false;
		isDashing = true;
		dashed = 0f;
		PlayAnimation("Attack", true);
	}

	void Update()
	{
		if (!isDashing)
		{
			return;
		}

		float step = dashSpeed * Time.deltaTime;
		dashed += step;
		float offset = dashed <= dashDistance ? dashed : 2f * dashDistance - dashed;
		if (dashed >= 2f * dashDistance)
		{
			offset = 0f;
			isDashing = false;
			PlayAnimation("Idle", true);
		}

		Vector3 pos = transform.localPosition;
		pos.x = homeX + dashDir * offset;
		transform.localPosition = pos;
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		Hero.TouchedByVillian(collision);
	}
}
