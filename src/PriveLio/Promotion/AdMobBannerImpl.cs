/*
 * Wraps a Google Mobile Ads smart banner behind the Banner base class, anchored to the top or
 * bottom of the screen. OnInit creates the view and subscribes its events, OnLoad stores a single
 * load callback and requests an ad, and OnShow, OnHide and OnDestroy drive the view. Ad events are
 * passed to TaskManager.ExecuteOnMainThread before they touch shared fields such as
 * loadedCallback, status and networkAdapterName. OnDestroy unsubscribes every handler and drops
 * the view, so OnInit must run again before any later load.
 */
using System.Collections.Generic;

using UnityEngine;

using GoogleMobileAds.Api;

using PriveLio.Diagnostics;

namespace PriveLio.Promotion {
public class AdMobBannerImpl : Banner
{
	/// <summary>
	/// Created in OnInit and set to null by OnDestroy; the other overrides return early while it is
	/// null.
	/// </summary>
	private BannerView admob;
	/// <summary>
	/// Holds at most one pending load callback; whichever load event runs next invokes it and
	/// clears it.
	/// </summary>
	private System.Action<string> loadedCallback;
	private System.Action<bool, string> clickedCallback;

	private System.Action<string> closeCallback;
	private bool onBottom;

	string adMobId;

	public AdMobBannerImpl(bool bannerOnBottom, string adMobId){
		onBottom = bannerOnBottom;
		this.adMobId = adMobId;
	}

	public AdMobBannerImpl(string network, bool bannerOnBottom, string adMobId){
		networkInConfig = network;
		onBottom = bannerOnBottom;
		this.adMobId = adMobId;
	}

	protected override int GetBannerHeightInPixelImpl() {
		// The height is measured for the same smart banner size that OnInit creates, so the two
		// sizes must change together.
		int height = NativeInterface.GetBannerHeightInPixel(AdSize.SmartBanner);
		PriveLio.Diagnostics.Debugger.Log("AdMobBannerImpl.GetBannerHeightInPixelImpl " + height);
		return height;
	}

	protected override void OnInit(){
		Debugger.Assert(status == Status.None, "AdMobBannerImpl.OnInit status is not None..");
		  
		// Smart banner sizing, with the position taken from the constructor flag: for example,
		// bannerOnBottom true gives AdPosition.Bottom.
		admob = new BannerView(adMobId, AdSize.SmartBanner, (onBottom ? AdPosition.Bottom : AdPosition.Top));

		admob.OnAdLoaded += OnAdLoaded;
		admob.OnAdFailedToLoad += OnAdFailedToLoad;
        admob.OnAdOpening += OnAdOpening;
		admob.OnAdClosed += OnAdClosed;
		admob.OnAdLeavingApplication += OnAdLeavingApplication;
	}

	protected override void OnLoad(System.Action<string> callback) {
		Debugger.Assert(admob != null);
		if(admob == null) {
			return;
		}

		// The lambda reads the field when it runs next frame, so it reaches the callback stored
		// below unless a load event clears it first; either one clears it, so it is called once.
		if(status == Status.Loaded) {
			// 이미 로드 되어 있는 경우
            TaskManager.DoNextFrame(()=>{
                Platform.SafeCallback(loadedCallback, "success");
                loadedCallback = null;
            }, 1);
		}

		// A new request is sent even when a banner is already loaded; the stored callback is
		// reached by either the next-frame call above or the resulting load event.
		loadedCallback = callback;
		admob.LoadAd(CreateAdRequest());
	}

	protected override void OnShow(){
		Debugger.Assert(admob != null);
		if(admob == null) {
			return;
		}
		// Show and Hide are called only when visible differs from the requested state, so repeated
		// calls do not issue them again.
		if(!visible) {
			admob.Show();
		}
	}

	protected override void OnDestroy() {
		Debugger.Assert(admob != null);
		if (admob == null) {
			return;
		}

		// Handlers are removed before Destroy, so later events from this view no longer reach
		// these methods.
		admob.OnAdLoaded -= OnAdLoaded;
		admob.OnAdFailedToLoad -= OnAdFailedToLoad;
		admob.OnAdOpening -= OnAdOpening;
		admob.OnAdClosed -= OnAdClosed;
		admob.OnAdLeavingApplication -= OnAdLeavingApplication;

		Debugger.Log("AdMobBannerImpl.OnDestroy");
		admob.Destroy();
		admob = null;
	}

	protected override void OnHide() {
		Debugger.Assert(admob != null);
		if (admob == null) {
			return;
		}

		Debugger.Log("AdMobBannerImpl.OnHide");
        if(visible) {
            admob.Hide();
        }
	}

	/// <summary>
	/// The npa extra is set only for EU users: "0" when GDPR consent is given, and "1" otherwise to
	/// ask for non-personalized ads. Outside the EU the request carries no extras.
	/// </summary>
	private AdRequest CreateAdRequest() {
		var builder = new AdRequest.Builder();

		if(Platform.IsEU()) {
			if(Platform.IsGDPRAgreed) {
				builder.AddExtra("npa", "0");
			} else {
				builder.AddExtra("npa", "1");
			}
		}

		return builder.Build();
	}

	private void OnAdLoaded(object sender, System.EventArgs args) {
		// The work is deferred to the main thread, where OnLoad and its next-frame lambda also
		// read and clear loadedCallback.
		TaskManager.ExecuteOnMainThread(()=>{
			Debugger.Assert(admob != null, "bannerview null");
			// When the configured network is not "admob", its name is reported as is; otherwise
			// the mediation adapter class name is used, or "unknown" when that is empty or the
			// view is gone.
			if(networkInConfig != "admob")
				networkAdapterName = networkInConfig;
			else{
				networkAdapterName = admob != null ? admob.MediationAdapterClassName() : null;
				if(string.IsNullOrEmpty(networkAdapterName))
					networkAdapterName = "unknown";
			}
			// AdMobBanner 의 이벤트 function "OnAdLoaded"이다
			if(admob == null) {
				Platform.SafeCallback(loadedCallback, "admob is null");
				loadedCallback = null;
				return;
			}
			Debugger.Assert(sender == admob, "sender not match");

			status = Status.Loaded;

            // A banner that finishes loading while visible is false is hidden at once, so a load
            // alone never reveals it.
            if(!visible) {
                admob.Hide();
            }

            // 관련된 콜백 함수가 있는 경우
			if(loadedCallback != null) {
							Platform.SafeCallback(loadedCallback, "success");
				loadedCallback = null;
			}
			Debugger.Log("AdMobBannerImpl.OnAdLoaded");
			Debugger.Log("AdMobBannerImpl.adapterName : "+networkAdapterName);
		});
	}

	/// <summary>
	/// A failure leaves status unchanged; only a pending callback receives the error message, and a
	/// failure with no pending callback is only logged.
	/// </summary>
	private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		// AdMobBanner의 이벤트 function "OnAdFailedtoLoad" 이다.
		Debugger.Assert(admob != null, "bannerview null");
		Debugger.Assert(sender == admob, "sender not match");

		TaskManager.ExecuteOnMainThread(()=>{
			// 관련된 콜백 함수가 있는 경우
			if(loadedCallback != null) {
							Platform.SafeCallback(loadedCallback, args.Message);
				loadedCallback = null;
			}
			UnityEngine.Debug.LogWarning("AdMobBannerImpl.OnAdFailedToLoad : " + args.Message);
		});
	}

	private void OnAdOpening(object sender, System.EventArgs args) {
		// AdMobBanner의 이벤트 function "OnAdOpening" 이다.
		Debugger.Assert(admob != null, "bannerview null");
		Debugger.Assert(sender == admob, "sender not match");

		TaskManager.ExecuteOnMainThread(()=>{
			Debugger.Log("AdMobBannerImpl.OnAdOpening");
		});
	}

	/// <summary>
	/// When the banner's opened ad closes, it is logged as a successful impression and reported to
	/// AppsFlyer as a banner click with the current adapter name.
	/// </summary>
	private void OnAdClosed(object sender, System.EventArgs args) {
		// AdMobBanner 의 이벤트 function "OnAdClosed" 이다.
		Debugger.Assert(admob != null, "bannerview null");
		Debugger.Assert(sender == admob, "sender not match");

		TaskManager.ExecuteOnMainThread(()=>{
			Debugger.Log("AdMobBannerImpl.OnAdClosed");
			DWATTHelper.logEvent("impression_v3",
			                     "success", "banner", networkAdapterName, AdManagerV3.AdType.BANNER);
			
			string eventName = "af_ad_clicked";
			Dictionary<string, string> eventValues = new Dictionary<string, string>();           
			eventValues.Add("af_ad_type", "banner");
			eventValues.Add("af_ad_network", networkAdapterName);
			eventValues.Add("af_ad_zone", "banner");			
			AppsFlyer.trackRichEvent(eventName, eventValues);

		});
	}

	/// <summary>
	/// The delayed impression event is logged at once on the calling thread, while the click
	/// recover point is set on the main thread.
	/// </summary>
	private void OnAdLeavingApplication(object sender, System.EventArgs args) {
		// AdMobBanner 의 이벤트 function "OnAdLeavingApplication" 이다
        Debugger.Assert(admob != null, "bannerview null");
        Debugger.Assert(sender == admob, "sender not match");
			DWATTHelper.logEvent("impression_v3",
		                     "delay", "banner", networkAdapterName, AdManagerV3.AdType.BANNER, 0f);

        TaskManager.ExecuteOnMainThread(()=>{
            Platform.SetRecoverPoint("click");
            Debugger.Log("AdMobBannerImpl.OnAdLeavingApplication - AdapterClassName : " + networkAdapterName);
        });
	}
}
}
