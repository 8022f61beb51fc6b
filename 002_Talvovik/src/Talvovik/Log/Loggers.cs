/*
 * Each logger subclasses the previous one and turns one more level back on: ErrorLogger makes
 * debug and info do nothing, InfoLogger restores info, and DebugLogger restores debug. Errors go
 * to Debug.LogError, while info and debug both go to Debug.Log, each formatted with the base
 * class's FORMAT from name and text.
 */
using UnityEngine;

namespace Talvovik.Log
{
	/// <summary>
	/// Writes errors only.
	/// </summary>
	public class ErrorLogger : Logger
	{
		public ErrorLogger (string name) : base(name) {}

		public override void debug (string text) {}

		public override void info (string text) {}

		public override void error (string text)
		{
			Debug.LogError(string.Format(FORMAT, name, text));
		}
	}

	/// <summary>
	/// Writes info and errors.
	/// </summary>
	public class InfoLogger : ErrorLogger
	{
		public InfoLogger (string name) : base(name) {}

		public override void info (string text)
		{
			Debug.Log(string.Format(FORMAT, name, text));
		}
	}

	/// <summary>
	/// Writes everything.
	/// </summary>
	public class DebugLogger : InfoLogger
	{
		public DebugLogger (string name) : base(name) {}

		public override void debug (string text)
		{
			Debug.Log(string.Format(FORMAT, name, text));
		}
	}
}
