/*
 * Tracks a bird every frame with the camera 13 units ahead of it in x. The camera never moves
 * below or left of its starting position.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour 
{
	private Vector2 minPos, maxPos;

	void Awake()
	{
		minPos = transform.position;
	}

	public void Follow(GameObject objectToFollow)
	{
		// Stopping first means a new bird replaces the old follow loop instead of running
		// alongside it.
		StopCoroutine("FollowFollowee");
		StartCoroutine("FollowFollowee", objectToFollow);
	}

	IEnumerator FollowFollowee(GameObject followee)
	{
		// The loop ends when the bird stops being active, and the camera stays where it last was.
		while(followee.GetComponent<Bird>().IsActiveBird)
		{
			Vector3 newPosition = transform.position;
			newPosition.x = followee.transform.position.x + 13;
			newPosition.y = followee.transform.position.y;
			transform.position = newPosition;
			KeepInBounds();
			yield return null;
		}
	}

	private void KeepInBounds()
	{	
		if(transform.position.y <= minPos.y)
		{
			transform.position = new Vector3(transform.position.x, minPos.y, transform.position.z);
		}
		
		if(transform.position.x < minPos.x)
		{
			transform.position = new Vector3(minPos.x, transform.position.y, transform.position.z);
		}
	}
}
