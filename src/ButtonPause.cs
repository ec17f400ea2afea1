/*
 * Toggles pause from touches on this button. Pausing sets the shared pausing flag, stops time and
 * tells the PaymentBase object to show ads. Resuming hides ads and restores time. After a pause,
 * touches are ignored until waitAd clears. The real-time check in Update clears it after one
 * second, because the Invoke runs on scaled time and stalls at timeScale zero.
 */
using UnityEngine;

public class ButtonPause : MonoBehaviour { // ポーズボタン

	public Texture pause;	// ポーズボタン
	public Texture play;	// プレイボタン
	public Transform player;	// プレイヤーを格納するTransform

	Transform paymentBase;		// 広告を制御する

	int stat = 1; 		// 実行中なら1、ポーズ中なら0
	/// <summary>
	/// Static, so the other buttons can skip their input while paused.
	/// </summary>
	public static bool pausing = false;	// ポーズ中ならtrue
	float waitTime=0;	// 広告を表示させる時間
	bool waitAd=false;	// 広告を表示し終わるまで操作を受け付けない場合はtrue

	void Awake () {
		GrUtil.Init ();
		player = transform.Find ("/Player");
		paymentBase = transform.Find ("/PaymentBase");
	}
	void Start () {	// サイズの調整
		float size = Screen.width*0.1f;
		float size2 = -0.5f * size;
		guiTexture.pixelInset = new Rect (size2, size2, size, size);
	}
	void Pause(){ // ポーズメソッド
		pausing = true;
		stat = 0;
		guiTexture.texture = play;
		Time.timeScale = 0.0f;
		player.SendMessage ("Pause", 0f);
	}
	void Play(){ // プレイメソッド
		pausing = false;
		paymentBase.SendMessage ("HideAds");
		stat = 1;
		guiTexture.texture = pause;
		Time.timeScale = 1.0f;
		player.SendMessage ("Pause", 1f);
	}
	void ShowAds(){ // ボタンからの広告表示メソッド
		paymentBase.SendMessage("ShowAds");
		Invoke ("ResetWaitAd",1f);
	}
	void ResetWaitAd(){ // 広告操作禁止中かどうかを監視
		waitAd = false;
		waitTime = 0;
	}
	void Update () {
		if( !waitAd && BelriDor.Gui.enablePlayerButton ){
			for (int i = 0; Input.touchCount > i; i ++) {
				if(Input.GetTouch (i).phase == TouchPhase.Began){
					if(guiTexture.HitTest(Input.GetTouch(i).position)){
						if( stat == 0 ){ // ポーズ中ならプレイに移行する
							Play ();
						} else { // 実行中なら広告表示をしてからポーズする
							waitTime = Time.realtimeSinceStartup;
							waitAd = true;
							Pause ();
							ShowAds ();
						}
						// Returning after the first hit stops a second touch in the same frame
						// from toggling back.
						return;
					}
				}
			}
		} else if(waitTime != 0 && Time.realtimeSinceStartup-waitTime>1f ){ // 広告操作禁止から1秒経過したら再度操作できるようにRESETする
			ResetWaitAd();
		}
	}
}
