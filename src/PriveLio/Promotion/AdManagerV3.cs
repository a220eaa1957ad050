using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
	/// <summary>
	/// Runs the ads of the bundled configuration: interstitials shown by zone as scenes change, and
	/// rewarded videos on request. Nothing is shown while stopped.
	/// </summary>
	public class AdManagerV3
	{
		public enum AdType
		{
			BANNER,
			INTERSTITIAL,
			VIDEO,
		}

		Configuration config;
		bool started;
		bool running;
		readonly List<Interstitial> interstitials = new List<Interstitial>();
		readonly List<Video> videos = new List<Video>();
		float skipUntil;
		float lastInterstitialTime = float.NegativeInfinity;

		/// <summary>
		/// The first call reads the configuration and, when it is valid, creates and loads its
		/// interstitials and videos; later calls only resume.
		/// </summary>
		public void Run()
		{
			running = true;
			if (started)
				return;
			started = true;

			var loaded = Configuration.GetConfig();
			var result = loaded == null ? "Error: config is null" : loaded.Validate();
			Debugger.Log("AdManagerV3.Run Validate : " + result);
			if (result != "success")
				return;
			config = loaded;

			foreach (var order in Orders(AdType.INTERSTITIAL))
			{
				var itr = Interstitial.Create(order.adNetwork, order.primaryKey, order.placementID);
				if (itr != null)
				{
					interstitials.Add(itr);
					itr.Load(null);
				}
			}
			foreach (var order in Orders(AdType.VIDEO))
			{
				var video = Video.Create(order.adNetwork, order.primaryKey, order.placementID);
				if (video != null)
				{
					videos.Add(video);
					video.Load(null);
				}
			}
		}

		public void Stop()
		{
			running = false;
			if (Banner.Default != null)
				Banner.Default.Hide();
		}

		public void SkipInterstitial(float seconds)
		{
			skipUntil = Time.realtimeSinceStartup + seconds;
		}

		/// <summary>
		/// True with a loaded video; with none, each loadable video starts to load again.
		/// </summary>
		public bool IsPossibleToShowVideo()
		{
			if (!running)
				return false;
			if (LoadedVideo() != null)
				return true;
			foreach (var video in videos)
			{
				if (video.IsLoadable)
					video.Load(null);
			}
			return false;
		}

		/// <summary>
		/// The scene stays locked while the video shows; onClosed gets whether it was watched to the end.
		/// </summary>
		public void ShowVideo(string zone, Action<bool> onClosed, int level)
		{
			var video = running ? LoadedVideo() : null;
			if (video == null)
			{
				Platform.SafeCallback(onClosed, false);
				return;
			}
			Scene.Lock();
			video.Show(zone, (completed) =>
			{
				Platform.SafeCallback(onClosed, completed);
				video.Load(null);
			}, level);
		}

		/// <summary>
		/// Scene tells of each leave and enter. A matching zone shows a loaded interstitial after its
		/// Delay, once its Interval has passed since the last one and no skip window holds.
		/// </summary>
		public void OnZone(string name, bool isEnter)
		{
			if (!running || config == null)
				return;
			var zone = config.GetZoneByCondition(name, isEnter);
			float now = Time.realtimeSinceStartup;
			if (zone == null || now < skipUntil || now - lastInterstitialTime < zone.Interval)
				return;

			var itr = interstitials.Find(i => i.IsLoaded);
			if (itr == null)
			{
				foreach (var i in interstitials)
				{
					if (i.IsLoadable)
						i.Load(null);
				}
				return;
			}
			lastInterstitialTime = now;
			TaskManager.DoSecondsAfter(() =>
			{
				// Loaded again a frame after closing, once the closed ad has been let go.
				if (running && itr.IsLoaded)
					itr.Show(name, null, (clicked, adapterName) => TaskManager.DoNextFrame(() => itr.Load(null), 1));
			}, zone.Delay);
		}

		Video LoadedVideo()
		{
			return videos.Find(v => v.IsLoaded);
		}

		List<Order> Orders(AdType type)
		{
			return config.GetOrdersByFilter(type) ?? new List<Order>();
		}
	}
}
