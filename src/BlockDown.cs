/*
 * Sinks the block at one unit per second while the player stays inside its trigger, and destroys
 * it once it has sunk more than 6 units in total.
 */
using UnityEngine;

public class BlockDown : MonoBehaviour { // 落下ブロック

	bool stay=false;	// プレイヤーが接触しているか
	float downSize=0;	// 落下した量
	public Vector3 playerMoveDirection = new Vector3(0f,-0.5f,0f);	// プレイヤー移動ベクトル
	float downRate = 1f;	// 落下速度

	void OnTriggerStay(Collider c){ // プレイヤーに接触しているかどうか
		if( c.CompareTag("Player") ){ stay = true; }
	}
	void OnTriggerExit(Collider c){ // プレイヤーに接触しているかどうか
		if( c.CompareTag("Player") ){ stay = false; }
	}
	void Update () { // プレイヤーに落とされる動き
		if( stay ){
			transform.Translate(0,-1f * downRate*Time.deltaTime,0);
			downSize += downRate*Time.deltaTime;
		}
		// With the player on it the whole time, this is reached after just over 6 seconds.
		if ( downSize > 6 ){
			Destroy (this.gameObject);
		}
	}
}
