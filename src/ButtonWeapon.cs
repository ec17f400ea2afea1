/*
 * Cycles the equipped weapon on touches that begin on this button, skipping unowned weapons, and
 * passes the choice to ZentaNia, the button texture and the player. Owned weapons are read once at
 * start. If no axe, hammer or spear is owned, the button is dimmed and change stays false, which
 * makes Update return at once. Each call of ChangeWeapon also sends a hint message to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonWeapon : MonoBehaviour {

	public Texture ken;		// Kenのテクスチャー
	public Texture ax;		// 斧のテクスチャー
	public Texture hammer;	// 槌のテクスチャー
	public Texture spear;	// やりのテクスチャー
	Transform player;		// プレイヤーを格納するTransform

	Dictionary<BelriDor.WEAPON_TYPE,int> weapons;	// ユーザーが持っている武器を格納する配列
	BelriDor.WEAPON_TYPE weaponNow;		// 現在持っている武器
	int i;								// 計算用変数
	bool change = true;					// 武器を変えていいかどうか
	Color colorDef = new Color(0.5f,0.5f,0.5f,0.5f);	// ボタンの初期色(50%透過)
	Color colorInvisible = new Color(0.5f,0.5f,0.5f,0.1f);	// 武器が選択できない場合の色(90%透過)

	int weaponCount=4; // 武器の全部の数

	void Awake () {
		GrUtil.Init ();
		ZentaNia.Init ();
	}
	void Start () {	// サイズと初期化
		float size1 = Screen.width*0.08f;
		float size2 = -0.5f * size1;
		
		player = transform.Find("/Player");
		guiTexture.pixelInset = new Rect(size2,size2,size1,size1);

		weapons = ZentaNia.GetAllWeapon ();
		weaponNow = ZentaNia.GetWeapon ();

		// 武器が3つとも選択不可能な場合は隠蔽処理を受ける
		if(weapons[BelriDor.WEAPON_TYPE.AX]==0
		   && weapons[BelriDor.WEAPON_TYPE.HAMMER]==0
		    && weapons[BelriDor.WEAPON_TYPE.SPEAR]==0 ){
			guiTexture.color=colorInvisible;
			change=false;
		}
		SetTexture (weaponNow);
	}
	void SetTexture(BelriDor.WEAPON_TYPE w){ // 画像の切替
		switch (w) {
		case BelriDor.WEAPON_TYPE.KEN: guiTexture.texture = ken; break;
		case BelriDor.WEAPON_TYPE.AX: guiTexture.texture = ax; break;
		case BelriDor.WEAPON_TYPE.HAMMER: guiTexture.texture = hammer; break;
		case BelriDor.WEAPON_TYPE.SPEAR: guiTexture.texture = spear; break;
		}
	}
	void ChangeWeapon(){ // 武器の切替
		if (change) { // 武器切替が許可されていれば
			change = false; // 武器切替不可にしておく
			int nextWeapon = 0;	// 計算用
			// The loop tries the following weapons in order, wrapping modulo weaponCount. Example:
			// weaponNow is 3 and only 1 has value 1, so i=1 checks 0 and i=2 checks 1 and selects
			// it. The current weapon is never rechecked.
			for(int i=1;i<weaponCount;i++){ // 所持武器のみ使い回す。
				nextWeapon = ((int)weaponNow+i)%weaponCount;// 最大3回分切替を繰り返しながら 武器の値を所持している値まで変更する
				if( weapons[(BelriDor.WEAPON_TYPE)nextWeapon]==1){ // 所持確認
					weaponNow = (BelriDor.WEAPON_TYPE)nextWeapon;
					ZentaNia.SetWeapon (weaponNow); // ユーザー設定
					SetTexture(weaponNow);	// 画像切替
					player.SendMessage("ChangeWeapon"); // プレイヤーに武器変更適応
					// Pushing i past weaponCount ends the loop at the first owned weapon found.
					i = 100; // 所持武器を見つけたので終了する
				}
			}
			change=true;
		}
		// Sent whether or not a weapon was switched.
		player.SendMessage("ShowHint",BelriDor.Hint.BUTTON_WEAPON);
	}
	// Update is called once per frame
	void Update () {
		if( !change || ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton ){ return; } // 武器切替が不可能なイベント中(例えば武器を切替している間)は操作不能
		for (i = 0; Input.touchCount > i; i ++) {
			if(Input.GetTouch(i).phase == TouchPhase.Began){
				if(guiTexture.HitTest(Input.GetTouch(i).position)){
					ChangeWeapon();
				}
			}
		}
	}
}
