using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers: the save files (Easy Save style: a file name plus a key), the popup and top
/// canvases, a collector of graphic children and a lister of Resources/.
/// </summary>
public static class Util
{
	/// <summary>
	/// Save files of the game under persistentDataPath; ES2Delete(string.Empty) removes them all.
	/// ("../social_data" lies outside that folder and is kept.)
	/// </summary>
	static readonly string[] saveFileNames = { "save_data", "save_cache_data", "account_data", "config_data", "notice_data" };

	public const string PopupCanvasName = "PopupCanvas";
	public const string TopCanvasName = "TopCanvas";

	#region Save files

	/// <summary>
	/// The file of a save name: a path relative to persistentDataPath ("../social_data" is one
	/// folder up).
	/// </summary>
	public static string GetSavePath(string fileName)
	{
		return Path.GetFullPath(Path.Combine(Application.persistentDataPath, fileName));
	}

	/// <summary>
	/// The key/value object of a save file; empty when the file is missing or is not such an object.
	/// </summary>
	static JsonObject ReadSave(string fileName)
	{
		string path = GetSavePath(fileName);
		if (!File.Exists(path))
		{
			return new JsonObject();
		}

		try
		{
			JsonObject data = JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8)) as JsonObject;
			if (data != null)
			{
				return data;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Util: unreadable save " + fileName + " : " + e.Message);
		}
		return new JsonObject();
	}

	/// <summary>
	/// Writes the whole file through a temporary file, so a save is never left half written.
	/// </summary>
	static void WriteFile(string fileName, byte[] bytes)
	{
		string path = GetSavePath(fileName);
		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}

		string temp = path + ".tmp";
		File.WriteAllBytes(temp, bytes);
		File.Move(temp, path, true);
	}

	static void WriteSave(string fileName, JsonObject data)
	{
		WriteFile(fileName, Encoding.UTF8.GetBytes(data.ToJsonString()));
	}

	public static void ES2Save<T>(string fileName, string key, T value)
	{
		JsonObject data = ReadSave(fileName);
		data[key] = JsonSerializer.SerializeToNode(value);
		WriteSave(fileName, data);
	}

	/// <summary>
	/// The value saved under key, or default(T) (null for a string) when there is none.
	/// </summary>
	public static T ES2Load<T>(string fileName, string key)
	{
		return ES2Load<T>(fileName, key, default(T));
	}

	/// <summary>
	/// The value saved under key, or defaultValue when the file, the key or a value of type T is
	/// missing.
	/// </summary>
	public static T ES2Load<T>(string fileName, string key, T defaultValue)
	{
		JsonObject data = ReadSave(fileName);
		JsonNode node;
		if (!data.TryGetPropertyValue(key, out node) || node == null)
		{
			return defaultValue;
		}

		try
		{
			return node.Deserialize<T>();
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	public static bool ES2Exists(string fileName, string key)
	{
		return ReadSave(fileName).ContainsKey(key);
	}

	/// <summary>
	/// Deletes a save file; string.Empty deletes every save file of the game.
	/// </summary>
	public static void ES2Delete(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			for (int i = 0; i < saveFileNames.Length; i++)
			{
				ES2Delete(saveFileNames[i]);
			}
			return;
		}

		string path = GetSavePath(fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// Replaces a whole save file with raw bytes (a save brought back from the cloud).
	/// </summary>
	public static void ES2SaveRow(string fileName, byte[] bytes)
	{
		WriteFile(fileName, bytes ?? new byte[0]);
	}

	/// <summary>
	/// The raw bytes of a whole save file; empty when it does not exist.
	/// </summary>
	public static byte[] ES2LoadRow(string fileName)
	{
		string path = GetSavePath(fileName);
		if (!File.Exists(path))
		{
			return new byte[0];
		}
		return File.ReadAllBytes(path);
	}

	#endregion

	#region Canvases

	/// <summary>
	/// Where popups go: the popup canvas of the scene's ButtonInfo, else an active object named
	/// "PopupCanvas" or "Canvas", else a new "PopupCanvas" object.
	/// </summary>
	public static Transform GetPopupCanvas()
	{
		if (ButtonInfo.instance != null && ButtonInfo.instance.subPopupCanvas != null)
		{
			return ButtonInfo.instance.subPopupCanvas;
		}

		GameObject canvas = GameObject.Find(PopupCanvasName);
		if (canvas == null)
		{
			canvas = GameObject.Find("Canvas");
		}
		if (canvas == null)
		{
			canvas = new GameObject(PopupCanvasName);
		}
		return canvas.transform;
	}

	/// <summary>
	/// The top-most canvas: an active object named "TopCanvas", made when the scene has none.
	/// </summary>
	public static Transform GetTopCanvas()
	{
		GameObject canvas = GameObject.Find(TopCanvasName);
		if (canvas == null)
		{
			canvas = new GameObject(TopCanvasName);
		}
		return canvas.transform;
	}

	/// <summary>
	/// Moves a popup onto the top-most canvas, keeping its local position.
	/// </summary>
	public static void SetTopCanvas(GameObject popup)
	{
		if (popup == null)
		{
			return;
		}
		PopupUtil.SetPopupCanvas(popup, GetTopCanvas());
	}

	#endregion

	/// <summary>
	/// Adds root and every object below it (inactive ones included) that has a Graphic.
	/// </summary>
	public static void FindAllGraphicChild(Transform root, List<GameObject> result)
	{
		if (root == null || result == null)
		{
			return;
		}

		if (root.GetComponent<Graphic>() != null)
		{
			result.Add(root.gameObject);
		}

		for (int i = 0; i < root.childCount; i++)
		{
			FindAllGraphicChild(root.GetChild(i), result);
		}
	}

	/// <summary>
	/// Names (without extensions) of the resources in the folder Resources/path, sorted; empty when
	/// the folder does not exist.
	/// </summary>
	public static string[] GetResourcesDirectories(string path)
	{
		string folder = Path.Combine(Application.dataPath, "Resources", path ?? string.Empty);
		if (!Directory.Exists(folder))
		{
			return new string[0];
		}

		List<string> names = new List<string>();
		foreach (string file in Directory.GetFiles(folder))
		{
			string name = Path.GetFileName(file);
			int dot = name.IndexOf('.');
			if (dot > 0)
			{
				name = name.Substring(0, dot);
			}
			if (name.Length > 0 && !names.Contains(name))
			{
				names.Add(name);
			}
		}
		names.Sort(string.CompareOrdinal);
		return names.ToArray();
	}
}
