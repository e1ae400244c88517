// Stand-in for UnityEngine.GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	/// <summary>
	/// Unlike Unity's GameObject, this stub has no public tag, layer or scene property, no
	/// parameterless constructor, no constructor taking component types, and no FindWithTag; tag
	/// and layer exist only as m_tag and m_layer.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NoClone] internal readonly List<Component> m_components = new List<Component>();
		[NoClone] internal bool m_activeSelf = true;
		[NoClone] internal bool m_activeCached;      // the activeInHierarchy value the life cycle last acted on
		[NoClone] internal bool m_isAsset;           // a loaded prefab (outside every scene)
		[NoClone] internal SceneData m_scene;        // meaningful on roots only
		[NoClone] internal string m_tag = "Untagged";
		[NoClone] internal int m_layer;
		[NoClone] internal RectTransform m_transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool detached)
		{
			m_name = name ?? "";
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineHost.Register(this);
			if (detached)
			{
				m_scene = null;
			}
			else
			{
				m_scene = EngineHost.ActiveSceneData;
				EngineHost.RefreshActivation(this);
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return ComputeActive(); } }

		internal bool ComputeActive()
		{
			if (m_destroyed || !m_activeSelf) return false;
			Transform p = m_transform.m_parent;
			if ((object)p != null) return p.gameObject.ComputeActive();
			return m_scene != null && m_scene.loaded;
		}

		public void SetActive(bool value)
		{
			if (m_destroyed) return;
			m_activeSelf = value;
			EngineHost.RefreshActivation(this);
		}

		/// <summary>
		/// A plain string comparison: a tag that is not defined just gives false in this stub,
		/// whereas Unity rejects an undefined tag with an error.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }

		// ---- components ------------------------------------------------------------------------------------

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed) return null;
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return m_transform;
			// Unlike Unity, no [RequireComponent] dependencies are added alongside the new
			// component in this stub.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is Behaviour b && ComputeActive() && m_activeCached) EngineHost.ActivateBehaviour(b);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is Behaviour b) EngineHost.RegisterBehaviour(b);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (!c.m_destroyed && c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Walk(includeInactive)) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		/// <summary>This object and its descendants, depth first; inactive ones (and their subtrees) skipped unless asked.</summary>
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !ComputeActive()) yield break;
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (GameObject g in child.gameObject.Walk(includeInactive))
					yield return g;
		}

		// ---- messages ----------------------------------------------------------------------------------------

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (m_destroyed || !ComputeActive()) return;
			bool found = Messages.Send(this, methodName, value, value != null);
			// Unity reports a missing receiver as an error through its own log; this stub writes
			// it straight to standard error, so Debug log handlers never see it.
			if (!found && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		// ---- find ----------------------------------------------------------------------------------------------

		/// <summary>An active object of that name (or ending with that "a/b" path) in the loaded scenes.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.AllObjects())
			{
				if (!go.ComputeActive() || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_parent;
					ok = (object)t != null && t.gameObject.name == parts[i];
				}
				if (ok && rooted && (object)t.m_parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}
	}
}
