using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace PriveLio.Promotion
{
	public static class NativeInterface
	{
		/// <summary>
		/// AdMob's smart banner is 32, 50 or 90 dp high for screens up to 400 dp, up to 720 dp and
		/// above; the answer is in pixels.
		/// </summary>
		public static int GetBannerHeightInPixel(AdSize size)
		{
			float density = Screen.dpi / 160f;
			float screenDp = Screen.height / density;
			int bannerDp = screenDp <= 400 ? 32 : (screenDp <= 720 ? 50 : 90);
			return (int)Math.Round(bannerDp * density);
		}
	}
}
