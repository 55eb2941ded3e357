// Engine stand-in: Debug (log lines go to the console: messages to stdout, warnings and errors to stderr).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }

		// Called by the scripts' ENABLE_DEBUG lines.
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
