/*
 * Turns touches on this button into camera control. A touch that begins or drags on it switches
 * the shared controller mode to CAMERA. While control is active, each frame sends the stored drag
 * vector to the main camera and tells the player to update. Control ends when the touch lifts, or
 * 0.3 seconds of real time after the latest begin or drag, and PLAY mode is restored. The drag
 * vector arrives through JoystickCameraEventHandler and is ignored unless control is active.
 */
using UnityEngine;

public class ButtonCamera : MonoBehaviour { // カメラボタン（カメラ切り替え）

	public Texture camera1;
	public Texture camera2;
	public Texture camera3;
	public Texture camera4;
	public Texture camera5;
	public Texture camera6;
	public Texture camera7;

	Camera mainCamera;	// このカメラ
	Transform player;	// プレイヤーを格納するTransform

	bool cameraController=false;	// カメラコントローラーが動いているかどうか
	float startTouch=0;				// カメラコントローラーが動き始めた時間を格納
	Vector3 dragVector=Vector3.zero;// 移動角度を格納

	int cameraAngle=1;	// カメラの値を格納

	void Awake () {
		player = transform.Find ("/Player");
		GrUtil.Init ();
	}

	void Start () { // サイズの初期化
		mainCamera = Camera.main;
		// The button is a square 8% of screen width, centred on its anchor by the negative
		// half-size offsets.
		float size = Screen.width*0.08f;
		float drawPosition = -0.5f * size;
		guiTexture.pixelInset = new Rect (drawPosition, drawPosition, size, size);
	}
	void StartCameraControl(){ // カメラ制御開始
		cameraController = true;
		startTouch=Time.realtimeSinceStartup;	// 0.3秒カメラの移動が続いたら強制終了させる
		BelriDor.Move.controller=BelriDor.CONTROLLER.CAMERA;
	}
	void EndCameraControl(){ // カメラ制御終了
		cameraController = false;
		dragVector = Vector3.zero;
		BelriDor.Move.controller=BelriDor.CONTROLLER.PLAY;
	}
	void JoystickCameraEventHandler(Vector3 dragVector){ // カメラ移動角度取得
		if(cameraController){
			this.dragVector = dragVector;
		}
	}
	void MoveCamera(){ // カメラ移動
		mainCamera.SendMessage("MoveAngle",dragVector);
		player.SendMessage ("MoveCameraAngle");
	}
	// Update is called once per frame
	void Update () {
		for (int i = 0; Input.touchCount > i; i ++) {
			if(guiTexture.HitTest(Input.GetTouch(i).position)){
				switch (Input.GetTouch(i).phase){
				case TouchPhase.Began: // 3種類のパターンでcameraControllerを有効にする
					StartCameraControl();	// タッチ開始とともに制御開始
					player.SendMessage("ShowHint",BelriDor.Hint.BUTTON_CAMERA);
					break;
				case TouchPhase.Moved:
					StartCameraControl();	// ドラッグとともに制御開始
					break;
				case TouchPhase.Ended:
					EndCameraControl();		// タッチ終了とともに制御終了
					break;
				}
			} 
		}
		if(cameraController){
			MoveCamera();
			if( (Time.realtimeSinceStartup-startTouch) > 0.3f){
				EndCameraControl();
			}
		}
	}
}
