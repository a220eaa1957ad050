/*
 * Ad wrappers for interstitial and video ads that share one status machine. A static Create picks
 * an AdMob implementation from a network name. Subclasses supply the _Init/_Load/_Show or
 * OnInit/OnLoad/OnShow steps that the base methods call. Load moves status from None to Init, then
 * Loading, then Loaded or Failed; a failure returns to Init after 30 seconds. Show expects Loaded
 * and goes back to Init when the ad closes, and around each step the base logs impression_v3
 * events, pauses and restores audio, and records an AppsFlyer event on a click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using GoogleMobileAds.Api;
using Random = UnityEngine.Random;
using GoogleMobileAds.Api.Mediation.Vungle;


namespace PriveLio.Promotion
{
    /// <summary>
    /// Groups the values for one ad slot: network name, ad type, primary key and placement ID.
    /// </summary>
    public class Order
    {
        public string adNetwork;
        public AdManagerV3.AdType adType;
        public string primaryKey;
        public string placementID;
    }

    /// <summary>
    /// Instances come from Create and are reused across repeated Load and Show cycles.
    /// </summary>
    public class Interstitial
    {
        /// <summary>
        /// The values are ordered so that IsLoadable can test status &lt;= Init, which is true only
        /// for None and Init.
        /// </summary>
        protected enum Status
        {
            None = 0,
            Init = 1,
            Loading = 2,
            Loaded = 3,
            Show = 4,
            Failed = 5,
        }

        /// <summary>
        /// Starts at None so that the first Load runs _Init exactly once.
        /// </summary>
        protected Status status = Status.None;
        /// <summary>
        /// Set when the ad is shown; it holds the zone of the latest display.
        /// </summary>
        string zoneName = string.Empty;
        protected string networkAdapterName = string.Empty;
        protected string networkInConfig = string.Empty;

        string adNetwork = string.Empty;
        public string AdNetwork { get { return adNetwork; } set { adNetwork = value; } }
        public AdManagerV3.AdType AdType = AdManagerV3.AdType.INTERSTITIAL;
        
        static bool enableImpressionLog = true;
        static public bool EnableImpressionLog { get { return enableImpressionLog; } set { enableImpressionLog = value;} }

        /// <summary>
        /// Maps a network name to an implementation. "admob" passes the placement ID, "adx" passes
        /// only key1 and drops pID, and any other name asserts and returns null.
        /// </summary>
        static public Interstitial Create(string stype, string key1, string pID)
        {
            Interstitial itr = null;
            switch (stype)
            {
                case "admob": itr = new AdMobInterstitialImpl(stype, key1, pID); break;
                case "adx": itr = new AdMobInterstitialImpl(stype, key1); break;
            }
            Diagnostics.Debugger.Assert(itr != null, "Interstitial.Create Fail : UnknownType " + stype);
            return itr;

        }

        public bool IsLoaded
        {
            get { return status == Status.Loaded; }
        }

        public bool IsFailed
        {
            get { return status == Status.Failed; }
        }

        public bool IsLoadable
        {
            get { return status <= Status.Init; }
        }

        /// <summary>
        /// Runs _Init only on the first call, then starts a load only from Init. Any other status
        /// skips the load and reports status == Loaded on the next frame. So a second Load while
        /// Loading answers false without waiting, and a Load on an already loaded ad answers true.
        /// </summary>
        public void Load(Action<bool> onLoaded)
        {
            Debugger.Log( GetType().Name + "] Interstitial.Load");
            if (status == Status.None)
            {
                _Init();
                status = Status.Init;
            }
            if (status != Status.Init)
            {
                Debugger.LogWarning( GetType().Name + "] Interstitial is not loadable. status :" + status);
                if (onLoaded != null)
                {
                    // Deferred by one frame, so in this path the callback never runs inside the
                    // Load call itself.
                    TaskManager.DoNextFrame(
                        () => { onLoaded(status == Status.Loaded); },
                        1);
                }
                return;
            }
            
            // Set before calling _Load so that another Load issued before the result arrives is
            // refused.
            status = Status.Loading;
            _Load((result) =>
            {
                Debugger.Log( GetType().Name + "] Interstitial.LResult : " + result);
                // Only the exact lowercase "success" counts. "Success", "fail" or any other string
                // all end in Failed.
                var loaded = "success" == result;

                if (loaded)
                {
                    DWATTHelper.logEvent( "impression_v3", "loaded", string.Empty, networkAdapterName, AdManagerV3.AdType.INTERSTITIAL);
                    status = Status.Loaded;
                }
                else
                {
                    // Failed blocks further loads until the timer puts status back to Init.
                    // Example: a failure at t=100s means a Load at t=110s is refused and a Load at
                    // t=131s starts a new request.
                    status = Status.Failed;
                    TaskManager.DoSecondsAfter(() => {
                        status = Status.Init;
                    }, 30.0f);
                }

                // Status is updated before the callback, so the caller can read IsLoaded or
                // IsFailed inside it.
                if (onLoaded != null)
                    onLoaded(loaded);
            });

        }


        /// <summary>
        /// 전면광고 표시
        /// </summary>
        /// <param name="zone">광고 Zone 식별자</param>
        /// <param name="onShown">광고가 표시될때 호출됨<br/>(null 이면 무시)</param>
        /// <param name="onClosed">광고가 닫힐때 호출됨<br/>(null 이면 무시)</param>
        public void Show(string zone, Action onShown, Action<bool, string> onClosed)
        {
            // Logged on every call, before the status check, so requests are counted even when no
            // ad is ready.
            DWATTHelper.logEvent( "impression_v3", "chance", zone, networkAdapterName, AdManagerV3.AdType.INTERSTITIAL);


            Debug.Log( "name  = " + networkInConfig + ", NetworkAdapterName : " + networkAdapterName );
            Debugger.Log(GetType().Name + "] Interstitial.Show");
            // Callers should check IsLoaded first; the next line sets status to Show whatever it
            // was.
            Debugger.Assert(status == Status.Loaded, GetType().Name + "] Interstitial.Show status invalid : " + status);

            status = Status.Show;
            {
                // Captures the audio pause state before the ad so the close handler can restore it
                // instead of forcing an unpause. showInvokeTime feeds the delay metric.
                bool alBak = AudioListener.pause;
                float showInvokeTime = Time.realtimeSinceStartup;

                _Show((adapterName) =>
                  {
                      // The pause is queued to the main thread through TaskManager, while the
                      // close handler below sets AudioListener.pause directly.
                      TaskManager.ExecuteOnMainThread(() => { AudioListener.pause = true; });

                      zoneName = zone;
                      if (onShown != null)
                          onShown();

                      // Delay is the number of seconds between the Show call and the shown
                      // callback: Show at 12.0s and a callback at 13.5s logs 1.5.
                      DWATTHelper.logEvent( "impression_v3", "delay", zone, adapterName, AdType, Time.realtimeSinceStartup - showInvokeTime);
                  }, (clicked, adapterName) =>
                  {
                      Debugger.Log(GetType().Name + "] Interstitial.Close clicked : " + clicked);
                      // Returning to Init rather than None means the next Load skips _Init and
                      // requests a new ad straight away.
                      status = Status.Init;
                      AudioListener.pause = alBak;

                      if (onClosed != null)
                          onClosed(clicked, adapterName);

                      // The impression result is "success" only when the ad was clicked; an ad
                      // closed without a click logs "fail".
                      DWATTHelper.logEvent( "impression_v3", (clicked) ? "success" : "fail", zone, adapterName, AdType);


                      // clickcount is a running total kept in PlayerPrefs across sessions. It is
                      // read on every close but written and saved only after a click.
                      int clickCount = PlayerPrefs.GetInt("clickcount", 0);
                      if (clicked)
                      {
                          clickCount++;

                          PlayerPrefs.SetInt ("clickcount", clickCount);
                          PlayerPrefs.Save ();

                          string eventName = "af_ad_clicked";
                          Dictionary<string, string> eventValues = new Dictionary<string, string>();

                          eventValues.Add ("af_ad_type", "intersitial");
                          eventValues.Add ("af_ad_network", adapterName);
                          eventValues.Add("af_ad_zone", zone);

                          // The event carries the fixed type text, the adapter name reported at
                          // close, and the zone passed to Show.
                          AppsFlyer.trackRichEvent (eventName, eventValues);
                      }
                  });
            }
        }


        /// <summary>
        /// 광고 초기화 처리
        /// </summary>
        protected virtual void _Init()
        {
            // The base versions only assert, so each subclass has to override _Init, _Load and
            // _Show.
            Debugger.Assert(false, "PriveLio.Promotion.Interstitial .Init called : " + GetType().FullName);
        }

        /// <summary>
        /// 광고를 Preload 한다.
        /// </summary>
        /// <param name="onLoaded">Callback String(Success|Fail)</param>
        protected virtual void _Load(Action<string> onLoaded)
        {
            // Implementations must call onLoaded exactly once, passing "success" when the load
            // worked. Any other string counts as failure, and if the callback never comes, status
            // stays Loading and IsLoadable stays false.
            Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Load called : " + GetType().FullName);
        }




        /// <summary>
        /// 전면광고 표시
        /// </summary>
        /// <param name="onShown">광고가 표시되면 호출</param>
        /// <param name="onClosed">광고가 닫히면 호출</param>
        protected virtual void _Show(Action<string> onShown, Action<bool, string> onClosed)
        {
            // Implementations call onShown with the adapter name when the ad appears, and onClosed
            // with the click flag and adapter name when it closes. onClosed is what returns status
            // to Init.
            Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Show called : " + GetType().FullName);
        }
    }

    public class InterstitialZone
    {
        public enum WHEN
        {
            NONE = 0,
            ZONE_ENTER = 1,
            ZONE_EXIT = 2
        }

        public string Name { get; set; }
        public WHEN When { get; set; }
        public int Interval { get; set; }
        public int Delay { get; set; }

        /// <summary>
        /// Matches only when both the name (ordinal string equality) and the timing match; a null
        /// Name matches only a null condition.
        /// </summary>
        public bool IsStatusMatch(string condition, WHEN when)
        {
            return Name == condition && When == when;
        }

        public override string ToString()
        {
            return "Zone (" + Name + ") When (" + When + ") Interval (" + Interval + ") Delay (" + Delay + ")";
        }
    }

    /// <summary>
    /// Uses the same status machine as Interstitial, with OnInit/OnLoad/OnShow hooks, a reward
    /// flag, a second zone ID, and a static registry that allows one instance per key1.
    /// </summary>
    public class Video
    {
        protected enum Status
        {
            None = 0,
            Init = 1,
            Loading = 2,
            Loaded = 3,
            Show = 4,
            Failed = 5,
        }
        public string zoneId;
        public string zoneId2;
        protected Status status = Status.None;
        protected string networkAdapterName = string.Empty;
        protected string networkInConfig = string.Empty;

        string adNetwork = string.Empty;
        public string AdNetwork { get { return adNetwork; } set { adNetwork = value; } }
        public AdManagerV3.AdType AdType = AdManagerV3.AdType.VIDEO;

        public bool isReward = true;
        public bool IsReward { get { return isReward; } set { isReward = value; } }


        /// <summary>
        /// Keyed by key1 and shared by all Video instances; this class only adds entries to it.
        /// </summary>
        static Dictionary<string, Video> videoInstance = new Dictionary<string, Video>();

        /// <summary>
        /// Asserts that the key is new, builds the AdMob implementation ("adx" without pID), stores
        /// key1 as zoneId and registers the instance. If the assert returns, a duplicate key1
        /// reaches Dictionary.Add, which throws ArgumentException.
        /// </summary>
        static public Video Create(string stype, string key1, string pID)
        {
            Debugger.Assert(videoInstance.ContainsKey(key1) == false, "Video.Create Fail : Already exist instance. - " + key1);

            Video video = null;
            switch (stype)
            {
                case "admob": video = new AdMobVideoImpl(stype, key1, pID); break;
                case "adx": video = new AdMobVideoImpl(stype, key1); break;
            }
            Debugger.Assert(video != null, "Video.Create Fail : UnknownType " + stype);
            if (video != null)
            {
                video.zoneId = key1;

                videoInstance.Add(key1, video);
                Debugger.Log(stype + ":" + key1 + "] Video.Create Done");
            }

            return video;
        }


        public bool IsLoaded
        {
            get { return status == Status.Loaded; }
        }

        public bool IsFailed
        {
            get { return status == Status.Failed; }
        }

        public bool IsLoadable
        {
            get { return status <= Status.Init; }
        }

        public void Load(Action<bool> onLoaded)
        {
            Debugger.Log( GetType().Name + "] Video.Load");
            if (status == Status.None)
            {
                OnInit();
                status = Status.Init;
            }
            if (status != Status.Init)
            {
                Debugger.LogWarning( GetType().Name + "] Video is not loadable. status :" + status);
                if (onLoaded != null)
                {
                    TaskManager.DoNextFrame(
                        () => { onLoaded(status == Status.Loaded); },
                        1);
                }
                return;
            }
            status = Status.Loading;

            // Unlike Interstitial.Load, a successful load here logs no "loaded" event.
            OnLoad((result) =>
            {
                Debugger.Log( GetType().Name + "] Video.LResult : " + result);
                var loaded = "success" == result;

                if (loaded)
                {
                    status = Status.Loaded;
                }
                else
                {
                    // Same 30-second cool-down as for interstitials: IsFailed stays true until the
                    // timer puts status back to Init.
                    status = Status.Failed;
                    TaskManager.DoSecondsAfter(() => {
                        status = Status.Init;
                    }, 30.0f);
                }
                if (onLoaded != null)
                    onLoaded(loaded);
            });
        }

        /// <summary>
        /// 광고 표시
        /// </summary>
        /// <param name="zone">광고 Zone 식별자</param>
        /// <param name="onClosed">광고가 닫힐때 호출됨<br/>(null 이면 무시)</param>
        public void Show(string zone, Action<bool> onClosed, int level = 0)
        {
            // Logged before the status check, so every call counts as a chance even when nothing
            // is loaded.
            DWATTHelper.logEvent( "impression_v3", "chance", zone, networkAdapterName, AdManagerV3.AdType.VIDEO);
            Debug.Log( "name = " + networkInConfig + ", NetworkAdapterName : " + networkAdapterName );
            Debugger.Assert(status == Status.Loaded, GetType().Name + "] Video.Show status invalid : " + status);
            Debugger.Log(GetType().Name + "] Video.Show");
            // Audio is paused here straight away, not in the shown callback as for interstitials,
            // and restored to its earlier value on close.
            bool alBak = AudioListener.pause;
            status = Status.Show;
            AudioListener.pause = true;
            float showInvokeTime = Time.realtimeSinceStartup;

            OnShow((adapterName) =>
              {
                  // Delay in seconds from the Show call to the shown callback; for example, 3.2s
                  // to 4.0s logs 0.8. It reports the adapter name stored on this object rather
                  // than the one passed to the callback.
                  DWATTHelper.logEvent( "impression_v3", "delay", zone, networkAdapterName, AdType, Time.realtimeSinceStartup - showInvokeTime);
              },
              (success, clicked, adapterName) =>
              {
                  Debugger.Log(GetType().Name + ":" + zoneId + "] Video.Close");
                  // Back to Init, so the next Load fetches a fresh ad without running OnInit
                  // again.
                  status = Status.Init;
                  AudioListener.pause = alBak;
                  // Only the success flag reaches the caller; the click flag and adapter name are
                  // used only for logging.
                  if (onClosed != null)
                      onClosed(success);

                  DWATTHelper.logEvent( "impression_v3", (clicked) ? "success" : "fail", zone, adapterName, AdType);


                  if (clicked)
                  {
                      string eventName = "af_ad_clicked";
                      Dictionary<string, string> eventValues = new Dictionary<string, string>();

                      // Both the type and the zone fields carry the fixed text rewardvideo instead
                      // of the zone argument.
                      eventValues.Add ("af_ad_type", "rewardvideo");
                      eventValues.Add ("af_ad_network", adapterName);

                      eventValues.Add ("af_ad_zone", "rewardvideo");

                      AppsFlyer.trackRichEvent (eventName, eventValues);
                  }
              }); // end of OnShow

        }

        /// <summary>
        /// 광고가 사용 가능한지 판단
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            // A loaded video asks the adapter. From Init a load is started first; Loading, Show
            // and Failed return false without asking it.
            if (status == Status.Loaded)
                return IsAvailableImpl();
            if (status != Status.Init)
            {
                Debugger.Log("Video.IsAvailable " + GetType().Name + " status is not Init : " + status);
                return false;
            }

            // Load(null) starts the adapter load and sets status to Loading. IsAvailableImpl is
            // then asked at once, without waiting for the load result.
            Load(null);
            return IsAvailableImpl();
        }

        /// <summary>
        /// Subclasses override this to report whether an ad is ready; the base asserts and returns
        /// false.
        /// </summary>
        protected virtual bool IsAvailableImpl()
        {
            Debugger.Assert(false, "PriveLio.Promotion.Video.IsAvaiableVideo called");
            return false;
        }

        /// <summary>
        /// 광고 초기화 처리
        /// </summary>
        protected virtual void OnInit()
        {
            Debugger.Assert(false, "PriveLio.Promotion.Video.Init called : " + GetType().FullName);
        }

        /// <summary>
        /// 광고를 Preload 한다.
        /// </summary>
        /// <param name="onLoaded">Callback String(Success|Fail)</param>
        protected virtual void OnLoad(Action<string> onLoaded = null)
        {
            // Implementations call onLoaded once with "success" or another string; the base Load
            // treats anything other than "success" as failure.
            Debugger.Assert(false, "PriveLio.Promotion.Video.Load called : " + GetType().FullName);
        }


        /// <summary>
        /// 광고 표시
        /// </summary>
        /// <param name="onShown">광고가 표시되면 호출</param>
        /// <param name="onClosed">광고가 닫히면 호출</param>
        protected virtual void OnShow(Action<string> onShown, Action<bool, bool, string> onClosed)
        {
            // Implementations pass (success, clicked, adapterName) to onClosed. success is what
            // the caller receives, and clicked decides between the success and fail log.
            Debugger.Assert(false, "PriveLio.Promotion.Video.Show called : " + GetType().FullName);
        }

    }



}
