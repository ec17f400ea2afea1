/*
 * An enemy controller that, while alive, starts timed attacks when the player is within
 * attackRange, moves according to moveType, and destroys itself once the player is more than 150
 * units ahead on z. Player sword hits that match the current weapon type lower hp. Reaching zero
 * sends coin to the player and switches Update to a spinning, rising death with a particle effect
 * that is removed three seconds later. Init must run before Update, because it finds "/Player" and
 * its BelriDor.Move and applies the powerType presets that movement and attacks read. Subclasses
 * reuse these protected steps in their own Update.
 */
using UnityEngine;

namespace Enemy{
public class Base : MonoBehaviour {
	
	protected int			hp					= 1;
	/// <summary>
	/// Only the ULTIMATE preset reads this, as a multiplier on its base of 10 hp.
	/// </summary>
	protected int			hp_rate				= 1;
	protected int			coin				= 100;
	
	protected bool			died				= false;
	protected bool			attackStat			= false;
	protected float			attackSeconds		= 1;
	protected float			attackRange			= 5;
	protected float			moveRange			= 10;
	protected float			attackInterval		= 5;
	protected float			speed				= 0.3f;
	protected float			attackSpeed			= 5;
	protected float			preAttackTime;

	public POWER_TYPE		powerType = POWER_TYPE.NORMAL;
	public MOVE_TYPE		moveType = MOVE_TYPE.NORMAL;
	protected Transform		player;
	protected CharacterController chara;
	protected Animator		animator;
	protected Vector3		startPosition	= Vector3.zero;
	protected Quaternion	startRotaion	= Quaternion.identity;
	protected	bool	anim	= true;
	
	protected	BelriDor.Move			moveScript;
	protected	BelriDor.ENEMY_CLIP		beatedClip;
	protected	BelriDor.ENEMY_CLIP		attackClip;
	
	Transform[]				hearts;
	protected	bool		moveBackFlag;
	int						moveCount;
	GameObject				dyingParticle;
	/// <summary>
	/// Set for one second after a hit that does not kill. During that second movement stops, no
	/// attacks start and further hits are ignored.
	/// </summary>
	bool					dying;
	/// <summary>
	/// Lets the first Dying call spawn the particle and schedule removal, and later calls only
	/// animate.
	/// </summary>
	bool					dyingFlag = true;
	
	public bool Die { get { return died; } }
	public bool AttackStat { get { return attackStat; } }

	protected void Init()
	{
		startPosition = transform.position;
		startRotaion = transform.rotation;
		if (anim) animator = GetComponentInChildren<Animator>();
		player = transform.Find("/Player");
		
		SetMoveScript();
		SetPowerType();
	}

	protected void SetPowerType()
	{
		switch (powerType)
		{
			case POWER_TYPE.LOW:
				attackRange	= 1;
				moveRange	= 5;
				attackInterval = 12;
				speed = 1;
				attackSpeed = 4;
				hp = 1;
				break;
			case POWER_TYPE.NORMAL:
				attackRange	= 5;
				moveRange	= 15;
				attackInterval = 12;
				speed = 10;
				attackSpeed = 10;
				hp = 1;
				break;
			case POWER_TYPE.HIGH:
				attackRange	= 5;
				moveRange	= 25;
				attackInterval = 12;
				speed = 24;
				attackSpeed = 32;
				hp = 1;
				break;
			case POWER_TYPE.SUPER:
				attackRange	= 80;
				moveRange	= 80;
				attackInterval = 5;
				speed = 40;
				attackSpeed = 32;
				hp = 1;
				break;
			case POWER_TYPE.ULTIMATE:
				// hp_rate must be set before Init runs. For example, Shinigami sets it to 2, which
				// gives 20 hits.
				hp = 10*hp_rate;
				attackRange	= 80;
				moveRange	= 1000;
				attackInterval = 3;
				speed = 40;
				attackSpeed = 40;
				break;				
		}
		// A moveRange of zero turns off the leash check in UpdateMoveNormal, so PERFECT movers
		// never turn back toward their start.
		if (moveType == MOVE_TYPE.PERFECT)
			moveRange = 0;
	}
	
	protected void SetHeart()
	{
	}

	protected void SetMoveScript()
	{
		moveScript = player.GetComponent<BelriDor.Move>();
	}
	
	// Use this for initialization
	protected void Start () {
		Init();
		beatedClip = BelriDor.ENEMY_CLIP.FLOWER_BEATED;
		attackClip = BelriDor.ENEMY_CLIP.FLOWER_ATTACK;
	}
	
	//攻撃停止
	protected void ResetAttack()
	{
		attackStat = false;
	}
	
	protected void UpdateMoveNormal () {
		float dis = Vector3.Distance(transform.position, player.position);
		if (dying)
			return;
		// Once the player is dead, a nearby enemy keeps walking along its current facing without
		// turning.
		if (moveScript.Die && dis< attackRange) {
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
			return;
		}
		// During an attack it only steers while within 3 units. Farther out it charges straight at
		// attackSpeed.
		if (attackStat) {
			if (dis < 3) {
				switch(moveType) {
				case MOVE_TYPE.PERFECT: 
					transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(player.position - transform.position),0.1f);
					break;
				default:
					transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(new Vector3(player.position.x,transform.position.y,player.position.z) - transform.position),0.05f);
					break;					
				}
			}
			transform.Translate(attackSpeed * Vector3.forward *  Time.deltaTime);
			return ;				
		}
		
		// Leash distance from the spawn point. Beyond moveRange the enemy heads home. Otherwise a
		// NORMAL-power enemy does nothing this frame, so it only moves while outside moveRange.
		float force = Vector3.Distance(transform.position, startPosition);
		if (moveRange != 0 && force > moveRange) {
			moveBackFlag = true;
		} else if (powerType == POWER_TYPE.NORMAL)
			return;
		
		switch(moveType) {
			case MOVE_TYPE.NORMAL: 
				if (moveBackFlag) {
					transform.rotation = Quaternion.Slerp(transform.rotation, 
						Quaternion.LookRotation(startPosition - transform.position),0.1f);
					transform.Translate(Vector3.forward * speed * Time.deltaTime); 
				} else
					transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(new Vector3(player.position.x,transform.position.y,player.position.z) - transform.position),0.05f);
				break;
			case MOVE_TYPE.TATE:
				if (moveBackFlag) {
					transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(startPosition - transform.position),0.2f);
				}
				transform.Translate(Vector3.forward * speed * Time.deltaTime); 
				break;
			case MOVE_TYPE.UPDOWN:
				if (moveBackFlag) { 
					// The lerp factor speed*dt/force moves about speed units per second. For
					// example, speed 10, dt 0.02 and force 20 give t = 0.01, which is a step of
					// 0.2 units toward the start.
					transform.position = Vector3.Lerp(transform.position , new Vector3(startPosition.x, startPosition.y, startPosition.z), speed * Time.deltaTime/force);
				} else {
					transform.Translate(Vector3.up * speed * Time.deltaTime); 
				}
				break;
			case MOVE_TYPE.TOPLAYER:
				if (moveBackFlag) {
					transform.rotation = Quaternion.Slerp(transform.rotation, 
						Quaternion.LookRotation(startPosition - transform.position),0.05f);
				} else
					transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(new Vector3(player.position.x,transform.position.y,player.position.z) - transform.position),0.05f);
				transform.Translate(Vector3.forward * speed * Time.deltaTime); 
				break;
			case MOVE_TYPE.PERFECT:
				transform.rotation = Quaternion.Slerp(transform.rotation,
						Quaternion.LookRotation(player.position - transform.position),0.1f);
				transform.Translate(Vector3.forward * speed * Time.deltaTime); 
				break;
		}
		
		// The return trip ends within 3 units of the start, and normal movement resumes next
		// frame.
		if (moveBackFlag && Vector3.Distance(transform.position, startPosition) < 3)
			moveBackFlag = false;
	}
	
	protected void UpdateAttack()
	{
		// preAttackTime starts at 0, so the first attack needs Time.time > attackInterval. With an
		// interval of 12, attacks at t = 13 and then no earlier than t = 25. attackStat stays true
		// for attackSeconds.
		if (!dying && !moveScript.Die && Vector3.Distance(player.position,transform.position) < attackRange)
		{
			// player から設定した距離より近づくと攻撃
			if (Time.time - preAttackTime > attackInterval) {
				preAttackTime = Time.time;
				if (anim) animator.SetTrigger("Attack");
				SoundAttack();
				attackStat = true;
				Invoke("ResetAttack",attackSeconds);
			}
		}
	}
	
	protected void SoundBeated()
	{
		// The sound is played by the player object through SendMessage, and only when the switch
		// reads 1.
		if (ZentaNia.SoundSwitch() == 1)
			player.SendMessage("SoundEnemy",beatedClip);
	}
	
	protected void SoundAttack()
	{
		if (ZentaNia.SoundSwitch() == 1)
			player.SendMessage("SoundEnemy",attackClip);
	}
	
	protected void Dying()
	{
		if (dyingFlag) {
			// Disabling the collider stops further trigger hits while the death animation runs.
			// Afterwards it turns 60°/s and rises 20 units/s until DeleteObjects runs.
			GameObject obj = Resources.Load<GameObject>("enemy/Particle/Stream");
			dyingParticle = Instantiate(obj, transform.position, Quaternion.identity) as GameObject;
			Collider col = transform.GetComponent<Collider>();
			col.enabled = false;
			Invoke("DeleteObjects",  3f);
			dyingFlag = false;
		} else {
			transform.Rotate(0,60*Time.deltaTime,0);
			transform.Translate(0,20*Time.deltaTime,0);
		}
	}
	
	protected void CheckPlayerRange()
	{
		// Marks died before destroying, so Die reports true to anything still holding a reference.
		if (player.position.z - transform.position.z > 150) {
			died = true;
			Destroy(gameObject);
		}
	}
	
	protected void DeleteObjects()
	{
		Destroy(dyingParticle);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	protected void Update () {
		if (died) {
			Dying();
			return;
		} else {
			UpdateAttack();
			UpdateMoveNormal();
			CheckPlayerRange();
		}
	}
	
	void UnsetDying() {
		dying = false;
	}
	
	protected void OnTriggerEnter(Collider other) {
		if (!dying && !died) {
			// A hit counts only from a SWORD-tagged collider while the player is attacking, and
			// only if the collider's name prefix matches the current weapon type.
			if (other.tag == "SWORD" && moveScript.attack) {
				if (moveScript.weaponType == BelriDor.WEAPON_TYPE.KEN && other.name.StartsWith("ken")
				 || moveScript.weaponType == BelriDor.WEAPON_TYPE.HAMMER && other.name.StartsWith("hammer")
				 || moveScript.weaponType == BelriDor.WEAPON_TYPE.SPEAR && other.name.StartsWith("spear")
				 || moveScript.weaponType == BelriDor.WEAPON_TYPE.AX && other.name.StartsWith("ax")
				 ) {
					hp--;
					if (hp < 1) {
						player.SendMessage("BeatedEnemy",coin);
						if (anim) animator.SetTrigger("Beated");
						SoundBeated();
						died = true;
					} else {
						dying = true;
						Invoke("UnsetDying",1);
						SoundBeated();
					}
				}
			}
		}
	}
}
}
