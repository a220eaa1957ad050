using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;
using PriveLio;
using PriveLio.Promotion;
using Xunit;

// The engine stand-in is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, empty PlayerPrefs and a new ad manager, with the log
/// captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	protected GameTest() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Alarm.AllUnregister();
		PriveLio.Store.UncleBill.IsRich = false;
		GoogleMobileAds.Common.Ad.UserClicks = false;
		((IDictionary)typeof(Video).GetField("videoInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		Context.AdManager = new AdManagerV3();
		if(Banner.Default != null)
			Banner.Default.Destroy();
		Director.startCall = 0;
		PackageSceneHandler.selectPackageIdx = 0;
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		Console.SetOut(log);
	}

	protected string Log { get { return log.ToString(); } }

	protected static int Count(string text, string part) {
		int n = 0;
		for(int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
			n++;
		return n;
	}

	// The example's scene, after its first second.
	protected static GameWorld Start() {
		var world = GameWorld.Build();
		Engine.Run(1);
		return world;
	}

	protected static void Back() {
		Engine.PressBack();
		Engine.Frame();
	}

	public void Dispose() {
		Console.SetOut(stdout);
	}
}
