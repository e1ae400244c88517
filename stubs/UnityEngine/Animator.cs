// Stand-in for UnityEngine.Animator and its relatives (no clips): named states with a length, events and state machine behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		protected ScriptableObject() { }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = type.Name;
			return so;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		/// <summary>
		/// OnStateMachineExit is never called by this stub.
		/// </summary>
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}

	public struct AnimatorStateInfo
	{
	}

	public class AnimatorControllerParameter
	{
		internal string m_Name = "";

		public string name { get { return m_Name; } }
	}

	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	/// <summary>The controller data read from a prefab (shared by clones, never changed).</summary>
	internal sealed class AnimatorData
	{
		internal sealed class State
		{
			internal string name;
			internal float length = 0.5f;
			internal string[] events = new string[0];
			internal Type[] behaviours = new Type[0];
			internal string[] show = new string[0];
			internal string next;
		}

		internal readonly Dictionary<string, State> states = new Dictionary<string, State>();
		internal string[] parameters = new string[0];
	}

	public class Animator : Behaviour
	{
		internal AnimatorData m_data;
		public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
		public float speed = 1f;

		[NoClone] AnimatorData.State m_state;
		[NoClone] float m_stateTime;
		[NoClone] bool m_playing;
		[NoClone] readonly HashSet<string> m_triggers = new HashSet<string>();
		[NoClone] readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		[NoClone] readonly Dictionary<Type, StateMachineBehaviour> m_behaviours = new Dictionary<Type, StateMachineBehaviour>();

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				if (m_data == null) return new AnimatorControllerParameter[0];
				return Array.ConvertAll(m_data.parameters, n => new AnimatorControllerParameter { m_Name = n });
			}
		}

		public void SetTrigger(string name)
		{
			// Unlike Unity, where a trigger is a parameter read by transitions, a trigger named
			// like a known state enters that state at once; any other name only stays in
			// m_triggers.
			if (m_data != null && m_data.states.ContainsKey(name) && isActiveAndEnabled) { m_triggers.Remove(name); Enter(name); }
			else m_triggers.Add(name);
		}

		public void ResetTrigger(string name) { m_triggers.Remove(name); }
		/// <summary>
		/// No transition reads these bools in this stub, unlike Unity's controller.
		/// </summary>
		public void SetBool(string name, bool value) { m_bools[name] = value; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		/// <summary>
		/// The layer argument is ignored here.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (m_data == null || !m_data.states.ContainsKey(stateName)) return;
			Enter(stateName);
			m_stateTime = m_state.length * Math.Max(0f, normalizedTime);
		}

		StateMachineBehaviour BehaviourOf(Type t)
		{
			if (!m_behaviours.TryGetValue(t, out StateMachineBehaviour b))
			{
				b = (StateMachineBehaviour)ScriptableObject.CreateInstance(t);
				m_behaviours[t] = b;
			}
			return b;
		}

		/// <summary>Starts a state: the state left early gets OnStateExit (not its events), the new one OnStateEnter.</summary>
		void Enter(string name)
		{
			AnimatorData.State left = m_playing ? m_state : null;
			m_state = null;
			m_playing = false;
			if (left != null) ExitBehaviours(left);
			if (m_destroyed || !m_data.states.TryGetValue(name, out AnimatorData.State s)) return;
			m_state = s;
			m_stateTime = 0f;
			m_playing = true;
			// What a clip's active curves would switch on: children by path.
			foreach (string path in s.show)
			{
				Transform child = transform.Find(path);
				if (child != null) child.gameObject.SetActive(true);
			}
			foreach (Type t in s.behaviours)
			{
				StateMachineBehaviour b = BehaviourOf(t);
				EngineHost.Guard(() => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
			}
		}

		void ExitBehaviours(AnimatorData.State s)
		{
			foreach (Type t in s.behaviours)
			{
				if (m_destroyed) return;
				StateMachineBehaviour b = BehaviourOf(t);
				EngineHost.Guard(() => b.OnStateExit(this, new AnimatorStateInfo(), 0));
			}
		}

		internal override void EngineOnEnable()
		{
			m_state = null;
			m_playing = false;
			if (m_data != null && m_data.states.ContainsKey("")) Enter("");
		}

		internal override void EngineOnDisable() { m_playing = false; }

		/// <summary>Advances every playing animator by one frame (called by EngineHost after the coroutines).</summary>
		internal static void StepAll()
		{
			foreach (Behaviour b in new List<Behaviour>(EngineHost.AllBehaviours()))
				if (b is Animator a && a.m_live && a.m_playing && !a.m_destroyed) a.Tick();
		}

		void Tick()
		{
			float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			m_stateTime += dt;
			AnimatorData.State s = m_state;
			if (m_stateTime + 1e-5f < s.length) return;
			m_playing = false;
			// Events all fire when the state ends, not at their own times in the clip as Unity's
			// animation events do.
			foreach (string e in s.events)
			{
				if (m_destroyed || !m_gameObject.ComputeActive()) return;
				m_gameObject.SendMessage(e, SendMessageOptions.RequireReceiver);   // a missing receiver is reported, as the engine does
			}
			if (m_destroyed) return;
			ExitBehaviours(s);
			if (!m_destroyed && ReferenceEquals(m_state, s) && !m_playing && !string.IsNullOrEmpty(s.next) && isActiveAndEnabled)
				Enter(s.next);
		}
	}
}
