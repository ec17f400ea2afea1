/*
 * Sends UseStar to the player when a touch lifts on this button. The button is enabled, at normal
 * colour, only when ZentaNia reports more than zero stars.
 */
using UnityEngine;

public class ButtonStar : MonoBehaviour { // 星を使う為のボタン

	Transform player;	// プレイヤーを格納するTransform
	Color colorDef = new Color(0.5f,0.5f,0.5f,0.5f);	// ボタンの初期色(50%透過)
	Color colorInvisible = new Color(0.5f,0.5f,0.5f,0.1f);	// 星を持ってない場合の色(90%透過)
	int i;				// 計算用変数
	bool enable = true;	// 使用可能ならtrue、使用不可能ならfalse

	void Awake () {
		GrUtil.Init ();
		ZentaNia.Init ();
	}
	void Start () { // サイズの調整
		int width = (int)(Screen.width*0.12f);
		if(width%2==1){	width = width+1; }
		int height = width*8/3;
		if(height%2==1){ height = height+1;}
		guiTexture.pixelInset = new Rect(-0.5f * height, -0.5f * width, height, width);
		
		player = transform.Find("/Player");
		// The enabled state is set only in UpdateStar, so it changes later only if UpdateStar is
		// called or messaged again.
		UpdateStar ();
	}
	void UpdateStar(){ // ボタン使用可能かどうかの反映
		if (ZentaNia.GetStar () > 0) {
			enable = true;
			guiTexture.color = colorDef;
		} else {
			enable = false;
			guiTexture.color = colorInvisible;
		}
	}
	// Update is called once per frame
	void Update () {
		if( ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton ){ return; }
		if (enable) { // 使用可能なら
			for (i = 0; Input.touchCount > i; i ++) {
				// Ended rather than Began, so the star is used when the finger lifts.
				if(Input.GetTouch(i).phase == TouchPhase.Ended){
					if(guiTexture.HitTest(Input.GetTouch(i).position)) {
						player.SendMessage ("UseStar");
					}
				}
			}
		}
	}
}
