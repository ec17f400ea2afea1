// Stand-in for the ad service: prints what it would show.
using UnityEngine;

namespace Ads {
	public static class AdService {
		public static void ShowBanner() {
			Debug.Log("Ad banner shown");
		}

		public static void HideBanner() {
			Debug.Log("Ad banner hidden");
		}

		public static void ShowInterstitial() {
			Debug.Log("Ad interstitial shown");
		}
	}
}
