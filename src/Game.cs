/*
 * Runs a round once a bird is fired. Update keeps endless rows of floors, hills and atmosphere
 * filled from pools ahead of the camera. Per-bird coroutines update the score, speedometer, sky
 * colour and clouds, and watch for game over. All of them loop only while the bird's IsActiveBird
 * is true. Game over clears that flag, shows the final score and waits for a click. Reset then
 * disables every pool and clears the row lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour 
{
	private float score;

	private ObjectPooler floorPool;
	private List<GameObject> floors;
	private int minFloorsNeeded;
	private int minHillsNeeded = 2;
	private ObjectPooler hillPool;
	private List<GameObject> hills;
	private ObjectPooler atmospherePool;
	private List<GameObject> atmospheres;
	private int minAtmospheresNeeded;
	private ObjectPooler cloudPool;
	private List<GameObject> clouds;

	private GUIText speedometer;
	private GUIText scoreText;
	private GUIText gameOver;
	
	private RingLevel[] ringLevels;

	private Color skyColour;
	private Color spaceColour;

	void Awake()
	{
		score = 0;

		skyColour = Camera.main.backgroundColor;
		spaceColour = new Color(0.2734375f,0.12890625f, 0.2578125f);

		// Ticks is cast down to int for the seed, so each launch of the game gets a different
		// random sequence.
		Random.seed = (int)System.DateTime.Now.Ticks;

		floorPool = GameObject.FindGameObjectWithTag("FloorPool").GetComponent<ObjectPooler>();
		floors = new List<GameObject>();
		// The camera width divided by one floor sprite width, plus 2, keeps the row covering the
		// screen. Example: if Extents().x is 10 and a floor is 8 wide, 20 / 8 truncates to 2,
		// giving 4 floors.
		minFloorsNeeded = 2 + (int)(Camera.main.Extents().x*2/floorPool.pooledObject.GetComponent<SpriteRenderer>().bounds.size.x);

		hillPool = GameObject.FindGameObjectWithTag("HillPool").GetComponent<ObjectPooler>();
		hills = new List<GameObject>();

		atmospherePool = GameObject.FindGameObjectWithTag("AtmospherePool").GetComponent<ObjectPooler>();
		atmospheres = new List<GameObject>();
		minAtmospheresNeeded = 2 + (int)(Camera.main.Extents().x*2/atmospherePool.pooledObject.GetComponent<SpriteRenderer>().bounds.size.x);

		cloudPool = GameObject.FindGameObjectWithTag("CloudPool").GetComponent<ObjectPooler>();
		clouds = new List<GameObject>();

		speedometer = GameObject.FindGameObjectWithTag("Speedometer").GetComponent<GUIText>();
		speedometer.gameObject.SetActive(false);

		scoreText = GameObject.FindGameObjectWithTag("Score").GetComponent<GUIText>();
		scoreText.gameObject.SetActive(false);

		gameOver = GameObject.FindGameObjectWithTag("GameOver").GetComponent<GUIText>();
		gameOver.gameObject.SetActive(false);

		ringLevels = GetComponentsInChildren<RingLevel>();
	}

	void Update()
	{
		// Floors sit at a fixed y with no spacing jitter. Hills sit at y -1 with -12 to 3 added to
		// each gap. Atmospheres sit at y 150.
		ShuffleYLockedObjectsIfNecessary(floors, floorPool, minFloorsNeeded, -4.588358f, 0,0);
		ShuffleYLockedObjectsIfNecessary(hills, hillPool, minHillsNeeded, -1, -12, 3);
		ShuffleYLockedObjectsIfNecessary(atmospheres, atmospherePool, minAtmospheresNeeded, 150, 0,0);
	}

	public void CheckForGameOver(GameObject bird)
	{
		StartCoroutine("CheckBirdSpeedForGameOver", bird);
	}

	public void SpawnClouds(GameObject bird)
	{
		StartCoroutine("ManageCloudSpawns", bird);
	}

	public void UpdateSky(GameObject bird)
	{
		StartCoroutine("ManageSky", bird);
	}

	IEnumerator CheckBirdSpeedForGameOver(GameObject bird)
	{
		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			// Game over needs both a near standstill, speed under 0.2, and fuel exactly 0, so a
			// bird that can still thrust is not ended.
			if(bird.rigidbody2D.velocity.magnitude<0.2f  && bird.GetComponent<Bird>().RocketFuel == 0)
			{
				GameOver(bird);
			}

			yield return null;
		}
	}

	void GameOver(GameObject bird)
	{
		// Clearing the flag ends every per-bird loop in this class and the camera's follow loop.
		bird.GetComponent<Bird>().IsActiveBird = false;
		scoreText.gameObject.SetActive(false);
		speedometer.gameObject.SetActive(false);
		gameOver.text = "www.gamestudio.example\n\n\nGame Over! Your score was " + string.Format("{0:f2}",score) + "\n\n Click to try again.";
		gameOver.gameObject.SetActive(true);
		// Click checking starts after one second, so a click has to come at least that long after
		// game over.
		Invoke("ClickToReset",1);
	}

	void ClickToReset()
	{
		StartCoroutine("CheckForClickToReset");
	}

	IEnumerator CheckForClickToReset()
	{
		while(!Input.GetButton("Fire1"))
		{
			yield return null;
		}

		Reset();
	}

	private void Reset()
	{
		// The pools disable their objects at the end of the frame, while the lists below are
		// replaced at once.
		GameObject.FindGameObjectWithTag("CloudPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("FloorPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("BirdPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("JetpackPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("SBRingPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("FRingPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("SRingPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("RingTextPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("HillPool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("AtmospherePool").GetComponent<ObjectPooler>().SafeDisableAll();
		GameObject.FindGameObjectWithTag("Bird").SetActive(false);

		// Fresh lists let the next Update rebuild every row from an empty start, placed from the
		// camera's left edge.
		floors = new List<GameObject>();
		clouds = new List<GameObject>();
		hills = new List<GameObject>();
		atmospheres = new List<GameObject>();

		score = 0;

		Camera.main.transform.position = new Vector3(7.517097f,4.625906f,-10);
		gameOver.gameObject.SetActive(false);
	}

	IEnumerator ManageSky(GameObject bird)
	{
		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			yield return new WaitForSeconds(0.5f);

			// Checked every half second. At exactly 150 neither branch runs and the colour is
			// kept.
			if(bird.transform.position.y > 150 && Camera.main.backgroundColor == skyColour)
			{
				Camera.main.backgroundColor = spaceColour;
			}
			else if(bird.transform.position.y < 150 && Camera.main.backgroundColor == spaceColour)
			{
				Camera.main.backgroundColor = skyColour;
			}
		}
	}

	IEnumerator ManageCloudSpawns(GameObject bird)
	{
		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			yield return new WaitForSeconds(0.75f);
			
			// Clouds spawn only while the bird is between heights 17 and 60. Each is placed 30
			// units along the velocity, jittered by an int 0 to 4 in x and -7 to 6 in y, then
			// clamped to 17 to 60.
			if(bird.transform.position.y>17)
			{
				if(bird.transform.position.y<60)
				{
					clouds.Add(cloudPool.GetPooledObject());
					Vector2 cloudPos = bird.transform.position.ToVector2() + bird.rigidbody2D.velocity.normalized * 30;
					cloudPos.x+=Random.Range(0,5);
					cloudPos.y+=Random.Range(-7,7);
					
					if(cloudPos.y>60)
					{
						cloudPos.y = 60;
					}
					else if(cloudPos.y<17)
					{
						cloudPos.y = 17;
					}
					
					clouds[clouds.Count-1].transform.position = cloudPos;
					clouds[clouds.Count-1].SetActive(true);
				}
			}
			
			List<int> cloudsToCull = new List<int>();
			
			// Only the leading run of clouds is checked. The scan stops at the first cloud not
			// more than 5 units behind the bird.
			for(int i = 0; i<clouds.Count; i++)
			{
				if(clouds[i].transform.position.x < bird.transform.position.x-5)
				{
					cloudsToCull.Add(i);
				}
				else
				{
					break;
				}
			}
			
			// The culled indices are 0 to n-1 in a row, so removing from the end keeps each index
			// valid.
			for(int i = cloudsToCull.Count-1; i>-1;i--)
			{
				clouds[i].SetActive(false);
				clouds.RemoveAt(i);
			}
		}
	}

	public void StartRingGeneration(GameObject bird)
	{
		foreach(RingLevel ringLevel in ringLevels)
		{
			ringLevel.StartRingGeneration(bird);
		}
	}

	public void StartSpeedometer(GameObject bird)
	{
		speedometer.gameObject.SetActive(true);
		StartCoroutine("SetSpeedometer",bird);
	}

	public void StartScore(GameObject bird)
	{
		scoreText.gameObject.SetActive(true);
		StartCoroutine("SetScore", bird);
	}

	IEnumerator SetScore(GameObject bird)
	{
		float startX = bird.transform.position.x;

		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			// Score is the x distance since launch plus ring points. Example: a start x of 5, a
			// current x of 105 and 20 ring points give 120.
			score = bird.transform.position.x - startX + bird.GetComponent<Bird>().ScoreFromRings;
			scoreText.text = "Score: " + string.Format("{0:f2}",score);
			yield return null;
		}
	}

	IEnumerator SetSpeedometer(GameObject bird)
	{
		while(bird.GetComponent<Bird>().IsActiveBird)
		{
			// Only the horizontal velocity is shown, so climbing or falling does not change the
			// reading.
			speedometer.text = "Speed: " + string.Format("{0:f2}",bird.rigidbody2D.velocity.x);
			yield return null;
		}
	}
	
	void ShuffleObjectsInRowIfNecessary(List<GameObject> currentObjects, ObjectPooler pool, int minObjectsNeeded, float yPosition, Vector2 horizontalVarianceRange, Vector2 verticalVarianceRange)
	{
		List<int> objectsToCull = new List<int>();
		
		for(int i = 0; i<currentObjects.Count; i++)
		{
			if(!ObjectInOrAheadOfCamera(currentObjects[i]))
			{
				objectsToCull.Add(i);
			}
		}
		
		// Removing from the highest culled index down keeps the lower indices pointing at the same
		// objects.
		for(int i = objectsToCull.Count-1; i>-1;i--)
		{
			currentObjects[objectsToCull[i]].SetActive(false);
			currentObjects.RemoveAt(objectsToCull[i]);
		}
		
		// With an empty row, starting one sprite width left of BoundsMin().x puts the first new
		// object at BoundsMin().x plus the variance.
		float lastObjectStart = currentObjects.Count==0 ? 
			Camera.main.BoundsMin().x - pool.pooledObject.GetComponent<SpriteRenderer>().bounds.extents.x * 2:
				currentObjects[currentObjects.Count-1].transform.position.x;
		
		// Each new object goes one sprite width (extents.x * 2) past the previous one, plus random
		// horizontal variance, at yPosition plus vertical variance.
		while(currentObjects.Count<minObjectsNeeded)
		{
			currentObjects.Add(pool.GetPooledObject());
			
			currentObjects[currentObjects.Count-1].transform.position = new Vector3
			(
				lastObjectStart + pool.pooledObject.GetComponent<SpriteRenderer>().bounds.extents.x*2 + Random.Range(horizontalVarianceRange.x,horizontalVarianceRange.y),
				yPosition + Random.Range(verticalVarianceRange.x,verticalVarianceRange.y)
			);
			
			lastObjectStart = currentObjects[currentObjects.Count-1].transform.position.x;
			
			currentObjects[currentObjects.Count-1].SetActive(true);
		}
	}

	void ShuffleYLockedObjectsIfNecessary(List<GameObject> currentObjects, ObjectPooler pool, int minObjectsNeeded, float yPosition, float startOfVarianceRange, float endOfVarianceRange) 
	{
		ShuffleObjectsInRowIfNecessary(currentObjects, pool, minObjectsNeeded, yPosition, new Vector2(startOfVarianceRange,endOfVarianceRange), Vector2.zero);
	}
	
	bool ObjectPartlyWithinCameraHeight(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>().bounds.max.y > Camera.main.BoundsMin().y && obj.GetComponent<SpriteRenderer>().bounds.min.y < Camera.main.BoundsMax().y;
	}
	
	/// <summary>
	/// An object counts as in or ahead until its right edge passes the camera's left edge, so it is
	/// culled once fully scrolled off to the left.
	/// </summary>
	bool ObjectInOrAheadOfCamera(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>().bounds.max.x > Camera.main.BoundsMin().x;
	}
	
	bool ObjectPartlyWithinCameraWidth(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>().bounds.max.x > Camera.main.BoundsMin().x && obj.GetComponent<SpriteRenderer>().bounds.min.x < Camera.main.BoundsMax().x;
	}
	
	bool ObjectWhollyWithinCameraWidth(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>().bounds.max.x < Camera.main.BoundsMax().x && obj.GetComponent<SpriteRenderer>().bounds.min.x > Camera.main.BoundsMin().x;
	}
}
