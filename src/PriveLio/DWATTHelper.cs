/*
 * Sends analytics events to the Unity log only: every public method passes its arguments in order
 * to Write, which puts "DWATT " before them and joins them with " | ", so each event is one line,
 * e.g. "DWATT stage_end | False | 2".
 */
using UnityEngine;
using PriveLio.Promotion;

namespace PriveLio
{
	/// <summary>
	/// Analytics events, one log line each with all their values.
	/// </summary>
	public static class DWATTHelper
	{
		public static void logEvent(string eventName, string key, string value)
		{
			Write(eventName, key, value);
		}

		public static void logEvent(string eventName, string action, string zone, string network, AdManagerV3.AdType adType)
		{
			Write(eventName, action, zone, network, adType);
		}

		public static void logEvent(string eventName, string action, string zone, string network, AdManagerV3.AdType adType, float delay)
		{
			Write(eventName, action, zone, network, adType, delay);
		}

		public static void startStageEvent(string stage)
		{
			Write("stage_start", stage);
		}

		public static void endStageEvent(bool success, int starCount)
		{
			Write("stage_end", success, starCount);
		}

		static void Write(params object[] values)
		{
			Debug.Log("DWATT " + string.Join(" | ", values));
		}
	}
}
