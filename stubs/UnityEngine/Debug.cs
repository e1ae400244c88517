// Stand-in for UnityEngine.Debug: log lines go to the console (errors and warnings to stderr).
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Debug] " + message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[Debug] warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("[Debug] error: " + message); }
	}
}
