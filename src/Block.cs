/*
 * Destroys this block once the root Player object is more than 70 units ahead of it on z; with no
 * Player, the block is never destroyed.
 */
using UnityEngine;

public class Block : MonoBehaviour { // 建物ブロック

	Transform player;		// プレイヤーを格納するTransform
	bool alive=true;		// 70M以内で 絶滅しなければ true

	void Awake(){ // プレイヤーを取得
		player = transform.Find("/Player");
		if( player == null ){ // プレイヤーが存在しないなら
			alive = false;
		}
	}
	void Update () { // プレイヤーが70M以上遠い場合Destroyする
		if( alive ){
			if( player.position.z - transform.position.z > 70){
				alive = false;
				Destroy (this.gameObject);
			}
		}
	}
}
