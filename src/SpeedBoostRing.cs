using UnityEngine;

public class SpeedBoostRing : Ring 
{
	protected override void RingEffect(GameObject bird)
	{
		bird.GetComponent<Bird>().SpeedBoost(bird.rigidbody2D.velocity.normalized);
	}
}
