/*
 * Drives the shared RewardBasedVideoAd instance for the Video base class, optionally with a Vungle
 * placement. OnInit subscribes the handlers, OnLoad stores the load callback and requests an ad
 * for videoKey, and OnShow stores the shown and reward callbacks and plays the video. Event work
 * runs on the main thread. OnAdRewarded marks the view as complete and OnAdLeavingApplication
 * marks a click. OnAdClosed unlocks the scene, reports both flags through the reward callback and
 * resets them.
 */
using System;

using UnityEngine;

using GoogleMobileAds.Api;
using Object = System.Object;
using PriveLio.Diagnostics;
using GoogleMobileAds.Api.Mediation.Vungle;

namespace PriveLio.Promotion {
public class AdMobVideoImpl : Video {
	// AdMob AdVideo는 RewardBasedVideoAd class로 Interface된다.
	private RewardBasedVideoAd admob;

	private Action<string> loadedCallback;
	private Action<string> shownCallback;
	private Action<bool, bool, string> rewardCallback;

	private string videoKey;
	private string placementID = "none";
	/// <summary>
	/// isCompleteShow becomes true on a reward event and didClicked becomes true on leaving the
	/// app; both are reported on close and then reset to false.
	/// </summary>
	private bool didClicked, isCompleteShow;

	// AdMobVideoImpl class의 생성자이다.
	public AdMobVideoImpl(string key) {
		videoKey = key;
		placementID = "none";
		networkInConfig = "admob";
	}
	public AdMobVideoImpl(string network, string key) {
		videoKey = key;
		placementID = "none";
		networkInConfig = network;
	}
	public AdMobVideoImpl(string network, string key, string pID) {
		videoKey = key;
		placementID = pID;
		networkInConfig = network;
	}

	protected override void OnInit() {
		Debugger.Log("AdMobVideoImple.Init");
		admob = RewardBasedVideoAd.Instance;
		admob.OnAdLoaded += OnAdLoaded;
		admob.OnAdFailedToLoad += OnAdFailedToLoad;
		admob.OnAdOpening += OnAdOpening;
		admob.OnAdClosed += OnAdClosed;
	    admob.OnAdLeavingApplication += OnAdLeavingApplication;
		admob.OnAdRewarded += OnAdRewarded;
		admob.OnAdCompleted += OnRewardedVideoCompleted;
	}

	protected override bool IsAvailableImpl() {
		// AdMob Video를 출력할 준비가 되어 있는지를 관찰한다.
		
		return admob.IsLoaded();
	}

	protected override void OnShow(Action<string> adManagerShownCallback, Action<bool, bool, string> adManagerCloseCallback) {
		// AdMob 의 Show
		if(adManagerShownCallback != null) {
			shownCallback = adManagerShownCallback;
		}
		if(adManagerCloseCallback != null) {
			rewardCallback = adManagerCloseCallback;
		}

		// With no ad loaded, the close callback receives (false, false, adapter name) on the next
		// frame, and both stored callbacks are cleared.
		if(!admob.IsLoaded()) {
			TaskManager.DoNextFrame(()=>{
				if(adManagerCloseCallback != null) {
					adManagerCloseCallback(false, false, networkAdapterName);
				}
				shownCallback = null;
				rewardCallback = null;
			}, 1);
			return;
		}

		admob.Show();
	}

	protected override void OnLoad(Action<string> adManagerLoadCallback = null) {
		Debugger.Assert(admob != null);
		if(admob == null) {
			return;
		}
		loadedCallback = adManagerLoadCallback;
		admob.LoadAd(CreateAdRequest(), videoKey);
	}

	protected AdRequest CreateAdRequest() {
		AdRequest.Builder builder = null;
		if(placementID != "none"){
			VungleRewardedVideoMediationExtras extras = new VungleRewardedVideoMediationExtras();
			extras.SetAllPlacements(new string[] { placementID });
			builder = new AdRequest.Builder().AddMediationExtras(extras);
			Debugger.Log("This adKey has a vungle ads placementID : " + placementID);
		}else{
			
			builder = new AdRequest.Builder();
			Debugger.Log("This adKey doesn't has a vungle ads placementID");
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

	private void OnAdLoaded(object sender, EventArgs args) {
		//AdMobVideo 의 이벤트 function "OnAdLoaded" 이다.
		TaskManager.ExecuteOnMainThread(() => {
			Debugger.Assert(admob != null, "AdMobVideoImpl.OnLoad AdLoaded - admob is null");
			
			// admob이 null 이 아니거나
			// admob이 isLoaded 인 경우
			if(admob != null && admob.IsLoaded()) {
				Platform.SafeCallback(loadedCallback, "success");
			} else {
				Platform.SafeCallback(loadedCallback, "admob is null");
			}
			loadedCallback = null;
			didClicked = false;
			
			Debugger.Log("AdMobVideoImpl.OnAdLoaded");
			// The configured network name is used unless it is "admob"; in that case the mediation
			// adapter class name is used, or "unknown" when that is empty.
			if(networkInConfig != "admob")
				networkAdapterName = networkInConfig;
			else{
				networkAdapterName = admob.MediationAdapterClassName();
				if(string.IsNullOrEmpty(networkAdapterName))
					networkAdapterName = "unknown";
			}
			Debugger.Log("AdMobVideoImpl.adapterName : "+networkAdapterName);
		});
	}

	private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		// AdMobVideo의 이벤트 function "OnAdFailedToLoad" 이다.
		TaskManager.ExecuteOnMainThread(()=> {
			Debugger.Assert(args != null, "AdMobVideoImpl.OnAdFailedToLoad args is null");
			
			Platform.SafeCallback(loadedCallback, args.Message);
			loadedCallback = null;
			Debugger.Log("AdMobVideoImpl.OnAdFailedToLoad Reason : " + args.Message);
		});
	}

	private void OnAdOpening(object sender, EventArgs args) {
		// AdMobVideo 의 이벤트 function "OnAdOpening" 이다.
		Debugger.Log("AdMobVideoImpl.OnAdOpening");
		TaskManager.ExecuteOnMainThread(()=> {
			if(shownCallback != null) {
				shownCallback(networkAdapterName);
				shownCallback = null;
			}
		});
	}

	private void OnAdStarted(object sender, EventArgs args) {}

	private void OnAdClosed(object sender, EventArgs args) {
		Debugger.Log("AdMobVideoImpl.OnAdClosed");
		TaskManager.ExecuteOnMainThread(()=> {
			// Scene.Unlock runs on every close, whether or not a reward callback is pending.
			Scene.Unlock();

			if(rewardCallback != null) {
				// Example: a video watched through to its reward without leaving the app gives
				// (true, false, name).
				rewardCallback(isCompleteShow, didClicked, networkAdapterName);
			}
			rewardCallback = null;
			isCompleteShow = false;
			didClicked = false;
		});
	}

	/// <summary>
	/// Marks the view as complete on the main thread; the reward is reported later, when OnAdClosed
	/// runs.
	/// </summary>
	private void OnAdRewarded(object sender, Reward args) {
		// AdMobVideo의 이벤트 function "OnAdRewarded"에 해당한다.
		Debugger.Log("AdMobVideoImpl.OnAdRewarded");
		TaskManager.ExecuteOnMainThread(() => {
			isCompleteShow = true;
		});
	}

	/// <summary>
	/// Only logs; the completion reported to the reward callback comes from OnAdRewarded instead.
	/// </summary>
	private void OnRewardedVideoCompleted(object sender, EventArgs args) {
		// AdMobVideo의 이벤트 function "OnRewardVideoCompleted"에 해당한다.
		Debugger.Log("AdMobVideoImpl.OnRewardVideoCompleted");
	}

	private void OnAdLeavingApplication(object sender, EventArgs args) {
        TaskManager.ExecuteOnMainThread(()=> {
            didClicked = true;
            Debugger.Log("AdMobVideoImpl.OnAdLeavingApplication");
        });
	}
}
}
