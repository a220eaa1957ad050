// Stand-in for the Google Mobile Ads plugin and a plain ad service behind it: a load with an ad
// unit id succeeds, one with an empty id fails; Show opens the ad and closes it again at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition
	{
		Top,
		Bottom,
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdRequest
	{
		public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
		public List<VungleMediationExtras> MediationExtras { get; } = new List<VungleMediationExtras>();

		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			public Builder AddExtra(string key, string value)
			{
				request.Extras[key] = value;
				return this;
			}

			public Builder AddMediationExtras(VungleMediationExtras extras)
			{
				request.MediationExtras.Add(extras);
				return this;
			}

			public AdRequest Build()
			{
				return request;
			}
		}
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			Request(adUnitId, request);
		}

		public void Show()
		{
			Debug.Log("BannerView.Show " + adUnitId);
		}

		public void Hide()
		{
			Debug.Log("BannerView.Hide " + adUnitId);
		}

		public void Destroy()
		{
			loaded = false;
			Debug.Log("BannerView.Destroy " + adUnitId);
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) : base(adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			Request(adUnitId, request);
		}

		public void Show()
		{
			Present(null);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	// One shared player for rewarded videos; the ad unit comes with each load.
	public class RewardBasedVideoAd : Ad
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdCompleted;

		RewardBasedVideoAd() : base(string.Empty)
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			Request(adUnitId, request);
		}

		public void Show()
		{
			Present(() =>
			{
				OnAdRewarded?.Invoke(this, new Reward { Type = "coin", Amount = 1 });
				OnAdCompleted?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}

namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;

	/// <summary>
	/// What the three ad formats share: the load request, the events and the shown ad's life.
	/// </summary>
	public abstract class Ad
	{
		// Whether the user taps a shown ad and leaves the app before closing it.
		public static bool UserClicks { get; set; }

		protected string adUnitId;
		protected bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		protected Ad(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public string MediationAdapterClassName()
		{
			// Fixed to the AdMob adapter here; the real call names the mediation adapter that
			// served the ad.
			return loaded ? "com.google.ads.mediation.admob.AdMobAdapter" : null;
		}

		protected void Request(string adUnitId, AdRequest request)
		{
			Debug.Log(GetType().Name + ".LoadAd " + adUnitId + " extras: "
				+ string.Join(", ", request.Extras.Select(kv => kv.Key + "=" + kv.Value))
				+ " mediation: " + string.Join(", ", request.MediationExtras.Select(m => m.AndroidMediationExtraBuilderClassName)));
			// The load events fire inside LoadAd here; the real plugin loads asynchronously and
			// raises them later.
			loaded = !string.IsNullOrEmpty(adUnitId);
			if (loaded)
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
		}

		/// <summary>
		/// Opening, reward and closing all fire inside Show here; the real plugin raises them as
		/// the user watches and dismisses the ad.
		/// </summary>
		protected void Present(Action whileShown)
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log(GetType().Name + ".Show " + adUnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			whileShown?.Invoke();
			if (UserClicks)
				OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public abstract class VungleMediationExtras
	{
		public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

		public abstract string AndroidMediationExtraBuilderClassName { get; }

		public void SetAllPlacements(string[] placements)
		{
			Extras["allPlacements"] = string.Join(",", placements);
		}
	}
}
