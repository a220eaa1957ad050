/*
 * Event arguments for a failed ad load, holding its message text.
 */
using System;

using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdFailedToLoadEventArgs : EventArgs {
		public AdFailedToLoadEventArgs() {}

		public string Message { get; set; }
	}
} // GoogleMobileAds.Api
