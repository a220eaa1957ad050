/*
 * Loads and shows a Google Mobile Ads interstitial for the Interstitial base class, optionally
 * with a Vungle placement. Each _Load builds a new InterstitialAd, subscribes its events and
 * stores the load callback; _Show stores the shown and close callbacks and displays the ad. Events
 * are passed to the main thread, where each callback is invoked once and cleared. The ad object is
 * destroyed after it closes or fails to load, so every show needs a fresh _Load.
 */
using System;

using UnityEngine;
using GoogleMobileAds.Api;
using Object = System.Object;
using PriveLio.Diagnostics;
using GoogleMobileAds.Api.Mediation.Vungle;

namespace PriveLio.Promotion {
public class AdMobInterstitialImpl : Interstitial{
	private InterstitialAd admob;

	private string interstitialKey;
	/// <summary>
	/// The literal "none" means no Vungle placement; any other value adds Vungle mediation extras
	/// to the request.
	/// </summary>
	private string placementID = "none";
	/// <summary>
	/// Set when the user leaves the app from the ad, reset on each load, and passed to the close
	/// callback.
	/// </summary>
	private bool didClicked;

	private Action<string> loadedCallback;
	private Action<string> shownCallback;
	private Action<bool, string> closeCallback;

	// AdMobInterstitialImpl의 생성자이다.
	public AdMobInterstitialImpl(string key) {
		interstitialKey = key;
		placementID = "none";
		networkInConfig = "admob";
	} 
	public AdMobInterstitialImpl(string network, string key) {
		interstitialKey = key;
		placementID = "none";
		networkInConfig = network;
	} 
	public AdMobInterstitialImpl(string network, string key, string pID) {
		interstitialKey = key;
		placementID = pID;
		networkInConfig = network;
	}

	protected override void _Init() {
		
		Debugger.Log("AdMobInterstitialImpl.OnInit");
	}

	protected override void _Load(Action<string> adManagerLoadCallback) {
		// AdMobInterstital Ad를 Load한다.
		admob = new InterstitialAd(interstitialKey);
		loadedCallback = adManagerLoadCallback;
	
		admob.OnAdLoaded += OnAdLoaded;
		admob.OnAdFailedToLoad += OnAdFailedToLoad;
		admob.OnAdOpening += OnAdOpening;
		admob.OnAdClosed += OnAdClosed;
	    admob.OnAdLeavingApplication += OnAdLeavingApplication;
		// admob 과 관련된 method 이다.
        admob.LoadAd(CreateAdRequest());
	}

	protected override void _Show(Action<string> adManagerShownCallback, Action<bool, string> adManagerCloseCallback) {
		// AdMobInterstital Ad를 Show 한다.
		Debugger.Assert(admob != null, "AdMobInterstitialImpl.OnShow admob is null" + status);
		Debugger.Assert(admob.IsLoaded(), "AdMobInterstitialImpl.OnShow admob is not loaded");

		shownCallback = adManagerShownCallback;
		closeCallback = adManagerCloseCallback;
		// When nothing is loaded, the close callback receives (false, adapter name) on the next
		// frame instead of the ad being shown.
		if(!admob.IsLoaded()) {
			TaskManager.DoNextFrame(()=>{
				if(adManagerCloseCallback != null) {
					adManagerCloseCallback(false, networkAdapterName);
				}
			}, 1);
			return;
		}
		admob.Show();
	}

	private void OnAdLoaded(object sender, EventArgs parm) {

		// AdMobInterstitial의 이벤트 function "OnAdLoaded"에 해당한다.
		TaskManager.ExecuteOnMainThread(() =>{
			Debugger.Assert(admob != null, "AdMobInterstitial.OnLoad AdLoaded - admob is null");
			// Uses the configured network name unless it is "admob"; in that case it uses the
			// mediation adapter class name, or "unknown" when that is empty.
			if(networkInConfig != "admob")
				networkAdapterName = networkInConfig;
			else{
				networkAdapterName = admob.MediationAdapterClassName();
				if(string.IsNullOrEmpty(networkAdapterName))
					networkAdapterName = "unknown";
			}
			// admob이 null 이 아니거나
			// admob이 isLoaded 인 경우
			if(admob != null && admob.IsLoaded()) {
								Platform.SafeCallback(loadedCallback, "success");
			} else {
				Platform.SafeCallback(loadedCallback, "admob is null");
			}
			loadedCallback = null;
			didClicked = false;

			Debugger.Log("AdMobInterstitialImpl.OnAdLoaded");
			Debugger.Log("AdMobInterstitialImpl.adapterName : "+networkAdapterName);
		});
	}

	private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs parm) {
		TaskManager.ExecuteOnMainThread(() =>{
			// The failed ad object is destroyed and released before the error message goes to the
			// load callback.
			if(admob != null){
				admob.Destroy();
				admob = null;
			}
			
			Debugger.Assert(parm != null, "parm is null");
					Platform.SafeCallback(loadedCallback, parm.Message);
			loadedCallback = null;
			Debugger.Log("AdMobInterstitialImpl.OnAdFailedToLoad");
		});
	}

	private void OnAdOpening(object sender, EventArgs parm) {
		TaskManager.ExecuteOnMainThread(() =>{
			if(shownCallback != null) {
				shownCallback(networkAdapterName);
				Debugger.Log("AdMobInterstitialImple.OnAdOpening");
				shownCallback = null;
			}
		});
	}

	private void OnAdClosed(object sender, EventArgs parm) {
		TaskManager.ExecuteOnMainThread(() =>{
			// didClicked reports whether the user left the app through the ad during this showing.
			if(closeCallback != null) {
				closeCallback(didClicked, networkAdapterName);
				closeCallback = null;
			}

			// The ad is destroyed after closing because an interstitial object is shown only once,
			// so the next show requires another _Load.
			if(admob != null) {
				admob.Destroy();
				admob = null;
			}
			Debugger.Log("AdMobInterstitialImpl.OnAdClosed");
		});
	}

	private void OnAdLeavingApplication(object sender, EventArgs parm) {
		TaskManager.ExecuteOnMainThread(() =>{
			didClicked = true;
			Debugger.Log("AdMobInterstitialImpl.OnAdLeavingApplication");
		});
	}
	
	/// <summary>
	/// Example: pID "abc" produces a request carrying Vungle extras for that single placement,
	/// while "none" produces a plain request. EU users then get the npa extra based on GDPR
	/// consent.
	/// </summary>
	private AdRequest CreateAdRequest() {
		AdRequest.Builder builder = null;
		if( placementID != "none"){
			VungleInterstitialMediationExtras extras = new VungleInterstitialMediationExtras();
			extras.SetAllPlacements(new string[] { placementID });
			builder = new AdRequest.Builder().AddMediationExtras(extras);
			Debugger.Log("This adKey has a vungle ads placementID : " + placementID);
		}else{
			
			builder = new AdRequest.Builder();
			Debugger.Log("This adKey doesn't have a vungle ads placementID");
		}

		if(Platform.IsEU()) {
			if(Platform.IsGDPRAgreed) {
				builder.AddExtra("npa", "0");
			} else {
				builder.AddExtra("npa", "1");
			}
		}

		return builder.Build();
	}
}
}
