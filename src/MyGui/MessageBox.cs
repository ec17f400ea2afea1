/*
 * Lays out a centred box covering 90% of the screen, with four buttons. On a mouse release or a
 * first-touch end, it hit-tests every button and sends TapButton with each hit index to the
 * player. It does this only after ShowMessageButtons(true) has enabled the buttons. Start sizes
 * the buttons and arranges them for two entries, play and ranking. SetButton indexes buttons 0 to
 * 3, so the array needs four entries.
 */
using UnityEngine;

namespace MyGui {
	public class MessageBox : MonoBehaviour { // メッセージボックス（未使用）

		const float F4_3 = 1.33f; // 4:3の横幅/縦幅
		public Transform player; // プレイヤーを格納するTransform
		public Transform[] buttons;	// ボタン（4つ）

		bool enabledButton=false; // ボタンが使用可能かどうか
		public Texture play;
		public Texture ranking;
		public Texture reload;

		void Awake () {
			GrUtil.Init ();
			player = transform.Find ("/Player");
		}
		void InitButton(){ // ボタンのサイズを設定する関数
			// 画像は縦幅横幅の四角，ボタンは横長の長方形
			float buttonsWidth = Screen.width*0.3f;
			float buttonsHeight = Screen.width*0.2f;
			int count=0;
			foreach (Transform t in buttons) {
				// The first two buttons are 20% of screen width tall and the rest 16%. Each image
				// is a square at its button's height.
				if(count==2){ buttonsHeight = Screen.width*0.16f;}
				count++;
				if(t.FindChild ("Image")){
					t.FindChild ("Image").guiTexture.pixelInset = new Rect(-0.5f * buttonsHeight, -0.5f * buttonsHeight, buttonsHeight, buttonsHeight);
				}
				if(t.FindChild ("Text")){
					t.FindChild ("Text").guiText.fontSize = GrUtil.font24;
				}
				t.guiTexture.pixelInset = new Rect(-0.5f * buttonsWidth, -0.5f * buttonsHeight, buttonsWidth, buttonsHeight);
			}
		}
		void SetButton(string[] texts){// ボタンの画像と位置を設定する関数
			string text = texts [0];
			// Only the first text sets the first button's image, and other values leave it
			// unchanged.
			switch (text) {
			case "play":
				buttons[0].FindChild ("Image").guiTexture.texture=play;
				break;
			case "retry":
				buttons[0].FindChild ("Image").guiTexture.texture=reload;
				break;
			}

			// Positions are viewport x values: 0.5 centres one button, 0.3 and 0.7 split a pair,
			// and 10 pushes unused buttons off screen. Lengths other than 1, 2 or 4 leave
			// positions as they are.
			switch (texts.Length) { // ボタンの配置を場合分けして設定する
			case 1: // 1つならプレイボタンだけ
				buttons[0].position = new Vector3(0.5f, buttons[0].position.y, buttons[0].position.z);
				buttons[1].position = new Vector3(10f, buttons[1].position.y, buttons[1].position.z);
				buttons[2].position = new Vector3(10f, buttons[2].position.y, buttons[2].position.z);
				buttons[3].position = new Vector3(10f, buttons[3].position.y, buttons[3].position.z);
				break;
			case 2: // 2つならプレイボタンとランキングボタンのみ
				buttons[0].position = new Vector3(0.3f, buttons[0].position.y, buttons[0].position.z);
				buttons[1].position = new Vector3(0.7f, buttons[1].position.y, buttons[1].position.z);
				buttons[2].position = new Vector3(10f, buttons[2].position.y, buttons[2].position.z);
				buttons[3].position = new Vector3(10f, buttons[3].position.y, buttons[3].position.z);
				break;
			case 4: // 4つはない
				buttons[0].position = new Vector3(0.3f, buttons[0].position.y, buttons[0].position.z);
				buttons[1].position = new Vector3(0.7f, buttons[1].position.y, buttons[1].position.z);
				buttons[2].position = new Vector3(0.3f, buttons[2].position.y, buttons[2].position.z);
				buttons[3].position = new Vector3(0.7f, buttons[3].position.y, buttons[3].position.z);
				break;
			}
		}
		// メッセージボックスを画面の中央に配置する．
		// enabledButtonに従って，ボタンのタッチ判定を行う．
		void Start () {
			float size1 = Screen.width*0.9f;
			float size2= Screen.height*0.9f;
			guiTexture.pixelInset = new Rect(-0.5f*size1, -0.5f*size2, size1, size2);
			InitButton (); // ボタンのサイズを初期化
			SetButton (new string[]{"play","ranking"});
		}
		void ShowMessageButtons(bool show){ // ボタンの使用可否
			enabledButton = show;
		}
		// Update is called once per frame
		void Update () {
			Vector2 touch = new Vector2(0,0);
			if(Input.GetMouseButtonUp(0)){
				touch = new Vector2(Input.mousePosition.x , Input.mousePosition.y);
			}
			if(Input.touchCount>0){
				if(Input.GetTouch(0).phase==TouchPhase.Ended){
					touch = Input.GetTouch(0).position;
				}
			}
			// x of 0 counts as no tap. A touch end overrides a mouse release in the same frame,
			// and one tap can hit several overlapping buttons.
			if(touch.x != 0 && enabledButton){
				int length = buttons.Length;
				for(int i=0;i<length;i++){
					if(buttons[i].guiTexture.HitTest(touch)){
						player.gameObject.SendMessage("TapButton",i);
					}
				}
			}
		}
	}
}
