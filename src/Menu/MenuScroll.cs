/*
 * Base for the side menus. A Scroll parent holding buttons moves through up/down arrow touches or
 * swipes on the background, and a Previous button sends OutAndShow with previosShow to MenuBase.
 * Each frame, Update lets UpdateScroll handle touches on the three controls and falls back to
 * SwipeScroll otherwise. DoScroll then spends scrollValue, the distance still to travel, at
 * scrollLength units per second in the scrollStat direction. Subclasses set btnCount, btnHeight
 * and scrollHeight before calling SetButtonSize and InitScroll.
 */
using UnityEngine;

namespace Menu {
	public class MenuScroll : MonoBehaviour
	{
		protected Transform menuBase;
		Transform scrollUp;
		Transform scrollDown;
		protected Transform btnPrevious;
		protected Transform scroll;
		Transform background;
		private SCROLL_STAT scrollStat;
		private enum SCROLL_STAT {
			NONE,
			UP,
			DOWN,
		};
		private float scrollValue = 0;
		protected int btnCount = 20;
		protected float btnHeight = 0.2f;
		protected float btnMargin = 0.05f;
		/// <summary>
		/// One arrow touch queues 0.25 units of travel.
		/// </summary>
		private float scrollRange = 0.25f;
		private float scrollLength = 1f;
		protected float scrollHeight = 3.3f ;//20ボタン
		protected float btnZ = 2.0f;
		private float swipeY;

		protected string previosShow = "ShowMain";

		/******************************************************************************/
		void Awake () {
			Init ();
		}
		/******************************************************************************/
		protected void Init () {
			GrUtil.Init ();
			menuBase = transform.Find("/MenuBase");
			scroll = transform.FindChild("Scroll");
			scrollUp = transform.FindChild("ScrollUp");
			scrollDown = transform.FindChild("ScrollDown");
			btnPrevious = transform.FindChild("ButtonPrevious");
			background = transform.FindChild("background");
			// The background covers the middle half of the screen width and the full height;
			// swipes count only over it.
			background.guiTexture.pixelInset = new Rect(-0.25f * Screen.width, -0.5f * Screen.height, 0.5f * Screen.width, Screen.height);
		}
		/******************************************************************************/
		void Start () {
			SetButtonSize();
		}
		/******************************************************************************/
		protected void SetButtonSize(){
			// リサイズ
			float size = Screen.width * 0.06f;
			float sizeH = Screen.width * 0.12f;
			float left = -0.5f * size;
			float top  = -0.5f * sizeH;
			scrollUp.guiTexture.pixelInset = new Rect(left, top, size, sizeH);
			scrollDown.guiTexture.pixelInset = new Rect(left, top, size, sizeH);
			btnPrevious.guiTexture.pixelInset = new Rect(left, top, size, sizeH);
		}
		/******************************************************************************/
		private void DoneScroll() {
			scrollValue = 0;
			scrollStat = SCROLL_STAT.NONE;
		}
		/******************************************************************************/
		protected void DoScroll() {
			if(scrollStat != SCROLL_STAT.NONE) {
				// Example: at scrollLength 1 with 0.02 s frames, each step is 0.02, so a 0.25
				// arrow move takes about 13 frames, the last step cut to what remains.
				float v = scrollLength * Time.deltaTime;
				if(v - scrollValue > 0)
					v = scrollValue;
				if(scrollStat == SCROLL_STAT.UP) {
					if(scroll.position.y >= 1.0f){
						scroll.position = new Vector3(scroll.position.x, 1.0f, scroll.position.z);
						DoneScroll();
						return;
					}else{
						scroll.Translate( 0, v , 0);
					}
					
				} else if(scrollStat == SCROLL_STAT.DOWN) {
					// Downward travel stops at -(btnCount * btnHeight - 1); for 20 buttons of 0.2
					// that is -3.0.
					if(scroll.position.y <= -1f * (btnCount * btnHeight - 1.0f)){
						scroll.position = new Vector3(scroll.position.x, -1f * (btnCount * btnHeight - 1.0f) , scroll.position.z);
						DoneScroll();
						return;
					}else{
						scroll.Translate( 0, -1f * v , 0);
					}
				}
				// A negative scrollValue, as InitScroll can set, is not reduced, so that move runs
				// one step and then ends.
				if(scrollValue > 0) {
					scrollValue -= v;
				}
				if(scrollValue <= 0) {
					DoneScroll();
				}
			}
		}
		/******************************************************************************/
		protected void InitScroll(float sv){
			if(scrollStat == SCROLL_STAT.NONE) {
				scrollValue = sv;
				scrollLength = 1f;
				scrollStat = SCROLL_STAT.UP;
			}
		}
		/******************************************************************************/
		private void CheckScroll(float length) {
			if(scrollStat == SCROLL_STAT.NONE) {
				scrollValue = scrollRange;
				scrollLength = length;
				// The up arrow starts the DOWN state, which translates the Scroll parent downward,
				// and the down arrow starts UP.
				if (scrollUp.guiTexture.HitTest (Input.GetTouch (0).position)) {		// Up
					scrollStat = SCROLL_STAT.DOWN;
				} else	if (scrollDown.guiTexture.HitTest (Input.GetTouch (0).position)) {		// Down
					scrollStat = SCROLL_STAT.UP;
				}
			}
		}
		/******************************************************************************/
		protected void OnShowEvent(){
		}
		/******************************************************************************/
		protected void OnPreviousEvent(){
			
		}
		/******************************************************************************/
		protected bool UpdateScroll() {
			if (Input.touchCount > 0) {
				if ( scrollUp.guiTexture.HitTest (Input.GetTouch (0).position) ||
				    scrollDown.guiTexture.HitTest (Input.GetTouch (0).position) ||
				    btnPrevious.guiTexture.HitTest (Input.GetTouch (0).position)
				    ) {
					switch(Input.GetTouch (0).phase){
					case TouchPhase.Began:
						CheckScroll (0.6f);
						break;
					case TouchPhase.Moved:
						CheckScroll (1.0f);
						break;
					case TouchPhase.Ended:
						// Releasing a control slows a running scroll to 0.3 units per second
						// rather than stopping it.
						if (scrollStat != SCROLL_STAT.NONE) {
							scrollLength = 0.3f;
						}
						if (btnPrevious.guiTexture.HitTest (Input.GetTouch (0).position)) {		// Previous
							menuBase.SendMessage("OutAndShow",previosShow);
							OnPreviousEvent();
						}
						break;
					}
					// Returning true keeps SwipeScroll from also handling this touch.
					return true;
				}
			}
			return false;
		}
		/******************************************************************************/
		private void CheckSwipeScroll(float v){
			float dy = Input.GetTouch (0).position.y - swipeY;
			if (dy != 0) {
				scrollLength = 1.5f;
				SCROLL_STAT oldStat = scrollStat;
				// A finger moving down (dy < 0) scrolls DOWN at 1.5 units per second. Travel is
				// the swipe as a fraction of screen height, and the extra v (0.25 on release) is
				// added only for swipes of at least 0.1. For example, a 50-pixel drag on a
				// 1000-pixel screen queues 0.05.
				scrollStat = dy < 0 ? SCROLL_STAT.DOWN : SCROLL_STAT.UP;
				float swipe = Mathf.Abs (dy) / Screen.height;
				if (swipe < 0.1f)
					v = 0;
				if (scrollStat == SCROLL_STAT.NONE) {
					scrollValue += swipe + v;
				} else if (scrollStat == oldStat) {
					// Swiping on in the same direction adds to the remaining travel, while a
					// reversal replaces it.
					scrollValue += swipe + v;
					
				} else {
					scrollValue = swipe + v;
				}
				// swipeY follows the finger, so each Moved event measures only its own step.
				swipeY = Input.GetTouch (0).position.y;
			}
		}
		/******************************************************************************/
		protected void SwipeScroll() {
			if (Input.touchCount > 0) {
				if ( background.guiTexture.HitTest (Input.GetTouch (0).position)) {
					switch(Input.GetTouch (0).phase){
					case TouchPhase.Began:
						swipeY = Input.GetTouch (0).position.y;
						break;
					case TouchPhase.Moved:
						CheckSwipeScroll (0f);
						break;
					case TouchPhase.Ended:
						CheckSwipeScroll (0.25f);
						break;
					}
				}
			}
		}
		/******************************************************************************/
		// Update is called once per frame
		void Update() {
			if (UpdateScroll() == false) {
				SwipeScroll();
			}
			DoScroll();
		}
	}
} // end of namespace
