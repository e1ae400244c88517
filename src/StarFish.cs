using UnityEngine;
using Spine.Unity;

/// <summary>
/// A starfish villain. Each time the hero lands on a foothold it turns: from closed (harmless) to
/// open with its spikes out (it gets the hero on touch) and back.
/// </summary>
public class StarFish : MonoBehaviour
{
	public SkeletonAnimation ani;
	public bool isOpen = false;

	void Start()
	{
		if (PlayManager.instanceEnabled && !PlayManager.instance.starFishs.Contains(this))
		{
			PlayManager.instance.starFishs.Add(this);
		}
		SetOpen(isOpen);
	}

	void OnDestroy()
	{
		if (PlayManager.instanceEnabled)
		{
			PlayManager.instance.starFishs.Remove(this);
		}
	}

	void SetOpen(bool open)
	{
		isOpen = open;
		if (ani != null && ani.state != null)
		{
			ani.state.SetAnimation(0, open ? "Open" : "Idle", true);
		}
	}

	public void OnTrampleHero()
	{
		SetOpen(!isOpen);
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (isOpen)
		{
			Hero.TouchedByVillian(collision);
		}
	}
}
