/*
 * Lists the single store product, No Ads, bought through the market. GetTitleAndDescriptionById
 * returns a title and a description, the description in Japanese on a Japanese system, and null
 * for any other id.
 */
using Soomla.Store;

namespace Payment {
	/// <summary>
	/// The store's catalogue: the one non-consumable product, No Ads.
	/// </summary>
	public class PaymentAssets : IStoreAssets {
		public const string NO_ADS = "com.garrivo.runknight.1001_no_ads";

		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{
				new VirtualGood(NO_ADS, new PurchaseWithMarket(new MarketItem(NO_ADS, "$0.99")))
			};
		}

		public static string[] GetIds() {
			return new string[]{ NO_ADS };
		}

		public static string[] GetTitleAndDescriptionById(string id) {
			if (id == NO_ADS) {
				return new string[]{ "No Ads", GrUtil.SelectMessage(new string[]{"Removes the ads", "広告を表示しません"}) };
			}
			return null;
		}
	}
}
