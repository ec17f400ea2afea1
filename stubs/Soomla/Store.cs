// Stand-in for the Soomla Store billing plugin: answers unpaid unless a test sets it to pay.
using System;
using System.Collections.Generic;

namespace Soomla.Store {
	public interface IStoreAssets {
		VirtualGood[] GetGoods();
	}

	public class MarketItem {
		public string ProductId;
		public string MarketPriceAndCurrency;

		public MarketItem(string productId, string marketPriceAndCurrency) {
			ProductId = productId;
			MarketPriceAndCurrency = marketPriceAndCurrency;
		}
	}

	public abstract class PurchaseType {
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(MarketItem marketItem) {
			MarketItem = marketItem;
		}
	}

	public class PurchasableVirtualItem {
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualGood : PurchasableVirtualItem {
		public VirtualGood(string itemId, PurchaseType purchaseType) {
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public static class StoreEvents {
		public static Action<PurchasableVirtualItem> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate {};
		public static Action<bool> OnRestoreTransactionsFinished = delegate {};
	}

	public static class StoreInfo {
		internal static VirtualGood[] goods = new VirtualGood[0];

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) {
			foreach (VirtualGood g in goods) {
				if (((PurchaseWithMarket)g.PurchaseType).MarketItem.ProductId == productId) {
					return g;
				}
			}
			return null;
		}
	}

	public static class StoreInventory {
		internal static List<string> paid = new List<string>();

		/// <summary>
		/// No billing service is contacted: the pay flag alone decides whether the purchase event
		/// or the cancel event fires.
		/// </summary>
		public static void BuyItem(string itemId) {
			PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(itemId);
			if (SoomlaStore.pay) {
				paid.Add(itemId);
				StoreEvents.OnMarketPurchase(item);
			} else {
				StoreEvents.OnMarketPurchaseCancelled(item);
			}
		}

		public static bool NonConsumableItemExists(string itemId) {
			return paid.Contains(itemId);
		}
	}

	public static class SoomlaStore {
		internal static bool pay = false;
		private static bool restored = false;

		public static void Initialize(IStoreAssets assets) {
			StoreInfo.goods = assets.GetGoods();
		}

		// Tests only: true makes purchases paid; false answers unpaid again and forgets what was paid.
		public static void PayForTest(bool pay) {
			SoomlaStore.pay = pay;
			if (!pay) {
				StoreInventory.paid.Clear();
				restored = false;
			}
		}

		/// <summary>
		/// Does nothing here, unlike the real plugin, which stops its background billing service.
		/// </summary>
		public static void StopIabServiceInBg() {
		}

		// Only a paid purchase has something to restore; unpaid, no answer comes.
		public static void RestoreTransactions() {
			restored = StoreInventory.paid.Count > 0;
			if (restored) {
				StoreEvents.OnRestoreTransactionsFinished(true);
			}
		}

		public static bool TransactionsAlreadyRestored() {
			return restored;
		}
	}
}
