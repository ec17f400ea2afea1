/*
 * A corner button that opens the name form: a touch ending over its texture sends
 * ShowInputUsername to MenuBase. Hide and Show move it off the viewport and back to (0.10, 0.10)
 * instead of disabling it.
 */
using UnityEngine;

namespace Menu {
	public class ButtonUsername : MonoBehaviour
	{
		private Transform txt;
		private Transform menuBase;

		/******************************************************************************/
		private void Awake(){
			menuBase = transform.Find("/MenuBase");
			txt = transform.FindChild("Text");
		}
		/******************************************************************************/
		private void Start () {
			// A square 12% of screen height on each side, centred on the position.
			guiTexture.pixelInset = new Rect (-0.06f * Screen.height, -0.06f * Screen.height, 0.12f * Screen.height, 0.12f * Screen.height);
		}
		/******************************************************************************/
		private void Hide() {
			transform.position = new Vector3 (-1, -1, -1);
		}
		/******************************************************************************/
		private void Show() {
			transform.position = new Vector3 (0.10f, 0.10f, 2f);
		}
		/******************************************************************************/
		// Update is called once per frame
		private void Update () {
			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					// No swipe check is made, so any touch that ends over the button counts,
					// wherever it began.
					if (guiTexture.HitTest (Input.GetTouch (0).position)) {
						menuBase.SendMessage ("ShowInputUsername");
					}
				}
			}
		}
	}
} // end of namespace
