/*
 * A clock pickup that sends GetClock with 30 to the player and removes itself. Its Update only
 * spins it about z.
 */
using UnityEngine;

namespace Item{
public class Clock : Base {
	// Update is called once per frame
	void Update () {
		transform.Rotate(0, 0, rotateRate * Time.deltaTime);
	}
	
	void	PlayerTimeout()
	{
		Destroy(gameObject);
	}
	
	protected override void ItemAction(Collider player)
	{
		player.gameObject.SendMessage("GetClock",30);
		Destroy(gameObject);
	}
}
}
