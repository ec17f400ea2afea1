/*
 * Whenever an object tagged Player enters its trigger, sends weapon w to ChangeWeapon on the root
 * GUI/attack object.
 */
using UnityEngine;

public class ItemWeapon : MonoBehaviour {

	public BelriDor.WEAPON_TYPE w;	// アイテムとして提供する武器

	Transform attack;	// ボタンKenを保存するTransform

	void Awake () {
		attack = transform.Find ("/GUI/attack");
	}

	void OnTriggerEnter(Collider co){ // 武器を拾われたら武器を渡す
		if(co.tag=="Player"){
			attack.SendMessage("ChangeWeapon",w);
		}
	}
}
