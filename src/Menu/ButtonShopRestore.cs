/*
 * Reuses the shop tile as a fixed Restore button. SetDetail ignores the id and shows the restore
 * image and label, and a tap sends Restore to MenuShop.
 */
using UnityEngine;

namespace Menu {
	public class ButtonShopRestore : ButtonShop {
		/******************************************************************************/
		public new void SetDetail(string item_id){
			// 項目画像表示
			int detailsize = GrUtil.font40;
			if (GrUtil.Japanese ()) {
				detailsize = GrUtil.font32;
			}
			thumbnail.guiTexture.texture = Resources.Load("_shop/restore") as Texture2D;

			// 項目名称
			string txtstr = "<color=#aa6600ff>Restore</color>";

			txt.guiText.text = txtstr;
			txt.guiText.fontSize = GrUtil.font60;
			guiTexture.color = new Color(0.2f,0.2f,0.2f,0.6f);
		}
		/******************************************************************************/
		protected override void DoTouch () {
			// Every tap sends Restore; no bought state is checked.
			menuShop.SendMessage ("Restore");
		}
	}
} // end of namespace
