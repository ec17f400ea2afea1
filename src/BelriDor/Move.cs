/*
 * Runs the knight forward along +z. Each Update adds gravity, a fixed forward speed, any queued
 * sideways step and the drift of the block underfoot, then moves the CharacterController. Player
 * input arrives as messages (PushJump, PushSliding, MoveSide, Attack), which are ignored while the
 * static controller is CAMERA; timed effects end through Invoke. Hearts, coins, stars and the
 * weapon live in ZentaNia, and each change is passed to the GUI by SendMessage on this object.
 * Nothing moves until Pause(1) sets running, and once die is set Update stops and triggers do
 * nothing.
 */
using UnityEngine;

namespace BelriDor {
	/// <summary>
	/// The knight. /Player (tag "Player") carries CharacterController, Gui (before Move), Move and
	/// AudioSource; children "ken" (with Ken), "ax", "hammer", "spear", each a trigger BoxCollider
	/// tagged "SWORD"; every AudioClip field set, enemyClips one per ENEMY_CLIP. A BlockSide or
	/// BlockDown carries the solid collider stood on.
	/// </summary>
	public class Move : MonoBehaviour {
		/// <summary>
		/// Static, so it outlives a scene load; Awake sets it back to PLAY for each run.
		/// </summary>
		public static CONTROLLER controller = CONTROLLER.PLAY;
		public static float speed = 10f;

		private const float GRAVITY = 25f;
		private const float JUMP = 15f;
		private const float SIDE_STEP = 3f;
		private static readonly string[] WEAPONS = {"ken", "ax", "hammer", "spear"};
		private static readonly Vector3 SWING = new Vector3(0, 0, 3);

		public AudioClip jumpClip;
		public AudioClip slideClip;
		public AudioClip attackClip;
		public AudioClip hitClip;
		public AudioClip damageClip;
		public AudioClip coinClip;
		public AudioClip heartClip;
		public AudioClip clockClip;
		public AudioClip starClip;
		public AudioClip[] enemyClips;

		public bool attack;
		public WEAPON_TYPE weaponType;
		private bool die;
		public bool Die { get { return die; } }

		private CharacterController chara;
		private bool running;
		private bool goal;
		private bool sliding;
		private bool invincible;
		/// <summary>
		/// Starting 10 s in the past means the first enemy contact is not blocked by the one-second
		/// guard.
		/// </summary>
		private float hurtTime = -10f;
		private float vy;
		private float sideMove;
		private int sideSteps;
		private float sideTime = -10f;
		private float sideSign = 1;
		private float groundY;
		private Vector3 platform = Vector3.zero;
		private Transform swung;

		/// <summary>
		/// Depth-first, checking a node before its children; it returns the first match, or null
		/// when none is found.
		/// </summary>
		public static Transform SearchHierarchyForBone(Transform current, string name) {
			if (current.name == name) {
				return current;
			}
			for (int i = 0; i < current.childCount; i++) {
				Transform found = SearchHierarchyForBone(current.GetChild(i), name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		private void Awake () {
			chara = GetComponent<CharacterController>();
			controller = CONTROLLER.PLAY;
		}

		private void Start () {
			SoundUpdate();
			ChangeWeapon();
			SendMessage("SetGuiHeart", ZentaNia.Heart);
			SendMessage("ShowStartMessage");
		}

		private void Update () {
			if (die || !running) {
				return;
			}
			float dt = Time.deltaTime;
			vy -= GRAVITY * dt;
			// With speed 10 and dt 0.02, the knight advances 0.2 along z this frame.
			Vector3 motion = new Vector3(sideMove, vy * dt, speed * dt) + platform * dt;
			sideMove = 0;
			// The block stood on is told again by OnControllerColliderHit during this Move.
			platform = Vector3.zero;
			chara.Move(motion);
			// Without this reset, gravity would keep adding downward speed while the knight stands
			// on the ground.
			if (chara.isGrounded && vy < 0) {
				vy = 0;
			}
			// A fall below y = -10 ends the run, the same as losing the last heart.
			if (transform.position.y < -10) {
				Dead();
			}
		}

		private void OnControllerColliderHit(ControllerColliderHit hit) {
			BlockSide side = hit.gameObject.GetComponent<BlockSide>();
			BlockDown down = hit.gameObject.GetComponent<BlockDown>();
			if (side != null) {
				platform = side.playerMoveDirection;
			} else if (down != null) {
				platform = down.playerMoveDirection;
			}
			float y = hit.point.y;
			// Only changes larger than 0.5 reach the camera: with groundY 0, a hit at 0.3 is
			// ignored and a hit at 1 is sent.
			if (Mathf.Abs(y - groundY) > 0.5f) {
				groundY = y;
				Camera.main.SendMessage("SetPlayerYpos", y);
			}
		}

		private void OnTriggerEnter(Collider other) {
			if (die) {
				return;
			}
			if (other.tag == "Finish") {
				if (!goal) {
					goal = true;
					SendMessage("Goal");
					SendMessage("ShowClearMessage");
				}
				return;
			}
			OnTriggerStay(other);
		}

		private void OnTriggerStay(Collider other) {
			Enemy.Base enemy = other.GetComponent<Enemy.Base>();
			if (enemy == null && other.transform.parent != null) {
				enemy = other.transform.parent.GetComponent<Enemy.Base>();
			}
			// One heart per attack: an enemy's charge lasts about a second.
			if (enemy == null || die || invincible || !enemy.AttackStat || enemy.Die || Time.time - hurtTime < 1f) {
				return;
			}
			hurtTime = Time.time;
			audio.PlayOneShot(damageClip);
			ZentaNia.Heart--;
			SendMessage("SetGuiHeart", ZentaNia.Heart);
			if (ZentaNia.Heart < 1) {
				Dead();
			}
		}

		private void Dead() {
			die = true;
			SendMessage("SetDie", 0f);
			SendMessage("ShowEndMessage");
		}

		private void Pause(float p) {
			// Only exactly 1 resumes; any other value pauses the sound as well.
			running = p == 1f;
			if (running) {
				audio.Play();
			} else {
				audio.Pause();
			}
		}

		private void PushJump() {
			if (controller == CONTROLLER.CAMERA || !chara.isGrounded) {
				return;
			}
			vy = JUMP;
			audio.PlayOneShot(jumpClip);
		}

		private void PushSliding() {
			if (controller == CONTROLLER.CAMERA || sliding) {
				return;
			}
			// Half as tall with the feet kept where they are.
			sliding = true;
			chara.height /= 2;
			// Uses the halved height: height 2 and centre 0 become height 1 and centre -0.5, so
			// the bottom stays at -1.
			chara.center -= new Vector3(0, chara.height / 2, 0);
			audio.PlayOneShot(slideClip);
			Invoke("EndSliding", 0.6f);
		}

		private void EndSliding() {
			sliding = false;
			// Moves the centre back before the height doubles, undoing the two steps of
			// PushSliding in reverse order.
			chara.center += new Vector3(0, chara.height / 2, 0);
			chara.height *= 2;
		}

		private void MoveSide(int step) {
			if (controller == CONTROLLER.CAMERA) {
				return;
			}
			// Calls at most 0.1 s apart one way make one step of the largest count, so a drag (1, then
			// 2 every frame) steps twice.
			if (Time.time - sideTime > 0.1f || step * sideSteps < 0) {
				sideSteps = 0;
			}
			sideTime = Time.time;
			if (Mathf.Abs(step) > Mathf.Abs(sideSteps)) {
				// Only the extra steps are added: a 2 after a 1 moves 3 × sideSign more.
				sideMove += (step - sideSteps) * SIDE_STEP * sideSign;
				sideSteps = step;
			}
		}

		private void MoveCameraAngle() {
			// Mirrored while the camera looks back at the knight from ahead.
			sideSign = Camera.main.transform.position.z > transform.position.z ? -1 : 1;
		}

		private void Attack(int n) {
			if (controller == CONTROLLER.CAMERA || attack) {
				return;
			}
			// The weapon's box is pushed forward for the swing, so it newly meets an enemy in front.
			attack = true;
			// weaponType is used as an index into WEAPONS, the same lookup ChangeWeapon uses to
			// pick the visible weapon.
			swung = transform.Find(WEAPONS[(int)weaponType]);
			swung.localPosition += SWING;
			audio.PlayOneShot(attackClip);
			Invoke("EndAttack", 0.3f);
		}

		private void EndAttack() {
			attack = false;
			swung.localPosition -= SWING;
		}

		private void ChangeWeapon() {
			weaponType = ZentaNia.GetWeapon();
			for (int i = 0; i < WEAPONS.Length; i++) {
				transform.Find(WEAPONS[i]).gameObject.SetActive(i == (int)weaponType);
			}
		}

		private void UseStar() {
			// A negative result means no star is used, and nothing changes.
			if (ZentaNia.UseStar() < 0) {
				return;
			}
			invincible = true;
			audio.PlayOneShot(starClip);
			SendMessage("SetInvicible", true);
			SendMessage("SetGuiStar");
			Invoke("EndStar", 5f);
		}

		private void EndStar() {
			invincible = false;
		}

		private void GetCoin(int count) {
			int coin = 0;
			for (int i = 0; i < count; i++) {
				// coin keeps the total from the last AddCoin call, so a count of 0 sends 0 to the
				// GUI.
				coin = ZentaNia.AddCoin();
			}
			audio.PlayOneShot(coinClip);
			SendMessage("SetGuiCoin", coin);
		}

		private void GetHeart(int count) {
			// Hearts are capped at 5.
			ZentaNia.Heart = Mathf.Min(ZentaNia.Heart + count, 5);
			audio.PlayOneShot(heartClip);
			SendMessage("SetGuiHeart", ZentaNia.Heart);
		}

		private void BeatedEnemy(int coin) {
			SendMessage("SetGuiScore", ZentaNia.AddPoint(coin));
		}

		private void EnterSwordEnemy(Collider other) {
			audio.PlayOneShot(hitClip);
		}

		private void SoundEnemy(ENEMY_CLIP clip) {
			audio.PlayOneShot(enemyClips[(int)clip]);
		}

		private void SoundGetClock() {
			audio.PlayOneShot(clockClip);
		}

		private void SoundUpdate() {
			// Mutes this AudioSource unless the sound setting returns 1.
			audio.mute = ZentaNia.SoundSwitch() != 1;
		}
	}
}
