// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (life cycle driven by EngineHost, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NoClone] internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return (object)m_gameObject == null ? null : m_gameObject.m_transform; } }

		public override string name
		{
			get { return (object)m_gameObject == null ? m_name : m_gameObject.name; }
			set { if ((object)m_gameObject != null) m_gameObject.name = value; else m_name = value; }
		}

		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[NoClone] internal bool m_enabled = true;
		[NoClone] internal bool m_awoken;
		[NoClone] internal bool m_live;      // OnEnable has run and OnDisable has not
		[NoClone] internal bool m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_destroyed || (object)m_gameObject == null) return;
				if (value && m_gameObject.m_activeCached && m_gameObject.ComputeActive()) EngineHost.ActivateBehaviour(this);
				else if (!value && m_live) EngineHost.DeactivateBehaviour(this);
			}
		}

		public bool isActiveAndEnabled { get { return !m_destroyed && m_enabled && (object)m_gameObject != null && m_gameObject.ComputeActive(); } }

		/// <summary>Engine-side hooks for stand-in components (Animator, colliders); called after the user's message methods.</summary>
		internal virtual void EngineOnEnable() { }
		internal virtual void EngineOnDisable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		// ---- coroutines ------------------------------------------------------------------------------------

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (m_destroyed || (object)m_gameObject == null || !m_gameObject.ComputeActive())
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		/// <summary>
		/// Only the Coroutine overload exists here; Unity can also stop a coroutine by its
		/// IEnumerator or by method name, and this stub has no StartCoroutine(string).
		/// </summary>
		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
		public void StopAllCoroutines() { Coroutines.StopWhere(this, c => true); }
	}
}
