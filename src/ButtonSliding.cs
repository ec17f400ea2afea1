/*
 * Sends PushSliding to the player on every frame a touch on this button begins or moves, except
 * while paused or while player buttons are disabled.
 */
using UnityEngine;

public class ButtonSliding : MonoBehaviour { // スライディングボタン

	int i;	// 計算用変数
	Transform player;	// プレイヤーを格納するTransform

	void Awake () {
		GrUtil.Init ();
	}
	void Start () {
		player = transform.Find ("/Player");
		// サイズの初期化
		float size1 = Screen.width*0.16f;
		// The sizes stay as floats with no even rounding, for example 426.67 by 160 on a
		// 1000-pixel-wide screen.
		float size2 = size1*8 / 3;
		guiTexture.pixelInset = new Rect(-0.5f * size2, -0.5f * size1, size2, size1);
	}
	// Update is called once per frame
	void Update () {
		if( ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton ){ return; }
		for (i = 0; Input.touchCount > i; i ++) {
			if(guiTexture.HitTest(Input.GetTouch(i).position)){
				if(Input.GetTouch(i).phase==TouchPhase.Began
				   || Input.GetTouch(i).phase==TouchPhase.Moved){
					player.SendMessage ("PushSliding");
				}
			}
		}
	}
}
