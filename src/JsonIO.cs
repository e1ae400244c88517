/*
 * Static helpers over LitJson. They parse text or Resources text assets into JsonData, read typed
 * values by key with fallback defaults, write small int collections as pretty-printed JSON, and
 * save JSON strings through FileIO.SaveTextFile with a .json extension. Readers return null when
 * the input or key is absent, so callers test for null before reading deeper.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

public class JsonIO
{
	public JsonIO ()
	{
	}
	
	/// <summary>
	/// Null text returns null without reaching the parser. Empty or malformed text is left to
	/// JsonMapper.
	/// </summary>
	public static JsonData StringToJson(string text)
	{
		if(text == null)
		{
			return null;
		}

		return JsonMapper.ToObject(text);
    }
	

	///<summary>
	///JsonString를 파일로 저장하는 함수
	///</summary>
	///<param name='_path'>
	///Path of the save folder
	///</param>
	///<param name='_filename'>
	///Filename, without format
	///</param>
	///<param name='_jsonString'>
	///JsonString is the file to be saved
	///Can be used a person to make the JSON (JsonMaker.cs)
	///</param>
	///<returns><c>true</c>if you have saved the file, <c>false</c> if not saved</returns>
	public static bool SaveJsonString(string _path, string _filename, string _jsonString)
	{	
		//save to UserFiles
		return FileIO.SaveTextFile (_path, _filename, _jsonString, ".json");
	}
	
	/// <summary>
	/// Builds {propertyName: {key: value, ...}} by iterating over values. keys must therefore hold
	/// at least as many strings, and every value must be a boxed int or the cast throws.
	/// </summary>
	public static string MakeIntArrayToJson(object[] keys, object[] values, string propertyName)
	{
		JsonWriter writer = new JsonWriter();
		writer.PrettyPrint = true;
		
		writer.WriteObjectStart();
		writer.WritePropertyName(propertyName);
		writer.WriteObjectStart();
		for (int i = 0; i < values.Length; i++)
		{
			writer.WritePropertyName((string)keys[i]);
			writer.Write((int)values[i]);
		}
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();

		return writer.TextWriter.ToString();
	}
	
	/// <summary>
	/// Builds {propertyName: [v0, v1, ...]}. For example, values {1, 2} under "ids" yields an
	/// object whose "ids" property is the array [1, 2].
	/// </summary>
	public static string MakeIntArrayToJson(object[] values, string propertyName)
	{
		JsonWriter writer = new JsonWriter();
		writer.PrettyPrint = true;
		
		writer.WriteObjectStart();
		writer.WritePropertyName(propertyName);
		writer.WriteArrayStart();
		for (int i = 0; i < values.Length; i++)
		{
			writer.Write((int)values[i]);
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();
		
		return writer.TextWriter.ToString();
	}
	
	/// <summary>
	/// Reverses the array form above. It finds the property and converts each element from its
	/// string form with int.Parse. It returns null when the text yields no data or the property is
	/// missing.
	/// </summary>
	public static int[] MakeJsonToIntArray(string jsonString, string propertyName)
	{
		JsonData data = getTextToJsonData (jsonString);
		if (data == null)
		{
			return null;
		}

		JsonData jArray = getJsonData (data, propertyName);
		if(jArray != null)
		{
			int[] values = new int[jArray.Count];		
			for(int i = 0; i < jArray.Count; i++)
			{
				values[i] = int.Parse(jArray[i].ToString());
			}
			return values;		
		}
		
		return null;
	}

	///<summary>
	///Loads a JSON text resource at path
	///</summary>
	public static JsonData getFileToJsonData(string path)
	{
		// The path is relative to a Resources folder and has no extension. A missing asset yields
		// null.
		TextAsset txtData = Resources.Load<TextAsset>(path);
		if(txtData == null)
		{
			return null;
		}
		
		JsonReader reader = new JsonReader(txtData.text);
		return JsonMapper.ToObject(reader);
	}

	public static JsonData getTextAssetToJsonData(TextAsset jsonData)
	{
		if(jsonData == null)
		{
			return null;
		}

		JsonReader reader = new JsonReader(jsonData.text);
		return JsonMapper.ToObject(reader);
	}

	public static JsonData getTextToJsonData(string text)
	{
		JsonReader reader = new JsonReader(text);
		return JsonMapper.ToObject(reader);
	}

	public static string getStringValue(JsonData json, string key, string defaultValue = "")
	{
		// The value must be a JSON string. A number or boolean under the key returns defaultValue.
		if (json.Keys.Contains (key) && json[key] != null && json[key].IsString)
		{
			return json[key].ToString();
		}
		return defaultValue;
	}
	
	public static int getIntValue(JsonData json, string key, int defaultValue = 0)
	{
		if (json.Keys.Contains (key) && json [key] != null && json[key].IsInt)
		{
			return int.Parse(json [key].ToString ());
		}
		return defaultValue;
	}

	public static long getLongValue(JsonData json, string key, long defaultValue = 0)
	{
		// Any present value is parsed from its text form, with no kind check, unlike the string,
		// int and bool getters.
		if (json.Keys.Contains(key) && json[key] != null)
		{
			return long.Parse(json[key].ToString());
		}
		return defaultValue;
	}

	public static bool getBoolValue(JsonData json, string key, bool defaultValue = false)
	{
		if (json.Keys.Contains (key) && json[key] != null && json[key].IsBoolean)
		{
			return bool.Parse(json [key].ToString ());
		}
		return defaultValue;
	}
	
	public static float getFloatValue(JsonData json, string key, float defaultValue = 0f)
	{
		if (json.Keys.Contains(key) && json[key] != null)
		{
			// Doubles go through float.Parse, and any other present value is parsed as an int. So
			// 3.5 returns 3.5f and 7 returns 7f.
			if (json[key].IsDouble)
			{
				return float.Parse(json[key].ToString());
			}
			
			return int.Parse(json[key].ToString());
		}
		
		return defaultValue;
	}

	/// <summary>
	/// Returns the nested node itself, which is how MakeJsonToIntArray reaches the array.
	/// </summary>
	public static JsonData getJsonData(JsonData json, string key)
	{
		if (json.Keys.Contains (key) && json[key] != null)
		{
			return json[key];
		}
		return null;
	}

	public static void WriteKeyValue(JsonWriter writer, string key, string value)
	{
		writer.WritePropertyName(key);
		writer.Write(value);
	}

	public static void WriteKeyValue(JsonWriter writer, string key, bool value)
	{
		writer.WritePropertyName(key);
		writer.Write(value);
	}

	public static void WriteKeyValue(JsonWriter writer, string key, int value)
	{
		writer.WritePropertyName(key);
		writer.Write(value);
	}
}
