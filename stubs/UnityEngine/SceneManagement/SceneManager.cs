// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes are names; loading clears the old roots.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal readonly SceneData m_data;
		internal Scene(SceneData data) { m_data = data; }

		public string name { get { return m_data == null ? null : m_data.name; } }
		public int handle { get { return m_data == null ? 0 : m_data.handle; } }

		public override bool Equals(object other) { return other is Scene s && ReferenceEquals(s.m_data, m_data); }
		public override int GetHashCode() { return handle; }
	}

	public class SceneManager
	{
		/// <summary>Raised when a load finishes, after the old scene's objects are gone; objects made here belong to the new scene.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(EngineHost.ActiveSceneData); }

		/// <summary>Starts loading: on the next frame the old scene's root objects (not DontDestroyOnLoad) are destroyed,
		/// the scene becomes the active one and sceneLoaded is raised.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.QueueSceneLoad(sceneName); }

		internal static void RaiseLoaded(Scene scene)
		{
			UnityAction<Scene, LoadSceneMode> h = sceneLoaded;
			if (h == null) return;
			foreach (Delegate d in h.GetInvocationList())
				EngineHost.Guard(() => ((UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single));
		}

		internal static void ClearHandlers() { sceneLoaded = null; }
	}
}
