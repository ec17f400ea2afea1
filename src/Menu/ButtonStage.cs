/*
 * Shows one stage tile that starts its stage when open or briefly swaps its lock image when
 * locked. SetNumber asks ZentaNia whether the stage is open and sets the label. DoTouch is driven
 * by ButtonScroll's tap check and loads the "trans" scene for open stages.
 */
using UnityEngine;

namespace Menu {
	public class ButtonStage : ButtonScroll {
		public int stageNumber;
		private Transform txt;
		private Transform menuBase;
		private Transform locked;
		private bool open;
		public Texture lock1, lock2;
		private bool lockedSide = false;

		/******************************************************************************/
		private void Awake(){
			menuBase = transform.Find("/MenuBase");
			txt = transform.FindChild("Text");
			locked = transform.FindChild ("Locked");
			GrUtil.Init ();
		}
		/******************************************************************************/
		private void Start () {
			float width = Screen.width * 0.30f;
			float height = Screen.height * 0.2f;
			float left = -0.5f * width;
			float top = -0.5f * height;
			guiTexture.pixelInset = new Rect(left, top, width, height);
			txt.guiText.fontSize = GrUtil.font40;

			float size = Screen.width * 0.05f;
			// The lock icon is a square 5% of screen width, centred on the tile.
			locked.guiTexture.pixelInset = new Rect (-0.5f * size, -0.5f * size, size, size);
		}
		/******************************************************************************/
		public void SetNumber (int stageNumber){
			this.stageNumber = stageNumber;
			// Locked stages keep the lock icon visible and the tile is greyed at half alpha; open
			// stages hide the icon.
			if (!ZentaNia.CheckOpenStage (stageNumber)) {
				txt.guiText.text = "Locked Stage";
				guiTexture.color = new Color (0.3f, 0.3f, 0.3f, 0.5f);
			} else {
				open = true;
				locked.guiTexture.enabled = false;
				txt.guiText.text = "Stage " + stageNumber;
			}
		}
		/******************************************************************************/
		protected override void DoTouch () {
			Debug.Log ("DoTouch : stage");
			if (open) {
				ZentaNia.StartStage (stageNumber, 1);
				Application.LoadLevel ("trans");
			} else {
				// lockedSide blocks repeats for 0.5 s. The first tap swaps to lock2 and sends
				// SoundLocked, and ResetLock restores lock1 when the Invoke fires.
				if (!lockedSide) {
					lockedSide = true;
					locked.guiTexture.texture = lock2;
					menuBase.SendMessage("SoundLocked",0.5f);
					Invoke ("ResetLock", 0.5f);
				}
			}
		}
		/******************************************************************************/
		private void ResetLock(){
			locked.guiTexture.texture = lock1;
			lockedSide = false;
		}
	}
} // end of namespace
