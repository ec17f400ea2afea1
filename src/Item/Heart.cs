/*
 * A heart pickup that sends GetHeart with 1, plays its child particle, hides its renderer and
 * halo, and is destroyed five seconds later so the effect can finish.
 */
using UnityEngine;

namespace Item{
public class Heart : Base {
	protected override void ItemAction(Collider player)
	{
		player.gameObject.SendMessage("GetHeart",1);
		Transform par = transform.FindChild("hartParticle");
		par.particleSystem.Play();
		gameObject.renderer.enabled = false;
		Behaviour halo = GetComponent("Halo") as Behaviour;
		halo.enabled = false;
		Invoke("FadeOut",5);
	}
}
}
