/*
 * Shows one store item as a tappable tile and asks the MenuShop object to buy it. SetDetail takes
 * a product id, picks the thumbnail and checks whether a non-consumable is already owned. It then
 * builds a rich-text label from the title, description, market price and a bought or buy line.
 * DoTouch is reached through ButtonScroll's tap check and sends BuyItem only while the item is not
 * owned.
 */
using UnityEngine;

namespace Menu {
	public class ButtonShop : ButtonScroll {
		protected Transform txt;
		protected Transform menuBase;
		protected Transform thumbnail;
		protected Transform menuShop;
		private bool bought;
		private string item_id;

		/******************************************************************************/
		private void Awake(){
			menuBase = transform.Find("/MenuBase");
			menuShop = transform.Find("/MenuShop");
			txt = transform.FindChild("Text");
			thumbnail = transform.FindChild ("Thumbnail");

			// These Init calls run in Awake, before Start reads GrUtil font sizes.
			GrUtil.Init ();
			ZentaNia.Init ();
		}
		/******************************************************************************/
		private void Start () {
			float width = Screen.width * 0.32f;
			float height = Screen.height * 0.3f;
			// The tile is centred on the object's position but shifted left by 5% of its width.
			float left = -0.55f * width;
			float top = -0.5f * height;
			guiTexture.pixelInset = new Rect(left, top, width, height);
			txt.guiText.fontSize = GrUtil.font40;

			// 項目画像表示
			float size = Screen.width * 0.08f;
			txt.guiText.pixelOffset = new Vector2(-0.55f * size, 0);
			Rect rect = new Rect (left + 0.4f * size, -0.5f * size, size, size);
			thumbnail.guiTexture.pixelInset = rect;
		}
		/******************************************************************************/
		private void UpdateButton() {
			SetDetail (item_id);
		}
		/******************************************************************************/
		public void SetDetail(string item_id){
			this.item_id = item_id;
			// Ids with the first prefix get the star image and leave bought unchanged, as do ids
			// starting with "android". All others check the Soomla inventory and load "_shop/"
			// plus the id with the shared prefix removed.
			if (item_id.StartsWith ("com.garrivo.lostknight.3")) {
				thumbnail.guiTexture.texture = Resources.Load("_shop/star") as Texture2D;
			}else if (item_id.StartsWith ("android")) {
			} else {
				bought = Soomla.Store.StoreInventory.NonConsumableItemExists (item_id);
				thumbnail.guiTexture.texture = Resources.Load("_shop/" + item_id.Replace("com.garrivo.lostknight.","")) as Texture2D;
			}
			// 項目情報取得
			string[] detail = Payment.PaymentAssets.GetTitleAndDescriptionById (item_id);
			// An id with no title and description throws here, before any text is assigned.
			if ( detail == null) {
				throw new UnityException("product id unknown : "+item_id);
			}

			// 項目名称
			string txtstr = "<size=" + GrUtil.font40 + ">" + detail [0] + "</size>" + System.Environment.NewLine;

			// 詳細情報
			int detailsize = GrUtil.font40;
			// Japanese descriptions use the smaller font32 size, which the status line reuses.
			if (GrUtil.Japanese ()) {
				detailsize = GrUtil.font32;
			}
			txtstr = txtstr + "<size=" + detailsize + ">" + detail [1] + "</size>" + System.Environment.NewLine;

			// 値段
			try {
				// Any exception while reading the price is swallowed and leaves the price line
				// out; one example is a purchase type that is not PurchaseWithMarket. An empty
				// price string shows "--".
				Soomla.Store.PurchasableVirtualItem product_info = Soomla.Store.StoreInfo.GetPurchasableItemWithProductId(item_id);
				if(product_info != null){
					var mkItem = ((Soomla.Store.PurchaseWithMarket)product_info.PurchaseType).MarketItem;
					if(mkItem.MarketPriceAndCurrency != null && mkItem.MarketPriceAndCurrency.Length > 0){
						txtstr = txtstr + "Price " + " " + mkItem.MarketPriceAndCurrency + System.Environment.NewLine;
					} else {
						txtstr = txtstr + "Price " + "--" + System.Environment.NewLine;
					}
				}
			} catch(System.Exception){
			}

			// 状態
			if (bought) {
				txtstr = txtstr + "<color=#4444aaff>" + GrUtil.SelectMessage(new string[]{"Purchased","<size=" + detailsize + ">購入済</size>"}) + "</color>";
			} else {
				txtstr = txtstr + "<color=#aa4444ff>" + GrUtil.SelectMessage(new string[]{"Buy","<size=" + detailsize + ">購入</size>"}) + "</color>";
			}

			txt.guiText.text = txtstr;
		}
		/******************************************************************************/
		protected override void DoTouch () {
			// Taps on owned items do nothing, so this tile cannot start a second purchase of a
			// bought non-consumable.
			if (!bought) {
				menuShop.SendMessage ("BuyItem", item_id);
			}
		}
	}
} // end of namespace
