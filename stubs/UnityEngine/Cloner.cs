// Stand-in for the engine's Instantiate: copies a GameObject tree, its components and their fields, remapping references inside the tree.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] markers decide what a clone copies, as in the engine
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if ((object)original == null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)srcGo == null)
			{
				// A plain asset (ScriptableObject, TextAsset, ...): a field-wise copy.
				Object copy = (Object)CreateInstance(original.GetType());
				var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
				CopyFields(original, copy, m);
				copy.m_name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root = CloneTree(srcGo, map, pairs);
			root.m_name = srcGo.name + "(Clone)";
			foreach (var (src, dst) in pairs)
			{
				CopyFields(src, dst, map);
				if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
			}

			// Place it: under the parent (local values kept unless worldPositionStays) or as a root of the active scene.
			Transform rt = root.m_transform;
			if ((object)parent != null)
			{
				Vector3 world = rt.m_localPosition;
				rt.m_parent = parent;
				parent.m_children.Add(rt);
				root.m_isAsset = parent.gameObject.m_isAsset;
				if (worldPositionStays) rt.position = world;
			}
			else
			{
				root.m_scene = EngineHost.ActiveSceneData;
			}
			EngineHost.RefreshActivation(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject dst = new GameObject(src.m_name, true);
			dst.m_activeSelf = src.m_activeSelf;
			dst.m_tag = src.m_tag;
			dst.m_layer = src.m_layer;
			map[src] = dst;
			map[src.m_transform] = dst.m_transform;
			pairs.Add((src.m_transform, dst.m_transform));
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)CreateInstance(c.GetType());
				dst.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				if (child.m_destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.m_transform.m_parent = dst.m_transform;
				dst.m_transform.m_children.Add(cc.m_transform);
			}
			return dst;
		}

		static object CreateInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		/// <summary>Fields below the engine's own base classes (and the stand-in components' data fields).</summary>
		static FieldInfo[] CopyableFields(Type type)
		{
			lock (s_fields)
			{
				if (s_fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						// Private fields are copied too, unlike Unity, which copies only public
						// fields and those marked [SerializeField]; here only constants,
						// [NoClone], [NonSerialized] and delegate fields are left out.
						if (f.IsLiteral || f.IsDefined(typeof(NoCloneAttribute)) || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
						if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						list.Add(f);
					}
				}
				fs = list.ToArray();
				s_fields[type] = fs;
				return fs;
			}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CopyableFields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map);
				if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
			}
		}

		/// <summary>The value the clone gets: engine objects of the tree remapped, lists/arrays and serializable
		/// classes copied, other references kept; Skip leaves the clone's own default.</summary>
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (t.IsValueType) return v;
			if (v is Delegate) return Skip;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (typeof(Delegate).IsAssignableFrom(et)) return Skip;
				Array copy = Array.CreateInstance(et, arr.Length);
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					object e = CopyValue(arr.GetValue(i), map);
					copy.SetValue(ReferenceEquals(e, Skip) ? null : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				if (typeof(Delegate).IsAssignableFrom(et)) return Skip;
				IList copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map);
					copy.Add(ReferenceEquals(c, Skip) ? null : c);
				}
				return copy;
			}
			if (v is IEnumerable) return Skip;   // dictionaries, sets, queues: not serialized, the clone keeps its own
			if ((t.Attributes & TypeAttributes.Serializable) != 0)
			{
				object copy = CreateInstance(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			// A reference to a class not marked [Serializable] is shared with the original here,
			// whereas Unity does not serialize such a field and the clone keeps its own initial
			// value.
			return v;
		}
	}
}
