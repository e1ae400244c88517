/*
 * Builds a map in the editor by placing footholds through the foothold manager, then saves it as
 * JSON in the app's persistent data folder: a header with version and length, and a data section
 * with foothold, villain and event flag arrays. Loading clears everything first, rebuilds each
 * section through MapLoader, switches off the behaviours on villains and flags, and renumbers the
 * footholds. Awake has to link the foothold manager back to this manager first. Without a foothold
 * manager, create, undo, save and load do nothing.
 */
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// Manager of the map editor scene: places footholds through FootHoldManager, undoes and clears,
/// and saves or loads the map as a .json file in persistentDataPath (the files ChangeStage lists).
/// A map's villains and event flags are loaded through MapLoader and kept standing still.
/// </summary>
public class MapEditManager : MonoBehaviour
{
	public FootHoldManager footHoldManager;
	public MapLoader mapLoader;
	public Transform villiansParent, eventFlagParent;
	public string mapVersion = "0.1.0";

	void Awake()
	{
		if (footHoldManager == null)
		{
			footHoldManager = FindObjectOfType<FootHoldManager>();
		}
		if (footHoldManager != null)
		{
			footHoldManager.mapManager = this;
		}
	}

	public GameObject CreateFootHold(FootHold.TYPE type, float x, float y)
	{
		GameObject pref = MapLoader.GetFootHoldPrefab(type);
		if (pref == null || footHoldManager == null)
		{
			return null;
		}

		footHoldManager.selectedObjTypeNo = type;
		GameObject go = footHoldManager.CreateObject(pref, new Vector3(x, y, 0f));
		footHoldManager.selectedObject = go;
		footHoldManager.AddObjectToLast(go);
		return go;
	}

	/// <summary>
	/// "type x y", e.g. "0 1.5 4": the form a typed command delivers.
	/// </summary>
	public void OnBtnSelect_Create(string spec)
	{
		// Spaces and commas both split and empty entries are dropped, so "0 1.5 4" and "0, 1.5,4"
		// both give type 0 at (1.5, 4). Parts after the third are ignored. A part that is not a
		// number makes Parse throw.
		string[] parts = spec.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length < 3)
		{
			return;
		}
		int type = int.Parse(parts[0]);
		// With the invariant culture, "1.5" reads with a dot whatever the device locale is.
		float x = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
		float y = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
		CreateFootHold((FootHold.TYPE)type, x, y);
	}

	public void OnBtnSelect_Undo()
	{
		if (footHoldManager != null)
		{
			footHoldManager.RemoveLastObject();
		}
	}

	public void OnBtnSelect_Clear()
	{
		if (footHoldManager != null)
		{
			footHoldManager.ClearMap();
		}
		mapLoader.ClearData(villiansParent);
		mapLoader.ClearData(eventFlagParent);
		GG.AllObjectManager.Clear();
		// Resets the static id counter so footholds placed after a clear are numbered from 0
		// again.
		FootHoldManager.objId = 0;
	}

	public static string GetMapPath(string fileName)
	{
		// "stage1" becomes "stage1.json"; "stage1.json" stays as it is.
		if (!fileName.EndsWith(".json"))
		{
			fileName += ".json";
		}
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Writes the map in the format MapManager reads; the map length is the highest foothold.
	/// </summary>
	public void OnBtnSelect_Save(string fileName)
	{
		if (footHoldManager == null || string.IsNullOrEmpty(fileName))
		{
			return;
		}

		// Length starts at 0, so footholds at y 2, 7.5 and 4 give 7.5, and a map with every
		// foothold at or below 0 saves 0. Every child counts here, even one that the loop below
		// skips for having no FootHold.
		float length = 0f;
		Transform parent = footHoldManager.transform;
		for (int i = 0; i < parent.childCount; i++)
		{
			float y = parent.GetChild(i).localPosition.y;
			if (y > length)
			{
				length = y;
			}
		}

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("header");
		writer.WriteObjectStart();
		writer.WritePropertyName("version");
		writer.Write(mapVersion);
		writer.WritePropertyName("length");
		writer.Write((double)length);
		writer.WriteObjectEnd();
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("foothold");
		writer.WriteArrayStart();
		for (int i = 0; i < parent.childCount; i++)
		{
			FootHold foothold = parent.GetChild(i).GetComponent<FootHold>();
			if (foothold == null)
			{
				continue;
			}
			writer.WriteObjectStart();
			foothold.ToJsonData(writer);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		writer.WritePropertyName("villian");
		writer.WriteArrayStart();
		for (int i = 0; i < villiansParent.childCount; i++)
		{
			Transform villian = villiansParent.GetChild(i);
			writer.WriteObjectStart();
			writer.WritePropertyName("type");
			// The villain's name minus "Villian_" is looked up in villianNames, so
			// "Villian_Octopus" gives "Octopus", which is 2. A name not in the list writes -1,
			// which LoadVillianData skips.
			writer.Write(System.Array.IndexOf(MapLoader.villianNames, villian.name.Replace("Villian_", "")));
			writer.WritePropertyName("x");
			// Positions are rounded to two decimals, so 1.234 is saved as 1.23.
			writer.Write(System.Math.Round(villian.localPosition.x, 2));
			writer.WritePropertyName("y");
			writer.Write(System.Math.Round(villian.localPosition.y, 2));
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		writer.WritePropertyName("eventflag");
		writer.WriteArrayStart();
		for (int i = 0; i < eventFlagParent.childCount; i++)
		{
			writer.WriteObjectStart();
			eventFlagParent.GetChild(i).GetComponent<EventFlag>().ToJsonData(writer);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();

		File.WriteAllText(GetMapPath(fileName), writer.ToString());
		Global.instance.curStageFileName = Path.GetFileName(GetMapPath(fileName));
	}

	/// <summary>
	/// Replaces the map with a saved one, loaded as play loads it, and renumbers the footholds.
	/// </summary>
	public void OnBtnSelect_Load(string fileName)
	{
		string path = GetMapPath(fileName);
		if (footHoldManager == null || !File.Exists(path))
		{
			return;
		}

		// Clearing first keeps loaded objects from piling onto the current ones and restarts objId
		// at 0.
		OnBtnSelect_Clear();

		// With no "data" section the map stays empty, but the ids are still renumbered and the
		// file name is still recorded.
		JsonData data = JsonIO.getJsonData(JsonIO.getTextToJsonData(File.ReadAllText(path)), "data");
		if (data != null)
		{
			// Passes false for the relay flag and ignores the returned sliding flag, since the
			// editor does not play the stage.
			mapLoader.LoadFootHoldData(JsonIO.getJsonData(data, "foothold"), footHoldManager.transform, false);
			mapLoader.LoadVillianData(JsonIO.getJsonData(data, "villian"), villiansParent);
			mapLoader.LoadEventFlagData(JsonIO.getJsonData(data, "eventflag"), eventFlagParent);
		}
		// Their play behaviours do not run in the editor.
		foreach (MonoBehaviour b in villiansParent.GetComponentsInChildren<MonoBehaviour>()) b.enabled = false;
		foreach (MonoBehaviour b in eventFlagParent.GetComponentsInChildren<MonoBehaviour>()) b.enabled = false;
		footHoldManager.ObjIdReAssign();
		Global.instance.curStageFileName = Path.GetFileName(path);
	}
}
