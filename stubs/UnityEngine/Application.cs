// Stand-in for UnityEngine.Application and UnityEngine.RuntimePlatform: an Android device whose data folder the host chooses.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public class Application
	{
		/// <summary>The folder the game saves in: EngineHost.DataPath.</summary>
		public static string persistentDataPath { get { return EngineHost.DataPath; } }

		/// <summary>The folder that holds Resources/.</summary>
		public static string dataPath { get { return Path.GetDirectoryName(EngineHost.ResourcesPath); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>Every address opened, oldest first (for the host and the tests).</summary>
		public static readonly List<string> openedUrls = new List<string>();

		public static void OpenURL(string url)
		{
			lock (openedUrls) openedUrls.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}

		/// <summary>True once the game asked to quit.</summary>
		public static bool quitRequested { get; private set; }

		internal static void ResetQuit() { quitRequested = false; }

		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("[Application] Quit");
		}
	}
}
