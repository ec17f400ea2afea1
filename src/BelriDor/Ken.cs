/*
 * Sword hitbox: when an Enemy-tagged collider enters, it is forwarded to the player as
 * EnterSwordEnemy, but only while Move is attacking with KEN.
 */
using UnityEngine;

namespace BelriDor {
	public class Ken : MonoBehaviour {

		public Transform player;
		public Move moveScript;

		protected WEAPON_TYPE weapon;

		private void Init() {
			moveScript = player.GetComponent<Move>();
		}

		private void Start() {
			Init();
			weapon = WEAPON_TYPE.KEN;
		}

	    private void OnTriggerEnter(Collider other) {
			if(moveScript.attack && moveScript.weaponType == weapon) {
				if(other.tag == "Enemy"){
					player.SendMessage("EnterSwordEnemy", other);
				}
			}
		}
	}
}
