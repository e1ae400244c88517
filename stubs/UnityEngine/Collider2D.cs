// Stand-in for UnityEngine.Collider2D / BoxCollider2D and the 2D trigger callbacks (axis-aligned boxes, no rotation, no forces).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset = new Vector2(0f, 0f);

		/// <summary>The world box as (minX, minY, maxX, maxY).</summary>
		internal virtual bool WorldBox(out float x0, out float y0, out float x1, out float y1)
		{
			x0 = y0 = x1 = y1 = 0f;
			return false;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override bool WorldBox(out float x0, out float y0, out float x1, out float y1)
		{
			Transform t = transform;
			Vector3 p = t.position, s = t.lossyScale;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hw = Math.Abs(size.x * s.x) / 2f, hh = Math.Abs(size.y * s.y) / 2f;
			x0 = cx - hw; x1 = cx + hw; y0 = cy - hh; y1 = cy + hh;
			return true;
		}
	}

	/// <summary>Each frame: pairs of enabled colliders on active objects, at least one a trigger, whose boxes overlap get
	/// OnTriggerEnter2D once, OnTriggerStay2D while they overlap and OnTriggerExit2D when they part or one goes away.</summary>
	internal static class Physics2DStandIn
	{
		static readonly Dictionary<(Collider2D, Collider2D), bool> s_touching = new Dictionary<(Collider2D, Collider2D), bool>();

		static bool Usable(Collider2D c) { return !c.m_destroyed && c.m_live && c.m_gameObject.ComputeActive(); }

		internal static void Step()
		{
			List<Collider2D> cols = new List<Collider2D>();
			foreach (Behaviour b in EngineHost.AllBehaviours()) if (b is Collider2D c && Usable(c)) cols.Add(c);

			var boxes = new (float x0, float y0, float x1, float y1)[cols.Count];
			for (int i = 0; i < cols.Count; i++)
				if (!cols[i].WorldBox(out boxes[i].x0, out boxes[i].y0, out boxes[i].x1, out boxes[i].y1)) boxes[i] = (1f, 1f, 0f, 0f);
			var now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					if (!(a.isTrigger || b.isTrigger)) continue;
					var p = boxes[i]; var q = boxes[j];
					if (p.x0 < q.x1 && q.x0 < p.x1 && p.y0 < q.y1 && q.y0 < p.y1 && !ReferenceEquals(a.m_gameObject, b.m_gameObject)) now.Add((a, b));
				}

			HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>(now);
			var exits = new List<(Collider2D, Collider2D)>();
			foreach (var pair in s_touching.Keys) if (!current.Contains(pair)) exits.Add(pair);
			foreach (var pair in exits)
			{
				s_touching.Remove(pair);
				Deliver(pair.Item1, pair.Item2, "OnTriggerExit2D");
			}
			foreach (var pair in now)
			{
				bool stay = s_touching.ContainsKey(pair);
				s_touching[pair] = true;
				Deliver(pair.Item1, pair.Item2, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
		}

		static void Deliver(Collider2D a, Collider2D b, string message)
		{
			Send(a, b, message);
			Send(b, a, message);
		}

		/// <summary>The message goes to every behaviour of the collider's object (enabled or not) while the object is active.</summary>
		static void Send(Collider2D self, Collider2D other, string message)
		{
			GameObject go = self.m_gameObject;
			if ((object)go == null || go.m_destroyed || !go.ComputeActive()) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed && Messages.Has(mb.GetType(), message))
					Messages.Invoke(mb, message, other, true, out bool _);
		}

		internal static void Clear() { s_touching.Clear(); }
	}
}
