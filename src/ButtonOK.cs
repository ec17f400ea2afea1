using UnityEngine;

/// <summary>
/// Empty component that only holds a player reference.
/// </summary>
public class ButtonOK : MonoBehaviour { // メッセージ用のボタ　ン（未使用）

	public Transform player;	// プレイヤーを格納するTransform

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
