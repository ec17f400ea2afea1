/*
 * A Halloween-style enemy that neither moves nor attacks. It rocks back and forth about its z axis
 * and shares Base's hit, range and death handling.
 */
using UnityEngine;

namespace Enemy{
public class Halloween : Base {
	
	float	startY;
	float	rateY;
	float	rateZrotation = 10;
	
	// Use this for initialization
	void Start () {
		Init();
		// Set after Init, so the animator is still fetched, but hits no longer fire animator
		// triggers.
		anim = false;
		beatedClip = BelriDor.ENEMY_CLIP.SIMPLE_BEATED;
		attackClip = BelriDor.ENEMY_CLIP.SIMPLE_ATTACK;
		startY = transform.position.y;
	}
	
	void UpdateMoveHalloween()
	{
		transform.Rotate(0,0,rateZrotation*Time.deltaTime);
		// eulerAngles.z reads 0–360, so the swing reverses at 30° and again once z falls into
		// 180–330 (below -30°).
		if (transform.eulerAngles.z < 90 && transform.eulerAngles.z >= 30) {
			rateZrotation = -30;
		} else if (transform.eulerAngles.z > -90 && transform.eulerAngles.z <= -30
		|| transform.eulerAngles.z > 180 && transform.eulerAngles.z < 330) {
			rateZrotation = 30;
		}		
	}
	
	// Update is called once per frame
	void Update () {
		if (died) {
			Dying();
			return;
		} else {
			UpdateMoveHalloween();
			CheckPlayerRange();
		}
	}
}
}
