using UnityEngine;

/// <summary>
/// Holds the effect prefabs (the firework shown when a fish or a bonus mark is gained). Made on
/// first use when the scene has none.
/// </summary>
public class FxManager : MonoBehaviour
{
	public const string FIREWORK_PREFAB = "Fx/Fx_Firework";

	private static FxManager _instance = null;

	public GameObject prefFxFirework;

	public static FxManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("FxManager");
				go.AddComponent<FxManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;

		if (prefFxFirework == null)
		{
			prefFxFirework = Resources.Load<GameObject>(FIREWORK_PREFAB);
		}
	}
}
