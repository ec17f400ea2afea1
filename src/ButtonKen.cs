/*
 * Shows the current weapon on the attack button and sends Attack with 1 to the player for each
 * touch that begins on it, except while paused or while player buttons are disabled. At start it
 * reads the owned weapons and the current weapon from ZentaNia. It dims the button if no axe,
 * hammer or spear is owned. ChangeWeapon, reached by message from pickups, stores the new weapon,
 * restores the colour and tells the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonKen : MonoBehaviour { // 武器攻撃ボタン Ken

	public Transform player;	// プレイヤーを格納するTransform
	public Texture ken;			// Kenの画像
	public Texture ax;			// 斧の画像
	public Texture hammer;		// 槌の画像
	public Texture spear;		// やりの画像

	Dictionary<BelriDor.WEAPON_TYPE,int> weapons;	// ユーザーが持っている武器を格納する配列
	BelriDor.WEAPON_TYPE weaponNow;		// 現在持っている武器
	bool change = true;	// 武器を変えていいかどうか
	Color colorDef = new Color(0.5f,0.5f,0.5f,0.5f);	// ボタンの初期色(50%透過)
	Color colorInvisible = new Color(0.5f,0.5f,0.5f,0.1f);	// 武器が選択できない場合の色(90%透過)

	int weaponCount=4;	// 武器の数

	void Awake () {
		GrUtil.Init();
		player = transform.Find ("/Player");
	}
	void Start () { // サイズの調整と初期化をする
		int width = (int)(Screen.width*0.16f);
		if(width%2==1){	++width;}
		// Example: 1000 pixels wide gives width 160 and height 853, which rounds up to 854.
		int height = width*16/3;
		if(height%2==1){ ++height;}
		guiTexture.pixelInset = new Rect(-0.5f * height, -0.5f * width, height, width);
		
		weapons = ZentaNia.GetAllWeapon ();
		weaponNow = ZentaNia.GetWeapon ();
		// 武器の数が0の場合は隠蔽する
		if(weapons[BelriDor.WEAPON_TYPE.AX]==0
		   && weapons[BelriDor.WEAPON_TYPE.HAMMER]==0
		   && weapons[BelriDor.WEAPON_TYPE.SPEAR]==0 ){
			// Only the three extra weapons are checked, and the dictionary must hold all three
			// keys or the lookup throws.
			guiTexture.color = colorInvisible;
			change=false;
		}
		SetTexture (weaponNow);
	}
	/// <summary>
	/// A value outside the four cases leaves the current texture unchanged.
	/// </summary>
	void SetTexture(BelriDor.WEAPON_TYPE w){ // 取得している武器のTextureに更新する 「柄頭」で取得した武器の表示と，外部から武器変更に使用する
		switch (w) {
		case BelriDor.WEAPON_TYPE.KEN: guiTexture.texture = ken; break;
		case BelriDor.WEAPON_TYPE.AX: guiTexture.texture = ax; break;
		case BelriDor.WEAPON_TYPE.HAMMER: guiTexture.texture = hammer; break;
		case BelriDor.WEAPON_TYPE.SPEAR: guiTexture.texture = spear; break;
		}
	}
	void ChangeWeapon(BelriDor.WEAPON_TYPE w){ // 宝箱(HaveWeaponScript)等から武器を受け取ったら適応させる
		weaponNow = w;
		guiTexture.color = colorDef;	// 武器を得たらボタンの色を戻す
		ZentaNia.SetWeapon (weaponNow);	// 変更した武器を記録しておく
		SetTexture (weaponNow);	// 画像変更を適応する
		player.SendMessage("ChangeWeapon");	// プレイヤーにも画像変更を適応する
	}
	// Update is called once per frame
	void Update () {
		if( ButtonPause.pausing || !BelriDor.Gui.enablePlayerButton )return;
		for (int i = 0; Input.touchCount > i; i ++) {
			if(Input.GetTouch (i).phase == TouchPhase.Began){
				if(guiTexture.HitTest(Input.GetTouch(i).position)){
					player.SendMessage ("Attack",1);
				}
			}
		}
	}
}
