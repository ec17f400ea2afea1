/*
 * Spins the item around y. On the first trigger contact with an object tagged Player, it sends
 * GetHeart with 1 to that object, plays the first child's particles, hides the renderer and
 * destroys itself five seconds later.
 */
using UnityEngine;

namespace Item {
	public class ItemScript : MonoBehaviour { // アイテムスクリプト

		const string PLAYER = "Player";	// プレイヤーを認識するためのタグ
		protected GameObject[] players;	// プレイヤーを格納しておくためのGameObject
		public float rotateRate = 30; // アイテムを回転させる用
		public Transform player; // プレイヤーを格納するTransform
		protected bool active = true; // シーン上に表示させてよいかどうか

		void Start () { // プレイヤーをセットしておく
			if( players == null ){
				players = GameObject.FindGameObjectsWithTag(PLAYER);
			}
		}
		void Update () { // アイテム回転処理
			transform.Rotate(0, rotateRate*Time.deltaTime, 0);
		}
		void OnTriggerEnter (Collider other){ // プレイヤーに接触したらハートを授与する
			Debug.Log ("Item Trigger "+other.name);
			if (active && other.tag == PLAYER) { // アイテムが有効，かつプレイヤーに接触した際
				// Clearing active first stops any later contact during those five seconds from
				// granting another heart.
				active = false; // 接触判定を不能にする
				other.gameObject.SendMessage ("GetHeart", 1);	// プレイヤーに授与
				// パーティクルで弾ける
				Transform particle = transform.GetChild(0);
				particle.particleSystem.Play();
				renderer.enabled = false; // 衝突後にアイコンの姿を消す
				Invoke("FadeOut",5);
			}
		}
		void FadeOut(){ // アイテムを削除する
			Destroy (gameObject);
		}
	}
}
