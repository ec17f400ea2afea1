/*
 * A basic enemy using Base's movement and death logic. Its attacks use Base's UpdateAttack, except
 * for RANDOM movers, which get their own lighter check.
 */
using UnityEngine;

namespace Enemy{
public class Simple : Base {
	
	// Use this for initialization
	void Start () {
		Init ();
		attackSeconds = 1;
		
		beatedClip = BelriDor.ENEMY_CLIP.SIMPLE_BEATED;
		attackClip = BelriDor.ENEMY_CLIP.SIMPLE_ATTACK;
	}

	void UpdateAttackSimpleRandom()
	{
		// Runs only every third frame. It turns toward the player on the horizontal plane and
		// starts an attack when the interval has passed, with no sound.
		if (Time.frameCount % 3 == 0 && !moveScript.Die) {
			if (Vector3.Distance(player.position,transform.position) < attackRange)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation,
					Quaternion.LookRotation(new Vector3(player.position.x,transform.position.y,player.position.z) - transform.position),0.1f);
				
				if (Time.time - preAttackTime > attackInterval) {
					preAttackTime = Time.time;
					animator.SetTrigger("Attack");
					attackStat = true;
					Invoke("ResetAttack",attackSeconds);
				}
			}
		}
	}
	
	void UpdateAttackSimple()
	{
		switch(moveType) {
		case MOVE_TYPE.RANDOM: 
			UpdateAttackSimpleRandom();
			break;
		default:
			UpdateAttack();
			break;					
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		if (died) {
			Dying();
		} else {
			UpdateAttackSimple();
			UpdateMoveNormal();
			CheckPlayerRange();
		}
	}
}
}
