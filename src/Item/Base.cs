/*
 * A pickup that spins while idle and, on the first Player trigger, calls ItemAction for subclasses
 * to handle. It is destroyed once the player is more than 50 units ahead on z. After pickup, it is
 * also destroyed when it comes within 6 units of the main camera.
 */
using UnityEngine;

namespace Item{
public class Base : MonoBehaviour {
	const string	PLAYER	= "Player";
	public float	rotateRate = 90;
	/// <summary>
	/// 0 spins about y, 1 runs the subclass's UpdateSwitch1, and any other value does nothing.
	/// </summary>
	protected int	updateSwitch = 0;
	
	Transform		player;
	bool			fadeOuted;
	bool			active = true;
	
	void Awake()
	{
		player = transform.Find("/Player");
	}
	
	void Update () {
		if (!fadeOuted) {
			switch(updateSwitch) {
			case 0:
				transform.Rotate(0, rotateRate * Time.deltaTime, 0);
				break;
			case 1:
				UpdateSwitch1();
				break;
			default:
				break;
			}
			if (!active) {
				CheckCameraRange();
			}
			CheckPlayerRange();
		}
	}
	
	void CheckCameraRange()
	{
		// camera に近づきすぎたらフェードアウト
		if (Vector3.Distance(transform.position, Camera.main.transform.position) < 6) {
			FadeOut();
		}
	}
	
	protected void CheckPlayerRange()
	{
		if (player.position.z - transform.position.z > 50) {
			FadeOut();
		}
	}
	
	protected virtual void UpdateSwitch1()
	{
	}
	
	protected virtual void ItemAction(Collider player)
	{
	}
	
	void OnTriggerEnter(Collider other) {
		// active guards against a second pickup from repeated triggers before the object is gone.
		if (active) {
			if (other.tag == PLAYER) {
				active = false;
				ItemAction(other);
			}
		}
	}
	
	protected void FadeOut()
	{
		fadeOuted = true;
		Destroy(gameObject);
	}
	
}
}
