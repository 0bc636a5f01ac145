/*
 * A launched bird carries rocket fuel and a score from rings. Shortly after launch it attaches a
 * pooled jetpack, shows the fuel meter and starts two coroutines. One coroutine keeps the jetpack
 * beside the bird and flings it away once fuel reaches zero. The other burns one unit of fuel per
 * frame while Fire1 is held, pushing the bird upward. Fuel is refilled to capacity on enable and
 * again when input control starts.
 */
using UnityEngine;
using System.Collections;

public class Bird : MonoBehaviour 
{
	public int RocketFuel {get; private set;}
	public float ScoreFromRings {get; private set;}
	public bool IsActiveBird = false;

	private bool underPlayerControl;
	private GameObject rocketFuelMeter;
	private GameObject jetPack;
	private int rocketFuelCapacity = 300;
	private int speedBoostAmount = 20;
	private Vector2 speedBoostDir;

	void Awake()
	{
		RocketFuel = rocketFuelCapacity;
		rocketFuelMeter = GameObject.FindGameObjectWithTag("RocketMeter");
		ScoreFromRings = 0;
	}

	void OnEnable()
	{
		RocketFuel = rocketFuelCapacity;
		ScoreFromRings = 0;
	}

	public void AddFuel(int amount)
	{
		// An empty tank stays empty, because fuel is only added while some remains. Example: 250 +
		// 100 gives 350, which is clamped to the capacity of 300.
		if(RocketFuel>0)
		{
			RocketFuel += amount;
			if(RocketFuel>rocketFuelCapacity)
			{
				RocketFuel = rocketFuelCapacity;
			}
			rocketFuelMeter.GetComponent<RocketMeter>().SetFuelMeter(RocketFuel);
		}
	}

	public void AddScore()
	{
		ScoreFromRings+=10;
	}

	public void SpeedBoost(Vector2 direction)
	{
		rigidbody2D.AddForce(direction * speedBoostAmount, ForceMode2D.Impulse);
		speedBoostDir = direction;
		// SlowDown reads speedBoostDir, so a second boost within the same second makes both
		// slowdowns use the newer direction.
		Invoke("SlowDown",1);
	}

	void SlowDown()
	{
		// The opposite impulse is (20 - 1) = 19 per unit of direction, so 1 of the 20 units of
		// boost is kept.
		rigidbody2D.AddForce(speedBoostDir * (speedBoostAmount-1) * -1.0f, ForceMode2D.Impulse);
	}
		
	public void EnableJetpack()
	{
		Invoke("EnablePlayerControl",0.2f);
	}

	void EnablePlayerControl()
	{	
		rocketFuelMeter.SetActive(true);
		rocketFuelMeter.GetComponent<RocketMeter>().SetCapacity(rocketFuelCapacity);
		jetPack = GameObject.FindGameObjectWithTag("JetpackPool").GetComponent<ObjectPooler>().GetPooledObject();
		jetPack.SetActive(true);
		jetPack.transform.rotation = Quaternion.Euler(Vector3.zero);
		jetPack.transform.GetChild(0).gameObject.SetActive(false);
		StartCoroutine("KeepJetpack");
		StartCoroutine("CheckPlayerInput");
	}

	IEnumerator KeepJetpack()
	{
		// The loop exits once fuel is 0. The jetpack then takes the bird's velocity, spins and is
		// nudged back and down, and DisableJetpack hides it two seconds later.
		while(RocketFuel>=0)
		{
			Vector3 jetpackPosition = transform.position;
			jetpackPosition.x-=1;
			jetpackPosition.y+=0.025f;
			jetPack.transform.position = jetpackPosition;

			if(RocketFuel>0)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}

		jetPack.rigidbody2D.velocity = rigidbody2D.velocity;
		jetPack.rigidbody2D.angularVelocity = 2000;
		jetPack.rigidbody2D.AddForce(new Vector2(-0.15f,-0.1f), ForceMode2D.Impulse);

		Invoke("DisableJetpack", 2);
	}

	void DisableJetpack()
	{
		jetPack.SetActive(false);
		RocketFuel = 0;
	}

	IEnumerator CheckPlayerInput()
	{
		underPlayerControl = true;

		RocketFuel = rocketFuelCapacity;

		while(underPlayerControl)
		{
			if(Input.GetButton("Fire1"))
			{
				if(RocketFuel>0)
				{
					// The meter is set before the decrement, so it shows the value before this
					// frame's burn.
					rocketFuelMeter.GetComponent<RocketMeter>().SetFuelMeter(RocketFuel);
					rigidbody2D.AddForce(Vector2.up * 50, ForceMode2D.Force);
					// Child 0 of the jetpack is shown only on frames where thrust is applied.
					jetPack.transform.GetChild(0).gameObject.SetActive(true);
					RocketFuel--;
				}
			}
			else
			{
				jetPack.transform.GetChild(0).gameObject.SetActive(false);
			}

			yield return null;
		}

		jetPack.transform.GetChild(0).gameObject.SetActive(false);
	}
}
