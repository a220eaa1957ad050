/*
 * Base class for a banner ad that keeps a lifecycle status and delegates the network work to
 * subclasses through protected virtual hooks. Create maps a network name to a concrete
 * implementation. The caller calls Initialize, then Load, whose asynchronous result moves the
 * status to Loaded or back to Init. After that the caller calls Show, Hide or Destroy. A static
 * slot can hold one banner as the default, and Destroy clears that slot when the destroyed banner
 * is the one stored there.
 */
using System;
using System.Reflection;
using UnityEngine;
using JsonFx.Json;
using PriveLio.Diagnostics;
using PriveLio.Promotion;


namespace PriveLio.Promotion
{
	public class Banner
	{
		/// <summary>
		/// Optional hook invoked after every load result, success or failure, after the per-call
		/// callback.
		/// </summary>
		public System.Action loadCallback;
		
		public static Banner Default { get { return defaultBanner; } }
		/// <summary>
		/// Shared across all banners; set by SetAsDefault and cleared by Destroy only when it still
		/// points to the destroyed banner.
		/// </summary>
		private static Banner	defaultBanner = null;

		/// <summary>
		/// Tracks Show/Hide/Destroy separately from status, because Hide and Destroy do not change
		/// status.
		/// </summary>
		protected bool visible = false;
		public bool IsVisible { get{ return visible; } }

		
		public bool bannerOnBottom = true;


		/// <summary>
		/// Lifecycle state. The code assigns only None, Init, Loading, Loaded and Show; Hide is
		/// declared but never assigned.
		/// </summary>
		protected enum Status
		{
			None,
			Init,
			Loading,
			Loaded,
			Show,
			Hide,
		};
		protected Status status = Status.None;

		//--------------------------------------------------------------------------------------------------
		public void SetAsDefault()
		{
			defaultBanner = this;
		}
		//--------------------------------------------------------------------------------------------------
		protected string networkAdapterName = string.Empty;
		protected string networkInConfig = string.Empty;
		string adNetwork = string.Empty;
		public string AdNetwork{ get { return adNetwork; } set { adNetwork = value; } }
		public AdManagerV3.AdType AdType = AdManagerV3.AdType.BANNER;
		//--------------------------------------------------------------------------------------------------
		private static bool enableImpressionLog = true;
		public static bool EnableImpressionLog { get { return enableImpressionLog; } set { enableImpressionLog = value; } }
		//--------------------------------------------------------------------------------------------------
		public static Banner Create(string stype , string key1 , bool bannerOnBottom =true )
		{
			Banner banner =null;

			// Both "admob" and "adx" build AdMobBannerImpl and pass the original string through.
			// Any other name, for example "foo", leaves banner null, so the assert below fires and
			// the method returns null.
			switch (stype)
			{
				case "admob":
					banner = new AdMobBannerImpl(stype, bannerOnBottom, key1); 
					break;
				case "adx":
					banner = new AdMobBannerImpl(stype, bannerOnBottom, key1); 
					break;
			}

			Debugger.Assert(banner!=null, "Banner.Create Fail : UnknownType " + stype);

			if (banner!=null)
			{
				// Repeats the constructor argument on the base field so the position is also set
				// at this level.
				banner.bannerOnBottom = bannerOnBottom;
				Debugger.Log(banner.GetType().Name + "] "+"Banner.Create");
			}
			return banner;
		}

		/// <summary>
		/// These flags read status directly. After Show the status is Show, so IsLoaded becomes
		/// false once the banner is displayed.
		/// </summary>
		public bool IsFirstRun { get { return (status == Status.None); } }
		public bool IsLoadable { get  { return (status == Status.Init); } }
		public bool IsLoaded { get { return (status == Status.Loaded); } }
		public bool IsLoading { get { return (status == Status.Loading); } }

		//--------------------------------------------------------------------------------------------------
		public void Initialize()
		{
			// OnInit runs only on the first call. Later calls just reset the status to Init, which
			// marks the banner loadable again.
			if (status == Status.None)
				OnInit();

			status = Status.Init;
		}
		public void Load(Action<bool> callback)
		{
			Debugger.Log(GetType().Name + "] "+"Banner.Load");

			// The status becomes Loading before OnLoad starts, so IsLoading holds until the
			// subclass reports back.
			status = Status.Loading;

			OnLoad((result) =>
			{
				Debugger.Log(GetType().Name+"] "+"Banner.LResult : " + result);
				// Only the exact string "success" counts as success. Any other result, such as
				// "fail" or an empty string, returns the status to Init so Load can be retried.
				var isSucceed = (result=="success");
				if (isSucceed)
					status = Banner.Status.Loaded;
				else
					status = Banner.Status.Init;
				
				// Both callbacks go through Platform.SafeCallback, first the per-call one with the
				// result, then the shared loadCallback.
				Platform.SafeCallback(callback,isSucceed);
				Platform.SafeCallback(loadCallback);
			});
		}
		//--------------------------------------------------------------------------------------------------
		public int GetBannerHeightInPixel()
		{
			Debugger.Log(GetType().Name+"] "+"Banner.GetBannerHeightInPixel");
			return GetBannerHeightInPixelImpl();
		}
		public void Show()
		{
			// The status moves to Show before OnShow runs, and visible is set only after OnShow
			// returns.
			status = Status.Show;
			Debugger.Log(GetType().Name+"] "+"Banner.Show");
			OnShow();
			visible = true;
		}
		public void Destroy()
		{
			Debugger.Log(GetType().Name+"] "+"Banner.Destroy");
			OnDestroy();
			// Clears the shared default only when it points at this instance, so destroying
			// another banner leaves the default untouched.
			if (this == defaultBanner) defaultBanner = null;

			visible = false;
		}
		public void Hide()
		{
			Debugger.Log(GetType().Name+"] "+"Banner.Hide");
			OnHide();
			visible = false;
		}
		//--------------------------------------------------------------------------------------------------
		protected virtual int GetBannerHeightInPixelImpl() { Debugger.Assert(false, "PriveLio.Promotion.Banner.GetBannerHeightInPixel called"); return 0;}
		/// <summary>
		/// The base hooks only assert. Each concrete banner must override all of them, or calls
		/// through the public methods trip the assert.
		/// </summary>
		protected virtual void OnInit() { Debugger.Assert(false, "PriveLio.Promotion.Banner.Init called : " + GetType().FullName); }
		protected virtual void OnDestroy(){ Debugger.Assert(false, "PriveLio.Promotion.Banner.Destroy called : " + GetType().FullName ); }
		protected virtual void OnHide() { Debugger.Assert(false, "PriveLio.Promotion.Banner.Hide called : " + GetType().FullName ); }
		protected virtual void OnShow() { Debugger.Assert(false, "PriveLio.Promotion.Banner.Show called : " + GetType().FullName ); }
		protected virtual void OnLoad(Action<string> callback)
		{ Debugger.Assert(false, "PriveLio.Promotion.Banner.Load called : " + GetType().FullName ); }
		
	}
}
