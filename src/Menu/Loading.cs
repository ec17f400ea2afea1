/*
 * A full-screen loading overlay. Start sizes the backdrop to the screen, places the Bar text 10%
 * of screen height above centre and the Text 10% below, and SetLoadingMessage replaces the lower
 * text.
 */
using UnityEngine;

namespace Menu {
	public class Loading : MonoBehaviour
	{
		private Transform goText;
		private Transform goBar;
		private string barText = string.Empty;
		private int preI;
		private float parameterTime;

		/******************************************************************************/
		void Start () {
			goText = transform.Find("/Loading/Text");
			goBar = transform.Find("/Loading/Bar");
			goBar.guiText.pixelOffset = new Vector2(0,0.1f * Screen.height);
			goText.guiText.pixelOffset = new Vector2(0,-0.1f * Screen.height);
			goText.guiText.fontSize = GrUtil.font40;
			goBar.guiText.fontSize = GrUtil.font40;
			guiTexture.pixelInset = new Rect(-0.5f * Screen.width, -0.5f * Screen.height, Screen.width, Screen.height);
		}
		/******************************************************************************/
		private void SetLoadingMessage(string msg){
			goText.guiText.text = msg;
		}
	}
} // end of namespace
