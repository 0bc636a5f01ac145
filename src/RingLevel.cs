using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One band of heights: while the bird flies inside it, rings from ringPool are placed ahead of it.
/// </summary>
public class RingLevel : MonoBehaviour 
{
	public ObjectPooler ringPool;
	public float minHeight;
	public float maxHeight;
	public float secondsBetweenRings = 1.0f;

	public void StartRingGeneration(GameObject bird)
	{
		StartCoroutine("ManageRingSpawns", bird);
	}

	IEnumerator ManageRingSpawns(GameObject bird)
	{
		List<GameObject> rings = new List<GameObject>();

		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			yield return new WaitForSeconds(secondsBetweenRings);

			// Like the clouds, a ring goes about 30 units ahead along the bird's heading, kept inside the band.
			if(bird.transform.position.y>minHeight && bird.transform.position.y<maxHeight)
			{
				GameObject ring = ringPool.GetPooledObject();
				Vector2 ringPos = bird.transform.position.ToVector2() + bird.rigidbody2D.velocity.normalized * 30;
				ringPos.y = Mathf.Clamp(ringPos.y+Random.Range(-2.0f,2.0f), minHeight, maxHeight);
				ring.transform.position = ringPos;
				ring.SetActive(true);
				rings.Add(ring);
			}

			// Rings 5 units behind the bird are dropped.
			for(int i = rings.Count-1; i>-1; i--)
			{
				if(rings[i].transform.position.x < bird.transform.position.x-5)
				{
					rings[i].SetActive(false);
					rings.RemoveAt(i);
				}
			}
		}
	}
}
