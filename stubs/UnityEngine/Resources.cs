// Stand-in for UnityEngine.Resources and TextAsset: reads EngineHost.ResourcesPath (texts, prefab files, blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public TextAsset() { }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static Dictionary<string, string> s_index;   // lower-case relative path -> full path

		internal static void ClearCache()
		{
			foreach (Object o in s_cache.Values) if (o is GameObject go) EngineHost.DestroyNow(go);
			s_cache.Clear();
			s_index = null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>A prefab (path.prefab.json), a text (path.json / path.txt / path.bytes), a blank placeholder for
		/// sprites, textures, fonts and sounds, or null when nothing fits.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + "|" + path.ToLowerInvariant();
			if (s_cache.TryGetValue(key, out Object hit) && !hit.m_destroyed) return hit;

			Object result = null;
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = LoadPrefab(path);
				if ((object)prefab != null)
				{
					if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
					return prefab;
				}
			}
			if (result == null && (type == typeof(TextAsset) || type == typeof(Object)))
			{
				string file = FindFile(path, ".json", ".txt", ".bytes", ".xml", ".csv");
				if (file != null) result = new TextAsset { m_bytes = File.ReadAllBytes(file), m_name = LastPart(path) };
			}
			if (result == null && type != typeof(Object) && type != typeof(TextAsset) && type != typeof(GameObject)
				&& !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				// A type with no file, such as a sprite, texture, font or sound type, gets a new
				// blank instance named after the path's last part here, where Unity returns null
				// when no asset is found at the path.
				result = (Object)Activator.CreateInstance(type);
				result.name = LastPart(path);
			}
			if (result != null) s_cache[key] = result;
			return result;
		}

		static GameObject LoadPrefab(string path)
		{
			string key = "prefab|" + path.ToLowerInvariant();
			if (s_cache.TryGetValue(key, out Object hit) && !hit.m_destroyed) return (GameObject)hit;
			string file = FindFile(path, ".prefab.json");
			if (file == null) return null;
			GameObject go = PrefabLoader.Load(File.ReadAllText(file), LastPart(path), file);
			if ((object)go != null) s_cache[key] = go;
			return go;
		}

		static string LastPart(string path)
		{
			int i = path.LastIndexOf('/');
			return i < 0 ? path : path.Substring(i + 1);
		}

		/// <summary>The file for path + one of the extensions: exact first, then ignoring case (as the engine does).</summary>
		static string FindFile(string path, params string[] exts)
		{
			string root = EngineHost.ResourcesPath;
			foreach (string ext in exts)
			{
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			if (s_index == null)
			{
				s_index = new Dictionary<string, string>();
				if (Directory.Exists(root))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
						s_index[Path.GetRelativePath(root, f).Replace('\\', '/').ToLowerInvariant()] = f;
			}
			foreach (string ext in exts)
				if (s_index.TryGetValue((path + ext).ToLowerInvariant(), out string f)) return f;
			return null;
		}
	}
}
