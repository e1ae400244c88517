// Stand-in for the engine's player loop: object registry, life cycle, frame order, deferred destroys, scenes, posted actions,
// the main thread's SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>A scene as the stand-in keeps it: a name and whether it is loaded.</summary>
	internal sealed class SceneData
	{
		internal readonly string name;
		internal readonly int handle;
		internal bool loaded = true;
		static int s_next;
		internal SceneData(string name) { this.name = name; handle = ++s_next; }
	}

	/// <summary>A frame runs the continuations queued when it began, once each operation started here (an async void
	/// method, a stand-in's background work) has posted or ended, so runs stay repeatable.</summary>
	sealed class MainThreadContext : SynchronizationContext
	{
		readonly ConcurrentQueue<(SendOrPostCallback d, object state)> m_queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
		int m_operations, m_due;

		public override void Post(SendOrPostCallback d, object state) { m_queue.Enqueue((d, state)); }
		public override void OperationStarted() { Interlocked.Increment(ref m_operations); }
		public override void OperationCompleted() { Interlocked.Decrement(ref m_operations); }
		public override SynchronizationContext CreateCopy() { return this; }

		internal bool Waiting { get { return m_queue.Count < Volatile.Read(ref m_operations); } }
		internal void BeginFrame() { m_due = m_queue.Count; }

		internal void Run()
		{
			for (; m_due > 0 && m_queue.TryDequeue(out var c); m_due--) EngineHost.Guard(() => c.d(c.state));
		}
	}

	/// <summary>
	/// The frame loop the host drives. One Step() is one frame of 1/30 s (times Time.timeScale). Order in a frame:
	/// posted actions, pending scene load, 2D trigger callbacks, Start, Update, coroutines, continuations posted to the
	/// SynchronizationContext, animators, LateUpdate, OnGUI, end-of-frame coroutines, deferred destroys.
	/// </summary>
	public static class EngineHost
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<(Object obj, double due)> s_destroyQueue = new List<(Object, double)>();
		static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
		static int s_deadCount;
		static MainThreadContext s_context = new MainThreadContext();
		static string s_dataPath;

		internal static SceneData ActiveSceneData = new SceneData("");
		internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
		internal static (string name, AsyncOperation op) s_pendingScene;

		/// <summary>Number of exceptions thrown by game code and caught by the loop since the last Reset.</summary>
		public static int ErrorCount { get; private set; }
		/// <summary>The last exception caught from game code (null if none since the last Reset).</summary>
		public static Exception LastError { get; private set; }
		/// <summary>Raised for each exception caught from game code (after it is printed to the error stream).</summary>
		public static event Action<Exception> ErrorRaised;

		/// <summary>Folder of Application.persistentDataPath (created when read).</summary>
		public static string DataPath
		{
			get
			{
				if (s_dataPath == null) s_dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(s_dataPath);
				return s_dataPath;
			}
			set { s_dataPath = value; }
		}

		/// <summary>Folder that holds Resources/ content: Resources beside the program.</summary>
		public static string ResourcesPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// ---- the loop ------------------------------------------------------------------------------------------

		/// <summary>Queues a stand-in's action to run at the start of the next frame (any thread).</summary>
		internal static void Post(Action action) { if (action != null) s_posted.Enqueue(action); }

		/// <summary>Marks the start of a stand-in's work on another thread (e.g. an HTTP request); the returned context's
		/// OperationCompleted marks its end. Until then frames wait, as for an await.</summary>
		internal static SynchronizationContext BeginBackgroundWork() { s_context.OperationStarted(); return s_context; }

		// Waits (up to 10 s) for the operations started on the main thread's context.
		static void WaitForBackgroundWork()
		{
			long deadline = Environment.TickCount64 + 10000;
			while (s_context.Waiting)
			{
				if (Environment.TickCount64 > deadline) { Console.Error.WriteLine("EngineHost: work still running after 10 s; frames go on."); return; }
				Thread.Sleep(1);
			}
		}

		/// <summary>The thread that runs scripts has the engine's SynchronizationContext.</summary>
		internal static void EnterMainThread()
		{
			if (SynchronizationContext.Current != s_context) SynchronizationContext.SetSynchronizationContext(s_context);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			EnterMainThread();
			WaitForBackgroundWork();
			s_context.BeginFrame();
			Time.Advance();
			while (s_posted.TryDequeue(out Action a)) Guard(a);
			if (s_pendingScene.op != null && s_pendingScene.op.allowSceneActivation) Guard(FinishSceneLoad);

			Guard(Physics2DStandIn.Step);

			foreach (Behaviour b in Snapshot())
			{
				if (b.m_live && !b.m_started && !b.m_destroyed && b is MonoBehaviour mb)
				{
					b.m_started = true;
					object r = Messages.Invoke(b, "Start");
					if (r is System.Collections.IEnumerator e && b.m_live) Coroutines.Start(mb, e, "Start");
				}
				else if (b.m_live && !b.m_started) b.m_started = true;
			}
			CallAll("Update");
			Coroutines.Run(false);
			s_context.Run();
			Guard(Animator.StepAll);
			CallAll("LateUpdate");
			CallAll("OnGUI");
			Coroutines.Run(true);
			Guard(RunDestroyQueue);
			Compact();
		}

		/// <summary>Runs frames for s seconds of game time (at least one frame when s &gt; 0).</summary>
		public static void RunSeconds(float s)
		{
			int frames = (int)Math.Ceiling(s * 30.0 - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds or maxSeconds of game time pass; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
		{
			int frames = (int)Math.Ceiling(maxSeconds * 30.0);
			for (int i = 0; i < frames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>Drops every object, scene, coroutine, queued action and clock value (for tests and restarts).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroyQueue.Clear();
			while (s_posted.TryDequeue(out Action _)) { }
			// The old run's awaits are dropped.
			s_context = new MainThreadContext();
			EnterMainThread();
			Coroutines.Clear();
			Physics2DStandIn.Clear();
			Resources.ClearCache();
			SceneManager.ClearHandlers();
			ActiveSceneData = new SceneData("");
			DontDestroyScene = new SceneData("DontDestroyOnLoad");
			s_pendingScene = (null, null);
			s_deadCount = 0;
			Time.ResetClock();
			ErrorCount = 0;
			LastError = null;
			ValuesState.Reset();
		}

		/// <summary>Root objects of the active scene, then those kept with DontDestroyOnLoad (active or not).</summary>
		public static GameObject[] RootObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_objects) if (IsRootOf(go, ActiveSceneData)) list.Add(go);
			foreach (GameObject go in s_objects) if (IsRootOf(go, DontDestroyScene)) list.Add(go);
			return list.ToArray();
		}

		internal static bool IsRootOf(GameObject go, SceneData s)
		{
			return !go.m_destroyed && !go.m_isAsset && (object)go.m_transform.m_parent == null && ReferenceEquals(go.m_scene, s);
		}

		/// <summary>Sends OnApplicationPause(paused) to the behaviours of every active object.</summary>
		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused, true); }

		static void Broadcast(string message, object arg, bool hasArg)
		{
			foreach (Behaviour b in Snapshot())
				if (!b.m_destroyed && b is MonoBehaviour && b.m_gameObject.ComputeActive())
					Messages.Invoke(b, message, arg, hasArg, out bool _);
		}

		static void CallAll(string message)
		{
			foreach (Behaviour b in Snapshot())
				if (b.m_live && b.m_started && !b.m_destroyed && b is MonoBehaviour && Messages.Has(b.GetType(), message))
					Messages.Invoke(b, message);
		}

		static Behaviour[] Snapshot() { return s_behaviours.ToArray(); }

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { ReportException(e); }
		}

		internal static void ReportException(Exception e)
		{
			ErrorCount++;
			LastError = e;
			Console.Error.WriteLine("Exception: " + e);
			Action<Exception> h = ErrorRaised;
			if (h != null) { try { h(e); } catch (Exception) { } }
		}

		// ---- registry ---------------------------------------------------------------------------------------

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void RegisterBehaviour(Behaviour b) { s_behaviours.Add(b); }
		internal static IEnumerable<GameObject> AllObjects() { return s_objects.ToArray(); }
		internal static IEnumerable<Behaviour> AllBehaviours() { return s_behaviours; }

		/// <summary>Live (not destroyed) objects of that type on active objects of the loaded scenes.</summary>
		internal static IEnumerable<Object> FindLive(Type type)
		{
			if (type == typeof(GameObject) || type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in s_objects.ToArray())
					if (!go.m_destroyed && go.ComputeActive()) yield return go;
			if (type == typeof(GameObject)) yield break;
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || !go.ComputeActive()) continue;
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		static void Compact()
		{
			if (s_deadCount == 0) return;
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_deadCount = 0;
		}

		// ---- activation ---------------------------------------------------------------------------------------

		/// <summary>Brings the life cycle of the object and its subtree in line with their activeInHierarchy.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (go.m_destroyed) return;
			bool now = go.ComputeActive();
			if (now != go.m_activeCached)
			{
				go.m_activeCached = now;
				foreach (Component c in go.m_components.ToArray())
				{
					if (go.m_destroyed || go.ComputeActive() != now) break;
					if (!(c is Behaviour b) || b.m_destroyed) continue;
					if (now) ActivateBehaviour(b);
					else if (b.m_live) DeactivateBehaviour(b);
				}
				if (!now)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour mb) Coroutines.StopWhere(mb, x => true);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				RefreshActivation(child.gameObject);
		}

		/// <summary>Awake (once) and, when enabled, OnEnable.</summary>
		internal static void ActivateBehaviour(Behaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Messages.Invoke(b, "Awake");
			}
			if (b.m_destroyed || !b.m_enabled || b.m_live || !b.m_gameObject.ComputeActive()) return;
			b.m_live = true;
			Messages.Invoke(b, "OnEnable");
			if (b.m_live && !b.m_destroyed) Guard(b.EngineOnEnable);
		}

		internal static void DeactivateBehaviour(Behaviour b)
		{
			b.m_live = false;
			Messages.Invoke(b, "OnDisable");
			Guard(b.EngineOnDisable);
		}

		// ---- destroy ----------------------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			foreach (var entry in s_destroyQueue) if (ReferenceEquals(entry.obj, obj) && t <= 0f) return;
			s_destroyQueue.Add((obj, t > 0f ? Time.s_time + t : -1.0));
		}

		static void RunDestroyQueue()
		{
			if (s_destroyQueue.Count == 0) return;
			var due = s_destroyQueue.FindAll(e => e.due < 0 || Time.s_time >= e.due - 1e-6);
			s_destroyQueue.RemoveAll(e => e.due < 0 || Time.s_time >= e.due - 1e-6);
			foreach (var e in due) if (!e.obj.m_destroyed) DestroyNow(e.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go) DestroyObject(go, true);
			else if (obj is Transform t) DestroyObject(t.gameObject, true);
			else if (obj is Component c) DestroyComponent(c);
			else obj.m_destroyed = true;
		}

		static void DestroyObject(GameObject go, bool detach)
		{
			if (go.m_destroyed) return;
			// OnDisable for the whole subtree first, as a deactivation would.
			bool wasActive = go.m_activeCached;
			foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyObject(child.gameObject, false);
			foreach (Component c in go.m_components.ToArray())
				if (!(c is Transform)) DestroyComponent(c);
			go.m_destroyed = true;
			go.m_transform.m_destroyed = true;
			s_deadCount++;
			if (detach && (object)go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed || c is Transform) return;
			if (c is Behaviour b)
			{
				if (b.m_live) DeactivateBehaviour(b);
				if (c is MonoBehaviour mb) Coroutines.StopWhere(mb, x => true);
				if (b.m_awoken) Messages.Invoke(b, "OnDestroy");
			}
			c.m_destroyed = true;
			s_deadCount++;
			if ((object)c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
		}

		// ---- scenes -----------------------------------------------------------------------------------------------

		internal static AsyncOperation QueueSceneLoad(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_progress = 0.9f;
			if (s_pendingScene.op != null) s_pendingScene.op.Complete();
			s_pendingScene = (name, op);
			return op;
		}

		static void FinishSceneLoad()
		{
			var (name, op) = s_pendingScene;
			s_pendingScene = (null, null);
			SceneData old = ActiveSceneData;
			foreach (GameObject go in s_objects.ToArray())
				if (IsRootOf(go, old)) DestroyObject(go, true);
			old.loaded = false;
			SceneData next = new SceneData(name);
			ActiveSceneData = next;
			Compact();
			SceneManager.RaiseLoaded(new Scene(next));
			op.Complete();
		}
	}
}
