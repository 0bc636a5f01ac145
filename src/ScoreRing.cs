using UnityEngine;

public class ScoreRing : Ring 
{
	protected override void RingEffect(GameObject bird)
	{
		bird.GetComponent<Bird>().AddScore();
	}
}
