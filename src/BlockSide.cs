/*
 * Moves the block back and forth along the axis given by x, y and z. It tracks its own offset from
 * where it started and reverses at the limit. playerMoveDirection holds the current velocity for
 * other code to read.
 */
using UnityEngine;

public class BlockSide : MonoBehaviour { // 横移動するブロック

	public int x=1,y=0,z=0; // x軸，y軸，z軸方向の移動率
	public int limit=5;		// 移動範囲の限界。超えたら反対方向に移動する

	// 移動速度ベクトル
	private Vector3 move = Vector3.zero;
	public Vector3 playerMoveDirection = Vector3.zero;
	private Vector3 position = Vector3.zero;

	private int rate=1; // 移動速度。負の値なら反対方向に移動。

	void Start(){ // 移動ベクトルを取得
		move = new Vector3(x,y,z);
		playerMoveDirection = move*rate;
	}
	// Update is called once per frame
	void Update () { // 移動処理
		if( limit > 0 ){ // 限界を超えたら反対方向に移動する
			// Example: x=1 and limit=5 make the offset grow by 1 per second. Past 5 the rate flips
			// to -1, and it flips back once the offset drops below 0.
			if(position.x>limit || position.y>limit || position.z>limit){
				rate = -1;
				playerMoveDirection = move*rate;
			}
			if(position.x<0 || position.y<0 || position.z<0){
				rate = 1;
				playerMoveDirection = move*rate;
			}
		} else { 
			if(position.x<limit || position.y<limit || position.z<limit){
				rate = -1;
				playerMoveDirection = move*rate;
			}
			if(position.x>0 || position.y>0 || position.z>0){
				rate = 1;
				playerMoveDirection = move*rate;
			}
		}
		// 現在位置のメモリ
		position += move * rate * Time.deltaTime;
		// ブロック速度
		transform.Translate(move * rate * Time.deltaTime);
	}
}
