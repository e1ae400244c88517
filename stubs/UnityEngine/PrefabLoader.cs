// Stand-in for the engine's prefab deserialisation: builds a GameObject tree from a Resources/**/*.prefab.json file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Prefab format: { "name", "active", "tag", "layer", "position": [x,y(,z)], "scale": [...], "size": [w,h] (RectTransform
	/// sizeDelta), "components": [ { "type": "Full.Type.Name", member: value, ... } ], "children": [ ... ] }.
	/// Member values: strings into engine-object members are paths in the prefab ("." root, "A/B" child path, "A/B:Type" for a
	/// given component) or "res:Path" (Resources.Load); arrays/lists of those; numbers, booleans, strings as they are; vectors and
	/// colours as arrays of numbers; enums by name; objects for serializable classes; UnityEvent members take arrays of
	/// "path:Method[:argument]". Animator: "states": { "Name": { "length", "events", "behaviours", "show" (child paths a clip switches on), "next" } }, "parameters".
	/// </summary>
	public static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		/// <summary>Builds the tree, kept outside every scene (an asset): use it through Object.Instantiate.</summary>
		public static GameObject Load(string json, string defaultName, string sourceForErrors = null)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var pending = new List<(Component, JsonElement)>();
				GameObject root = Build(doc.RootElement, null, defaultName, pending);
				foreach (var (comp, data) in pending)
				{
					foreach (JsonProperty p in data.EnumerateObject())
					{
						if (p.Name == "type") continue;
						try { Apply(comp, p.Name, p.Value, root); }
						catch (Exception e)
						{
							Console.Error.WriteLine("Prefab " + (sourceForErrors ?? defaultName) + ": " + comp.GetType().Name + "." + p.Name + ": " + e.Message);
						}
					}
				}
				return root;
			}
		}

		/// <summary>Finds a type by full name (then by short name) in every loaded assembly.</summary>
		public static Type FindType(string name)
		{
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out Type t)) return t;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = a.GetType(name, false);
					if (t != null) break;
				}
				if (t == null)
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					{
						Type[] types;
						try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
						t = Array.Find(types, x => x.Name == name && typeof(Object).IsAssignableFrom(x));
						if (t != null) break;
					}
				if (t != null) s_types[name] = t;
				return t;
			}
		}

		static GameObject Build(JsonElement node, GameObject parent, string defaultName, List<(Component, JsonElement)> pending)
		{
			string name = node.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
			GameObject go = new GameObject(name, true);
			go.m_isAsset = true;
			if ((object)parent != null)
			{
				go.m_transform.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add(go.m_transform);
			}
			if (node.TryGetProperty("active", out JsonElement act)) go.m_activeSelf = act.GetBoolean();
			if (node.TryGetProperty("tag", out JsonElement tag)) go.m_tag = tag.GetString();
			if (node.TryGetProperty("layer", out JsonElement layer)) go.m_layer = layer.GetInt32();
			if (node.TryGetProperty("position", out JsonElement pos)) go.m_transform.m_localPosition = (Vector3)ToValue(pos, typeof(Vector3), go);
			if (node.TryGetProperty("scale", out JsonElement sc)) go.m_transform.m_localScale = (Vector3)ToValue(sc, typeof(Vector3), go);
			if (node.TryGetProperty("size", out JsonElement size)) go.m_transform.m_sizeDelta = (Vector2)ToValue(size, typeof(Vector2), go);

			if (node.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type t = FindType(typeName);
					if (t == null || !typeof(Component).IsAssignableFrom(t))
					{
						Console.Error.WriteLine("Prefab " + name + ": unknown component type " + typeName);
						continue;
					}
					Component comp = typeof(Transform).IsAssignableFrom(t) ? go.m_transform : go.AddComponent(t);
					pending.Add((comp, c.Clone()));
				}
			if (node.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement ch in children.EnumerateArray()) Build(ch, go, "GameObject", pending);
			return go;
		}

		static void Apply(Component comp, string member, JsonElement value, GameObject root)
		{
			if (comp is Animator anim && (member == "states" || member == "parameters"))
			{
				ApplyAnimator(anim, member, value);
				return;
			}
			if (member == "enabled" && comp is Behaviour b) { b.m_enabled = value.GetBoolean(); return; }
			Type t = comp.GetType();
			// Any instance field that is not readonly or const is filled, public or private,
			// whatever its attributes, and when no field matches, a settable property is used
			// instead; Unity's serializer fills only public or SerializeField fields and never
			// sets properties.
			FieldInfo f = FindField(t, member);
			PropertyInfo p = f == null ? FindProperty(t, member) : null;
			if (f == null && p == null) throw new MissingMemberException("no field or settable property " + member);
			Type mt = f != null ? f.FieldType : p.PropertyType;
			if (IsEventType(mt))
			{
				object ev = f != null ? f.GetValue(comp) : p.GetValue(comp);
				if (ev == null)
				{
					ev = Activator.CreateInstance(mt, true);
					if (f != null) f.SetValue(comp, ev); else p.SetValue(comp, ev);
				}
				AddCalls(ev, value, root);
				return;
			}
			object v = ToValue(value, mt, root);
			if (f != null) f.SetValue(comp, v); else p.SetValue(comp, v);
		}

		static FieldInfo FindField(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly && !f.IsLiteral) return f;
			}
			return null;
		}

		static PropertyInfo FindProperty(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static bool IsEventType(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
			return false;
		}

		/// <summary>Each entry "path:Method[:argument]" becomes AddPersistentCall(target object, method, argument).</summary>
		static void AddCalls(object ev, JsonElement value, GameObject root)
		{
			MethodInfo add = ev.GetType().GetMethod("AddPersistentCall", new[] { typeof(GameObject), typeof(string), typeof(string) });
			foreach (JsonElement e in value.EnumerateArray())
			{
				string[] parts = e.GetString().Split(new[] { ':' }, 3);
				GameObject target = FindPath(root, parts[0]);
				if ((object)target == null) throw new ArgumentException("no object at path " + parts[0]);
				add.Invoke(ev, new object[] { target, parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : null });
			}
		}

		static GameObject FindPath(GameObject root, string path)
		{
			if (string.IsNullOrEmpty(path) || path == ".") return root;
			Transform t = root.m_transform.Find(path);
			return (object)t == null ? null : t.gameObject;
		}

		static object ToValue(JsonElement v, Type type, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			Type under = Nullable.GetUnderlyingType(type) ?? type;

			if (typeof(Object).IsAssignableFrom(under)) return ToObject(v.GetString(), under, root);
			if (under == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (under == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (under.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(under, v.GetString(), true) : Enum.ToObject(under, v.GetInt64());
			if (under.IsPrimitive || under == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), under, CultureInfo.InvariantCulture);

			if (under.IsArray)
			{
				Type et = under.GetElementType();
				List<JsonElement> items = new List<JsonElement>(v.EnumerateArray());
				Array arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(ToValue(items[i], et, root), i);
				return arr;
			}
			if (under.IsGenericType && under.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = under.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(under);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(ToValue(e, et, root));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array && under.IsValueType)
			{
				// Vectors, colours, rects: the numbers fill the public fields in order (a colour given as r,g,b is opaque).
				object box = Activator.CreateInstance(under);
				FieldInfo[] fs = under.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
				{
					if (i >= fs.Length) break;
					fs[i].SetValue(box, Convert.ChangeType(e.GetDouble(), fs[i].FieldType, CultureInfo.InvariantCulture));
					i++;
				}
				if (i == 3 && fs.Length == 4 && fs[3].Name == "a")
					fs[3].SetValue(box, Convert.ChangeType(fs[3].FieldType == typeof(byte) ? 255.0 : 1.0, fs[3].FieldType));
				return box;
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(under, true);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					// Nested serializable objects take any writable field or settable property
					// here as well, where Unity fills only their serialized fields.
					FieldInfo f = FindField(under, p.Name);
					if (f != null) { f.SetValue(o, ToValue(p.Value, f.FieldType, root)); continue; }
					PropertyInfo pi = FindProperty(under, p.Name);
					if (pi != null) pi.SetValue(o, ToValue(p.Value, pi.PropertyType, root));
				}
				return o;
			}
			throw new FormatException("cannot read " + v.GetRawText() + " as " + under.Name);
		}

		/// <summary>"res:Path" loads a resource; otherwise a path in the prefab, optionally "path:TypeName" for a component.</summary>
		static Object ToObject(string s, Type type, GameObject root)
		{
			if (s == null) return null;
			if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
			string path = s, compType = null;
			int colon = s.IndexOf(':');
			if (colon >= 0) { path = s.Substring(0, colon); compType = s.Substring(colon + 1); }
			GameObject go = FindPath(root, path);
			if ((object)go == null) throw new ArgumentException("no object at path " + path);
			if (compType != null)
			{
				Type ct = FindType(compType);
				return ct == null ? null : go.GetComponent(ct);
			}
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			if (typeof(Component).IsAssignableFrom(type))
			{
				Component c = go.GetComponent(type);
				if ((object)c == null) throw new ArgumentException("no " + type.Name + " on " + path);
				return c;
			}
			throw new ArgumentException("a path cannot give a " + type.Name);
		}

		static void ApplyAnimator(Animator anim, string member, JsonElement value)
		{
			if (anim.m_data == null) anim.m_data = new AnimatorData();
			AnimatorData d = anim.m_data;
			if (member == "parameters")
			{
				List<string> names = new List<string>();
				foreach (JsonElement e in value.EnumerateArray()) names.Add(e.GetString());
				d.parameters = names.ToArray();
				return;
			}
			foreach (JsonProperty sp in value.EnumerateObject())
			{
				AnimatorData.State s = new AnimatorData.State { name = sp.Name };
				JsonElement sv = sp.Value;
				if (sv.TryGetProperty("length", out JsonElement len)) s.length = (float)len.GetDouble();
				if (sv.TryGetProperty("next", out JsonElement next)) s.next = next.GetString();
				if (sv.TryGetProperty("events", out JsonElement evs))
				{
					List<string> list = new List<string>();
					foreach (JsonElement e in evs.EnumerateArray()) list.Add(e.GetString());
					s.events = list.ToArray();
				}
				if (sv.TryGetProperty("show", out JsonElement shows))
				{
					List<string> list = new List<string>();
					foreach (JsonElement e in shows.EnumerateArray()) list.Add(e.GetString());
					s.show = list.ToArray();
				}
				if (sv.TryGetProperty("behaviours", out JsonElement bs))
				{
					List<Type> list = new List<Type>();
					foreach (JsonElement e in bs.EnumerateArray())
					{
						Type t = FindType(e.GetString());
						if (t == null || !typeof(StateMachineBehaviour).IsAssignableFrom(t))
							Console.Error.WriteLine("Animator state " + sp.Name + ": unknown state machine behaviour " + e.GetString());
						else list.Add(t);
					}
					s.behaviours = list.ToArray();
				}
				d.states[sp.Name] = s;
			}
		}
	}
}
