// Stand-in for UnityEngine.Application and UnityEngine.RuntimePlatform: an Android device whose data folder the host chooses.
using System;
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

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}
	}
}
