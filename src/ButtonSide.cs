/*
 * Sends MoveSide to the player with witch on a touch that begins on this button, and with twice
 * witch on each frame a touch moves on it. It does nothing while paused or while player buttons
 * are disabled.
 */
using UnityEngine;

public class ButtonSide : MonoBehaviour { // 左右移動ボタン

	public int witch; // 左なら-1、右なら1

	int i;	// 計算用変数
	Transform player;	// プレイヤーを格納するTransform

	void Awake () {
		GrUtil.Init ();
	}
	void Start () { // サイズと初期化
		player = transform.Find ("/Player");
		int width = (int)(Screen.width * 0.16f);
		if (width % 2 == 1) {
			width = width + 1;
		}
		int height = width * 8 / 3;
		if (height % 2 == 1) {
			height = height + 1;
		}
		// Here width is the horizontal size, giving a tall button, for example 160 by 426 on a
		// 1000-pixel-wide screen.
		guiTexture.pixelInset = new Rect (-0.5f * width, -0.5f * height, width, height);
	}
	void Update () {
		if( ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton ){ return; }
		for (i = 0; Input.touchCount>i; i++) {
			if (guiTexture.HitTest (Input.GetTouch (i).position)) {
				switch (Input.GetTouch (i).phase) {
				case TouchPhase.Began: // タップ開始
					player.SendMessage ("MoveSide", witch);
					break;
				case TouchPhase.Moved: // ドラッグ
					player.SendMessage ("MoveSide", witch*2);
					break;
				}
			}
		}
	}
}
