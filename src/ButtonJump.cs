/*
 * Sends PushJump to the player for each touch that begins on this button, except while paused or
 * while player buttons are disabled.
 */
using UnityEngine;

public class ButtonJump : MonoBehaviour { // ジャンプボタン

	Transform player;	// プレイヤーを格納するTransform
	int i;	// 計算用変数

	void Awake () {
		GrUtil.Init ();
	}
	void Start () { // サイズの調整と初期化をする
		// Example: a 1000-pixel-wide screen gives width 160 and height 426. Both are even, so
		// halving them gives whole pixels.
		int width = (int)(Screen.width*0.16f);
		if(width%2==1){	width = width+1; }
		int height = width*8/3;
		if(height%2==1){ height = height+1;}
		guiTexture.pixelInset = new Rect(-0.5f * height, -0.5f * width, height, width);
		
		// プレイヤーを取得
		player = transform.Find("/Player");
	}
	// Update is called once per frame
	void Update () {
		if( ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton ){ return; }
		for (i = 0; Input.touchCount > i; i ++) {
			if(guiTexture.HitTest(Input.GetTouch(i).position)){
				if(Input.GetTouch(i).phase==TouchPhase.Began){
					player.SendMessage ("PushJump");
				}
			}
		}
	}
}
