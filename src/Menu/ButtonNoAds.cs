using UnityEngine;

namespace Menu {
	/// <summary>
	/// The No Ads entry of the shop: shows the text MenuShop sets in its own GUIText and asks
	/// MenuShop to buy No Ads on tap.
	/// </summary>
	public class ButtonNoAds : ButtonScroll {

		/******************************************************************************/
		private void Start () {
			float width = Screen.width * 0.32f;
			float height = Screen.height * 0.3f;
			guiTexture.pixelInset = new Rect(-0.5f * width, -0.5f * height, width, height);
			guiText.fontSize = GrUtil.font40;
		}
		/******************************************************************************/
		private void SetText(string text){
			guiText.text = text;
		}
		/******************************************************************************/
		protected override void DoTouch () {
			transform.Find("/MenuShop").SendMessage("BuyItem", Payment.PaymentAssets.NO_ADS);
		}
	}
} // end of namespace
