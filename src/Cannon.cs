/*
 * Aims and fires the cannon. Rotation requests clamp the z angle between minAngle and maxAngle,
 * either at once while held or by a smooth turn on release. Fire takes a bird from the pool,
 * places it at the spawn point and pushes it along the barrel. It then hands the bird to the game
 * controller's coroutines and to the camera.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour {

	public float maxAngle = 78;
	public float minAngle = 24;
	public float maxPower = 10.0f;

	public GameObject birdSpawn; 
	public GameObject cannonBase;

	private ObjectPooler birdPool;

	private float targetAngle;
	private float rotateAmount;

	private CameraController cameraController;

	void Awake()
	{
		birdPool = GameObject.FindGameObjectWithTag("BirdPool").GetComponent<ObjectPooler>();
		cameraController = Camera.main.GetComponent<CameraController>();
	}
	
	public void Fire(float power)
	{	
		GameObject bird = birdPool.GetPooledObject();
		bird.transform.rotation = birdSpawn.transform.rotation;
		bird.transform.position = birdSpawn.transform.position;
		bird.SetActive(true);
		// The base-to-spawn vector is normalized, so only power sets the impulse size, and the
		// direction follows the barrel.
		bird.rigidbody2D.AddForce((birdSpawn.transform.position-cannonBase.transform.position).normalized * power, ForceMode2D.Impulse);

		bird.GetComponent<Bird>().EnableJetpack();
		// This must be true before the Game calls below, because their coroutines loop only while
		// IsActiveBird is true and would exit at once otherwise.
		bird.GetComponent<Bird>().IsActiveBird = true;

		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().StartSpeedometer(bird);
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().StartScore(bird);
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().StartRingGeneration(bird);
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnClouds(bird);
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().UpdateSky(bird);
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().CheckForGameOver(bird);

		cameraController.Follow(bird);
	}

	public void RotateFromHold(float amount)
	{
		// eulerAngles.z is reported in 0 to 360, so the clamps work while the angle stays inside
		// 24 to 78.
		float newAngle = transform.rotation.eulerAngles.z + amount;
		
		if(newAngle > maxAngle)
		{
			newAngle = maxAngle;
		}
		else if(newAngle < minAngle)
		{
			newAngle = minAngle;
		}

		transform.rotation = Quaternion.Euler(new Vector3(0,0,newAngle));
		// The last hold amount is kept as the per-frame step for SlerpRotate, so its sign sets the
		// turn direction after a release.
		rotateAmount = amount;
	}

	public void RotateFromRelease(float amount)
	{
		targetAngle = transform.rotation.eulerAngles.z + amount;
		
		if(targetAngle > maxAngle)
		{
			targetAngle = maxAngle;
		}
		else if(targetAngle < minAngle)
		{
			targetAngle = minAngle;
		}

		StartCoroutine("SlerpRotate");
	}


	IEnumerator SlerpRotate()
	{
		// The turn runs until the angle is within 3 degrees of targetAngle. Each frame it slerps
		// toward the current angle plus rotateAmount with t = deltaTime * 6, about 0.1 at 60 fps.
		while(transform.rotation.eulerAngles.z < targetAngle - 3 || transform.rotation.eulerAngles.z > targetAngle + 3)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,transform.rotation.eulerAngles.z+rotateAmount)), Time.deltaTime*6);
			yield return null;
		}
	}
}
