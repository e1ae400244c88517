// Stand-in for the engine's player loop: object registry, life cycle, frame order, deferred destroys, scenes, posted actions.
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

	/// <summary>
	/// The frame loop the host drives. One Step() is one frame of 1/30 s (times Time.timeScale). Order in a frame:
	/// posted actions, pending scene load, 2D trigger callbacks, Start, Update, coroutines, animators, LateUpdate,
	/// OnGUI, end-of-frame coroutines, deferred destroys.
	/// </summary>
	public static class EngineHost
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<(Object obj, double due)> s_destroyQueue = new List<(Object, double)>();
		static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
		static int s_deadCount;
		static string s_dataPath, s_resourcesPath;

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

		/// <summary>Folder that holds Resources/ content (default: Resources beside the program).</summary>
		public static string ResourcesPath
		{
			get { return s_resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_resourcesPath = value; Resources.ClearCache(); }
		}

		// ---- the loop ------------------------------------------------------------------------------------------

		/// <summary>Queues an action to run at the start of the next frame (any thread).</summary>
		public static void Post(Action action) { if (action != null) s_posted.Enqueue(action); }

		static int s_background, s_abandoned;

		/// <summary>How long (real time) one Step waits for background work to end; 10 s by default.</summary>
		public static int BackgroundWaitMilliseconds { get; set; } = 10000;

		/// <summary>Marks the start of work on another thread whose result will be Post()ed (e.g. an HTTP request). Until the
		/// matching EndBackgroundWork, each Step first waits (up to BackgroundWaitMilliseconds) so that frames run in game time
		/// do not outrun the reply and runs stay repeatable.</summary>
		public static void BeginBackgroundWork() { Interlocked.Increment(ref s_background); }

		/// <summary>Marks the end of background work (call it after posting the result).</summary>
		public static void EndBackgroundWork()
		{
			int left = Interlocked.Decrement(ref s_background);
			if (left < 0) { Interlocked.Exchange(ref s_background, 0); left = 0; }
			if (Volatile.Read(ref s_abandoned) > left) Volatile.Write(ref s_abandoned, left);
		}

		static void WaitForBackgroundWork()
		{
			if (Volatile.Read(ref s_background) <= Volatile.Read(ref s_abandoned)) return;
			long deadline = Environment.TickCount64 + BackgroundWaitMilliseconds;
			while (Volatile.Read(ref s_background) > Volatile.Read(ref s_abandoned))
			{
				if (Environment.TickCount64 > deadline)
				{
					// Given up on: later frames no longer wait for the works running now.
					Volatile.Write(ref s_abandoned, Volatile.Read(ref s_background));
					Console.Error.WriteLine("EngineHost: background work still running after " + BackgroundWaitMilliseconds + " ms; frames go on.");
					return;
				}
				Thread.Sleep(1);
			}
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			WaitForBackgroundWork();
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
			Interlocked.Exchange(ref s_background, 0);
			Volatile.Write(ref s_abandoned, 0);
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
