using UnityEngine;

namespace PriveLio.Diagnostics
{
	/// <summary>
	/// Log levels over Debug. A failed Assert logs an error and the code goes on, so callers check
	/// again after it.
	/// </summary>
	public static class Debugger
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}

		public static void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}

		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				Debug.LogError("Assert : " + message);
		}
	}
}
