using UnityEngine;

namespace Menu {
	/// <summary>
	/// Treats a touch as a tap only when it ends on this texture less than a tenth of the screen
	/// height from where it began, so swipes over the button do not fire it.
	/// </summary>
	public class ButtonScroll : MonoBehaviour
	{
		private Vector2 touchPosition = Vector2.zero;
		private float swipeLimit = Screen.height * 0.1f;

		protected virtual void DoTouch() {
		}

		void Update () {
			if(Input.touchCount > 0){
				// A touch that begins off this texture clears the start point, so it never ends as a tap.
				if(Input.GetTouch(0).phase == TouchPhase.Began) touchPosition = new Vector2(float.NaN, float.NaN);
				if(guiTexture.HitTest(Input.GetTouch(0).position)){
					switch(Input.GetTouch(0).phase){
					case TouchPhase.Ended :
						// touchPosition is this touch's Began position on this texture, or NaN, which
						// no distance is below.
						if(Vector2.Distance(Input.GetTouch(0).position, touchPosition)<swipeLimit) {
							DoTouch ();
						}
						break;
					case TouchPhase.Began :
						touchPosition = Input.GetTouch(0).position;
						break;
					}
				}
			}
		}
	}
} // end of namespace
