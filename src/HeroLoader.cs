using UnityEngine;

/// <summary>
/// Puts the selected hero (Global.characterType) into the game scene from its prefab
/// (Hero/Hero_N, else Hero/Hero).
/// </summary>
public class HeroLoader : MonoBehaviour
{
	public const string HERO_PREFAB = "Hero/Hero";

	[HideInInspector]
	public GameObject loadedHero;

	void Awake()
	{
		LoadHero();
	}

	public GameObject LoadHero()
	{
		if (loadedHero != null)
		{
			return loadedHero;
		}

		int type = (int)Global.instance.characterType;
		GameObject pref = Resources.Load<GameObject>(HERO_PREFAB + "_" + type);
		if (pref == null)
		{
			pref = Resources.Load<GameObject>(HERO_PREFAB);
		}
		if (pref == null)
		{
			EFDebug.LogError("HeroLoader :: no hero prefab for " + type);
			return null;
		}

		loadedHero = Instantiate(pref);
		loadedHero.name = "Hero";
		loadedHero.transform.SetParent(transform);
		loadedHero.transform.localPosition = Vector3.zero;
		return loadedHero;
	}
}
