using System;
using System.Globalization;
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio.GDPR.Promotion;

namespace PriveLio
{
	public class BMPlatform
	{
		/// <summary>
		/// True on the first launch ever only.
		/// </summary>
		public bool isFirstRun;
	}

	public static class Platform
	{
		const string LAUNCHED_KEY = "BMPlatform.launched";
		const string GDPR_AGREED_KEY = "GDPRAgreed";

		// EU members and the rest of the EEA.
		static readonly string[] EU_REGIONS = {
			"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT",
			"LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO",
		};

		public static string RecoverPoint { get; private set; }

		public static void Init()
		{
			Context.BMPlatform = new BMPlatform();
			Context.BMPlatform.isFirstRun = !PlayerPrefs.HasKey(LAUNCHED_KEY);
			PlayerPrefs.SetInt(LAUNCHED_KEY, 1);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Calls a callback that is set; what it throws is logged and goes no further.
		/// </summary>
		public static void SafeCallback(Action callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debugger.LogError("Platform.SafeCallback : " + e);
			}
		}

		public static void SafeCallback<T>(Action<T> callback, T arg)
		{
			if (callback != null)
				SafeCallback(() => callback(arg));
		}

		/// <summary>
		/// Records the point that the app leaves from, such as "social" or "click".
		/// </summary>
		public static void SetRecoverPoint(string name)
		{
			RecoverPoint = name;
			Debugger.Log("Platform.SetRecoverPoint : " + name);
		}

		// The region is the last part of the device's culture name, e.g. "DE" in "de-DE".
		public static bool IsEU()
		{
			var name = CultureInfo.CurrentCulture.Name;
			var region = name.Substring(name.LastIndexOf('-') + 1).ToUpperInvariant();
			return Array.IndexOf(EU_REGIONS, region) >= 0;
		}

		public static bool IsGDPRAgreed
		{
			get { return PlayerPrefs.GetInt(GDPR_AGREED_KEY, 0) == 1; }
			set
			{
				PlayerPrefs.SetInt(GDPR_AGREED_KEY, value ? 1 : 0);
				PlayerPrefs.Save();
				GDPRAgreeAdvertisement.GDPRAgree(value);
			}
		}
	}
}
