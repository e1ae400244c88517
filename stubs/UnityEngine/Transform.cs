// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, positions composed from parents (no rotation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NoClone] internal Transform m_parent;
		[NoClone] internal readonly List<Transform> m_children = new List<Transform>();

		internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		// ---- hierarchy -------------------------------------------------------------------------------------

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (m_destroyed || ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; (object)t != null; t = t.m_parent)
				if (ReferenceEquals(t, this)) return;   // would make a cycle
			Vector3 worldPos = position;
			Vector3 worldScale = lossyScale;
			GameObject go = gameObject;
			SceneData oldScene = root.gameObject.m_scene;
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if ((object)p != null)
			{
				p.m_children.Add(this);
				go.m_isAsset = p.gameObject.m_isAsset;
			}
			else
			{
				go.m_scene = oldScene;
			}
			if (worldPositionStays)
			{
				position = worldPos;
				Vector3 ps = (object)p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			EngineHost.RefreshActivation(go);
		}

		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0 || part == ".") continue;
				Transform next = null;
				if (part == "..") next = cur.m_parent;
				else foreach (Transform c in cur.m_children) if (c.gameObject.name == part) { next = c; break; }
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// ---- placement ---------------------------------------------------------------------------------------

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_parent == null) return m_localScale;
				Vector3 p = m_parent.lossyScale;
				return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if ((object)m_parent == null) return m_localPosition;
				Vector3 pp = m_parent.position, ps = m_parent.lossyScale;
				// World position here is the parent's position plus the parent's lossy scale times
				// localPosition, with no rotation applied, unlike Unity, where the parent's
				// rotation also turns the offset.
				return new Vector3(pp.x + ps.x * m_localPosition.x, pp.y + ps.y * m_localPosition.y, pp.z + ps.z * m_localPosition.z);
			}
			set
			{
				if ((object)m_parent == null) { m_localPosition = value; return; }
				Vector3 pp = m_parent.position, ps = m_parent.lossyScale;
				m_localPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
			}
		}

		public void Translate(Vector3 translation) { position = position + translation; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		/// <summary>The local x, y (anchors are not modelled).</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_localPosition.x, m_localPosition.y); }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}

		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		public Rect rect
		{
			// The size here comes from sizeDelta alone, while Unity adds the span between the
			// anchors, so the two agree only when the min and max anchors coincide.
			get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) m_sizeDelta = new Vector2(size, m_sizeDelta.y);
			else m_sizeDelta = new Vector2(m_sizeDelta.x, size);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
