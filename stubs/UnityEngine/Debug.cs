// Stand-in for UnityEngine.Debug: prints each log line to the console.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[warning] " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[error] " + message);
		}
	}
}
