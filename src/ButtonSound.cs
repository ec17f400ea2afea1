/*
 * Toggles sound from touches that begin on this button. It loads the saved on/off state from
 * ZentaNia at start. Each toggle flips stat, saves it back, swaps the texture and sends
 * SoundUpdate to the player.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour { // 音ボタン

	public Texture on;	// 「ON」画像
	public Texture off;	// 「OFF」画像
	Transform player;	// プレイヤーを格納するTransform

	int stat = 1;	// 音の初期状態（オンなら1，オフなら0）

	void Awake () {
		GrUtil.Init ();
		player = transform.Find ("/Player");
	}
	void Start () { // サイズの初期化．音状態を同期する．
		float size = Screen.width*0.1f;	// サイズ
		float drawPosition = -0.5f * size; // 描画開始位置
		guiTexture.pixelInset = new Rect(drawPosition, drawPosition, size, size);
		stat = ZentaNia.SoundSwitch ();	// GrUserから音状態を受け取る
		SetTexture ();
	}
	void SetTexture(){ // オンなら「オン」画像，オフなら「オフ」画像を表示する．
		if (stat == 1) {
			guiTexture.texture = on;
		} else {
			guiTexture.texture = off;
		}
	}
	void Sound(){ // 音のオン・オフ切替
		if(stat == 1){
			stat = 0;
		} else {
			stat = 1;
		}
		ZentaNia.SoundChange (stat);
		SetTexture ();
		player.SendMessage("SoundUpdate");
	}
	// Update is called once per frame
	void Update () {
		// There is no pause or button-enable check here, so sound can be switched while paused.
		for (int i = 0; Input.touchCount > i; i ++) {
			if(Input.GetTouch (i).phase == TouchPhase.Began){
				if(guiTexture.HitTest(Input.GetTouch(i).position)){
					Sound ();
				}
			}
		}
	}
}
