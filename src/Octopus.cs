using UnityEngine;
using Spine.Unity;

/// <summary>
/// An octopus villain. Each time the hero lands on a foothold it rises out of the water or sinks
/// back; risen, it gets the hero on touch.
/// </summary>
public class Octopus : MonoBehaviour
{
	public SkeletonAnimation ani;
	public float riseHeight = 1.5f;
	public bool isRisen = false;

	float homeY;

	void Start()
	{
		homeY = transform.localPosition.y;
		if (PlayManager.instanceEnabled && !PlayManager.instance.octopuses.Contains(this))
		{
			PlayManager.instance.octopuses.Add(this);
		}
		SetRisen(isRisen);
	}

	void OnDestroy()
	{
		if (PlayManager.instanceEnabled)
		{
			PlayManager.instance.octopuses.Remove(this);
		}
	}

	void SetRisen(bool risen)
	{
		isRisen = risen;
		Vector3 pos = transform.localPosition;
		pos.y = risen ? homeY + riseHeight : homeY;
		transform.localPosition = pos;
		if (ani != null && ani.state != null)
		{
			ani.state.SetAnimation(0, risen ? "Attack" : "Idle", true);
		}
	}

	public void OnTrampleHero()
	{
		SetRisen(!isRisen);
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (isRisen)
		{
			Hero.TouchedByVillian(collision);
		}
	}
}
