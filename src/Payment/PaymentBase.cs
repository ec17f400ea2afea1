using UnityEngine;
using Soomla.Store;

namespace Payment {
	/// <summary>
	/// Sets up the store once, drives the ads (none while No Ads is owned) and hands the store's
	/// results to /MenuShop's UpdateShop.
	/// </summary>
	public class PaymentBase : MonoBehaviour {
		private static bool initialized = false;
		private static int interstitialCount = 0;

		private void Awake () {
			ZentaNia.Init();
			if (!initialized) {
				initialized = true;
				StoreEvents.OnMarketPurchase += OnMarketPurchase;
				StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
				StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
				SoomlaStore.Initialize(new PaymentAssets());
			}
		}

		private static bool NoAds() {
			return StoreInventory.NonConsumableItemExists(PaymentAssets.NO_ADS);
		}

		/// <summary>
		/// Counts a finished run when check is true; true on every third one.
		/// </summary>
		public static bool CheckInterstitialCount(bool check) {
			if (check) {
				interstitialCount++;
			}
			if (interstitialCount < 3) {
				return false;
			}
			interstitialCount = 0;
			return true;
		}

		private void ShowAds() {
			if (!NoAds()) {
				Ads.AdService.ShowBanner();
			}
		}

		private void HideAds() {
			Ads.AdService.HideBanner();
		}

		// The caller has already counted the run with CheckInterstitialCount.
		private void ShowInterstitial(bool check) {
			if (!NoAds()) {
				Ads.AdService.ShowInterstitial();
			}
		}

		private static void UpdateShop(string msg) {
			GameObject.Find("MenuShop").SendMessage("UpdateShop", msg);
		}

		private static void OnMarketPurchase(PurchasableVirtualItem item) {
			ZentaNia.SendPurchased(item.ItemId);
			Ads.AdService.HideBanner();
			UpdateShop(GrUtil.SelectMessage(new string[]{"Purchase completed", "購入完了"}));
		}

		private static void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
			UpdateShop(GrUtil.SelectMessage(new string[]{"Purchase cancelled", "購入キャンセル"}));
		}

		private static void OnRestoreTransactionsFinished(bool success) {
			UpdateShop(GrUtil.SelectMessage(new string[]{"Restored finished", "リストア完了"}));
		}
	}
}
