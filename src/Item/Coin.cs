/*
 * A coin pickup that sends GetCoin with 1 and then plays a shrinking, rising spin before removing
 * itself.
 */
using UnityEngine;

namespace Item{
public class Coin : Base {
	
	Vector3		baseScale;
	float		scaleRate = 1;

	// Use this for initialization
	void Start () {
		transform.Rotate(0, Random.Range(0,90), 0);
		baseScale = transform.localScale;
	}
	
	protected override void UpdateSwitch1()
	{
		transform.Rotate(0, rotateRate*10 * Time.deltaTime, 0);
		// scaleRate drops 0.5 per second, so it goes from 1 to 0.3 in about 1.4 s. The coin spins
		// 10 times faster and rises 20 units/s during that time.
		scaleRate -= Time.deltaTime/2;
		if (scaleRate > 0.3f) {
			transform.localScale = baseScale * scaleRate;
			transform.Translate(0,20*Time.deltaTime,0);
		} else {
			FadeOut();
		}
	}
	
	protected override void ItemAction(Collider player)
	{
		player.gameObject.SendMessage("GetCoin",1);
		updateSwitch = 1;
	}
}
}
