/*
 * A ring that gives the bird passing through it 100 fuel through Bird.AddFuel.
 */
using UnityEngine;

public class FuelRing : Ring 
{
	protected override void RingEffect(GameObject bird)
	{
		bird.GetComponent<Bird>().AddFuel(100);
	}
}
