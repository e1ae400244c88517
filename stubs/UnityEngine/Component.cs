// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (life cycle driven by EngineHost, coroutines, Invoke).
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

		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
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

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Messages.Invoke(this, methodName, value, value != null, out bool found);
			if (!(r is IEnumerator e))
			{
				if (!found) Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!m_gameObject.ComputeActive()) return null;
			return Coroutines.Start(this, e, methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) Coroutines.StopWhere(this, c => c.m_root == routine); }
		public void StopCoroutine(string methodName) { Coroutines.StopWhere(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Coroutines.StopWhere(this, c => true); }

		// ---- Invoke ------------------------------------------------------------------------------------------

		public void Invoke(string methodName, float time) { StartInvoke(methodName, time); }
		public void CancelInvoke() { Coroutines.StopWhere(this, c => c.m_invokeName != null); }
		public void CancelInvoke(string methodName) { Coroutines.StopWhere(this, c => c.m_invokeName == methodName); }

		void StartInvoke(string methodName, float time)
		{
			if (!isActiveAndEnabled && !(m_gameObject != null && m_gameObject.ComputeActive())) return;
			Coroutine c = Coroutines.Start(this, InvokeRoutine(methodName, time), null);
			if (c != null) c.m_invokeName = methodName;
		}

		IEnumerator InvokeRoutine(string methodName, float time)
		{
			if (time > 0f) yield return new WaitForSeconds(time);
			else yield return null;
			Messages.Invoke(this, methodName, null, false, out bool _);
		}
	}
}
