/*
 * A scythe-carrying enemy with doubled coin and a raised hp multiplier. Each living frame, its
 * weapon child is placed at the hand bone and angled from the chest bone, tilted differently while
 * attacking. Its own attack and speed rules apply only once the enemy is beyond z 150. Movement,
 * range checks and hits come from Base.
 */
using UnityEngine;

namespace Enemy{
public class Shinigami : Base {
	
	Transform				Ken;
	Transform				hand;
	Transform				chest;
	Vector3					kenPos = new Vector3(0,-0.2f,0);

	void Awake()
	{
		Ken = transform.FindChild("e_weapon_kama");
	}
	
	// Use this for initialization
	protected void Start () {
		// Must come before Init, because SetPowerType reads hp_rate when building the ULTIMATE
		// preset.
		hp_rate = 2;
		Init ();
		beatedClip = BelriDor.ENEMY_CLIP.SHINIGAMI_BEATED;
		attackClip = BelriDor.ENEMY_CLIP.SHINIGAMI_ATTACK;
		coin *= 2;
		hand = BelriDor.Move.SearchHierarchyForBone(transform, "ORG-palm_02_R");
		chest = BelriDor.Move.SearchHierarchyForBone(transform, "ORG-spine");
		SetKenRotation();
	}
	
	void SetKenRotation()
	{
		if (attackStat)
			Ken.rotation = Quaternion.Euler(chest.eulerAngles.x-10,chest.eulerAngles.y+30,chest.eulerAngles.z);
		else
			Ken.rotation = Quaternion.Euler(chest.eulerAngles.x+30,chest.eulerAngles.y+30,chest.eulerAngles.z);
	}

	void SetKen()
	{
		Ken.position = hand.position;
		SetKenRotation();
	}
	
	void UpdateAttackShinigami()
	{
		if (!moveScript.Die) {
			var dis = Vector3.Distance(player.position,transform.position);
			Vector3 pos = transform.position;
			if (pos.z > 150) {
				if (dis < moveRange) {
					if (dis < attackRange) {
						transform.rotation = Quaternion.Slerp(transform.rotation,
							Quaternion.LookRotation(player.position - transform.position),0.1f);
						if (Time.time - preAttackTime > attackInterval) {
							preAttackTime = Time.time;
							animator.SetTrigger("Attack");
							attackStat = true;
							SetKenRotation();
							Invoke("ResetAttack",attackSeconds);
						}
					}
				}
				// For PERFECT movers: farther than 24 units it runs at 44, and closer it moves and
				// attacks at 40. Before z 150 it matches the player's speed.
				if (moveType == MOVE_TYPE.PERFECT) {
					if (dis > 24)
						speed = 44;
					else
						attackSpeed = speed = 40;
					
				}
			} else if (moveType == MOVE_TYPE.PERFECT) {
				attackSpeed = speed = BelriDor.Move.speed;
			}
		}
	}
	
	void DyingShinigami()
	{
		// The weapon collider is disabled on every dying frame, so the blade no longer touches the
		// player.
		Collider Kcol = Ken.GetComponent<Collider>();
		Kcol.enabled = false;
		Dying();
	}
	
	// Update is called once per frame
	void Update () {
		if (died) {
			DyingShinigami();
			return;
		} else {
			UpdateAttackShinigami();
			UpdateMoveNormal();
			CheckPlayerRange();
		}
		// Skipped on dying frames because of the early return, so the weapon stays where it was
		// last placed.
		SetKen();
	}
}
}
