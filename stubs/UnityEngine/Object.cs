// Stand-in for UnityEngine.Object: names, ids, fake-null comparison, Instantiate, Destroy, Find and DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Marks an engine-internal field that Instantiate must not copy (structural or run-time state).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NoCloneAttribute : Attribute { }

	public class Object
	{
		static int s_nextId;

		/// <summary>
		/// Unity exposes this id through GetInstanceID; this stub has no such public method and
		/// uses the id only as the hash code.
		/// </summary>
		[NoClone] internal int m_instanceId = ++s_nextId;
		[NoClone] internal bool m_destroyed;
		[NoClone] internal string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return m_instanceId; }

		public override bool Equals(object other)
		{
			if (other == null) return m_destroyed;
			return ReferenceEquals(this, other);
		}

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null, yNull = (object)y == null;
			if (xNull && yNull) return true;
			if (xNull) return y.m_destroyed;
			if (yNull) return x.m_destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_destroyed; }

		// ---- Instantiate -------------------------------------------------------------------------------------

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
		/// <summary>
		/// Only these two forms exist in this stub; Unity's Instantiate overloads taking a position
		/// and rotation, or an instantiateInWorldSpace flag, are absent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false); }

		// ---- Destroy -------------------------------------------------------------------------------------------

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c) go = c.gameObject;
			if ((object)go == null || go.m_destroyed) return;
			GameObject root = go.transform.root.gameObject;
			if (root.m_isAsset) return;
			root.m_scene = EngineHost.DontDestroyScene;
			EngineHost.RefreshActivation(root);
		}

		// ---- Find ----------------------------------------------------------------------------------------------

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindLive(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineHost.FindLive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

	}
}
