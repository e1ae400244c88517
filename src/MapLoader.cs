using UnityEngine;
using LitJson;

/// <summary>
/// Builds a stage from the map JSON's sections: footholds, villains and event flags, each entry
/// {type, x, y} made from its prefab under the given parent, plus the decoration under the sea.
/// The map's length is its highest foothold.
/// </summary>
public class MapLoader : MonoBehaviour
{
	public const string FOOTHOLD_PREFAB = "Map/FootHold_";
	public const string VILLIAN_PREFAB = "Map/Villian_";
	public const string EVENTFLAG_PREFAB = "Map/EventFlag_";
	public const string UNDER_OCEAN_PREFAB = "Map/UnderOcean";

	/// <summary>
	/// Villain types of the map's "villian" entries.
	/// </summary>
	public static readonly string[] villianNames = { "StarFish", "SwordFish", "Octopus" };

	/// <summary>
	/// Event flag prefab of a map "eventflag" type: -1 bonus mark, 0 fish, 1 flying fish, 2 surface
	/// fish (EventFlag.TYPE), 3 ice wall.
	/// </summary>
	public static string GetEventFlagName(int type)
	{
		switch (type)
		{
			case (int)EventFlag.TYPE.bonus_score_mark: return "BonusScoreMark";
			case (int)EventFlag.TYPE.fish: return "Fish";
			case (int)EventFlag.TYPE.fish_fly: return "FishFly";
			case (int)EventFlag.TYPE.fish_surface: return "FishSurface";
			case (int)EventFlag.TYPE.max: return "IceWall";
		}
		return null;
	}

	public float mapLength;

	public static GameObject GetFootHoldPrefab(FootHold.TYPE type)
	{
		GameObject pref = Resources.Load<GameObject>(FOOTHOLD_PREFAB + type.ToString());
		if (pref == null && type != FootHold.TYPE.NORMAL)
		{
			pref = Resources.Load<GameObject>(FOOTHOLD_PREFAB + FootHold.TYPE.NORMAL.ToString());
		}
		return pref;
	}

	static bool IsList(JsonData data)
	{
		return data != null && data.IsArray;
	}

	static GameObject Create(GameObject pref, Transform parent, JsonData entry)
	{
		GameObject go = Instantiate(pref);
		go.name = pref.name;
		go.transform.SetParent(parent);
		go.transform.localScale = pref.transform.localScale;
		float x = JsonIO.getFloatValue(entry, "x");
		float y = JsonIO.getFloatValue(entry, "y");
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// Returns whether the stage slides: a slide map or any sliding foothold.
	/// </summary>
	public bool LoadFootHoldData(JsonData data, Transform parent, bool isRelayGame)
	{
		mapLength = 0f;
		bool isSliding = Global.instance.curStage != null
			&& Global.instance.curStage.stage_kind == STAGE_KIND.NORMAL_STAGE
			&& Global.instance.curStage.normal_stage_type == NORMAL_STAGE_TYPE.SLIDE_MAP;

		if (!IsList(data))
		{
			return isSliding;
		}

		for (int i = 0; i < data.Count; i++)
		{
			JsonData entry = data[i];
			FootHold.TYPE type = (FootHold.TYPE)JsonIO.getIntValue(entry, "type", 0);
			GameObject pref = GetFootHoldPrefab(type);
			if (pref == null)
			{
				continue;
			}

			GameObject go = Create(pref, parent, entry);
			FootHold foothold = go.GetComponent<FootHold>();
			if (foothold != null)
			{
				foothold.objId = i;
				foothold.SetData(entry);
				if (foothold.type == FootHold.TYPE.SLIDE)
				{
					isSliding = true;
				}
			}

			float y = go.transform.localPosition.y;
			if (y > mapLength)
			{
				mapLength = y;
			}
		}

		return isSliding;
	}

	public void LoadVillianData(JsonData data, Transform parent)
	{
		if (!IsList(data))
		{
			return;
		}

		for (int i = 0; i < data.Count; i++)
		{
			int type = JsonIO.getIntValue(data[i], "type", 0);
			if (type < 0 || type >= villianNames.Length)
			{
				continue;
			}
			GameObject pref = Resources.Load<GameObject>(VILLIAN_PREFAB + villianNames[type]);
			if (pref == null)
			{
				continue;
			}
			Create(pref, parent, data[i]);
		}
	}

	/// <summary>
	/// Places the flags with EventFlag.SetData and counts the bonus marks in PlayManager.
	/// </summary>
	public void LoadEventFlagData(JsonData data, Transform parent)
	{
		if (!IsList(data))
		{
			return;
		}

		for (int i = 0; i < data.Count; i++)
		{
			string name = GetEventFlagName(JsonIO.getIntValue(data[i], "type", 0));
			if (name == null)
			{
				continue;
			}
			GameObject pref = Resources.Load<GameObject>(EVENTFLAG_PREFAB + name);
			if (pref == null)
			{
				continue;
			}

			GameObject go = Create(pref, parent, data[i]);
			EventFlag flag = go.GetComponent<EventFlag>();
			if (flag != null)
			{
				flag.SetData(data[i]);
				// The flag takes its kind from the map entry (prefab data cannot name the "type" field).
				int type = JsonIO.getIntValue(data[i], "type", 0);
				if (System.Enum.IsDefined(typeof(EventFlag.TYPE), type))
				{
					flag.type = (EventFlag.TYPE)type;
				}
				if (flag is BonusScoreMark && PlayManager.instanceEnabled)
				{
					PlayManager.instance.AddBonusMarkCount();
				}
			}
		}
	}

	/// <summary>
	/// The decoration under the sea, below the hero's start.
	/// </summary>
	public void CreateUnderOceanObject(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		GameObject pref = Resources.Load<GameObject>(UNDER_OCEAN_PREFAB);
		if (pref == null)
		{
			return;
		}
		GameObject go = Instantiate(pref);
		go.name = pref.name;
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(0f, -6f, 0f);
	}

	/// <summary>
	/// Removes everything under the parent at once, so a map loaded right after starts clean.
	/// </summary>
	public void ClearData(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		int i = parent.childCount;
		while (i-- > 0)
		{
			DestroyImmediate(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The footholds of the stage just played, before the next stage of a relay game is placed.
	/// </summary>
	public void ClearFoothold(Transform parent)
	{
		ClearData(parent);
		mapLength = 0f;
	}
}
