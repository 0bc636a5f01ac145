using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene in a folder of its own and plays it with the player's commands.
/// </summary>
public class JobTests
{
	public JobTests()
	{
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Example.Load();
	}

	static GameObject Find(string tag)
	{
		return GameObject.FindGameObjectWithTag(tag);
	}

	static string Text(string tag)
	{
		return Find(tag)?.GetComponent<GUIText>().text;
	}

	static Vector2 Velocity => Find("Bird").rigidbody2D.velocity;
	static float Angle => Find("Cannon").transform.rotation.eulerAngles.z;
	static float Meter(string name) => GameObject.Find(name).transform.localScale.x;
	static float SpawnX => GameObject.Find("BirdSpawn").transform.position.x;

	static void Play(params string[] lines)
	{
		foreach(string line in lines)
		{
			Example.Play(line);
		}
	}

	static void Fire()
	{
		Play("click FireButton", "wait 30", "click FireButton", "wait 15");
	}

	static GameObject[] Pooled(string poolTag)
	{
		Transform pool = Find(poolTag).transform;
		return pool.GetComponentsInChildren<Transform>().Where(t => t.parent == pool).Select(t => t.gameObject).ToArray();
	}

	static void NoRings()
	{
		foreach(RingLevel level in Find("GameController").GetComponent<Game>().GetComponentsInChildren<RingLevel>())
		{
			level.maxHeight = level.minHeight;
		}
	}

	static GameObject PutRing(string poolTag)
	{
		GameObject ring = Find(poolTag).GetComponent<ObjectPooler>().GetPooledObject();
		ring.transform.position = Find("Bird").transform.position;
		ring.SetActive(true);
		return ring;
	}

	[Fact]
	public void AimTurnsADegreeAFrameThenEasesOnWithinTheLimits()
	{
		Play("drag RotateUp 10");
		Assert.Equal(55, Angle, 0.2);
		Play("wait 60");
		Assert.InRange(Angle, 57, 57.2);
		Play("drag RotateUp 40", "wait 60");
		Assert.Equal(78, Angle, 0.01);
		Play("drag RotateDown 80", "wait 60");
		Assert.Equal(24, Angle, 0.01);
	}

	[Fact]
	public void ChargeAndFireLaunchesABirdAlongTheBarrelAtTheMetersFill()
	{
		Play("click FireButton", "wait 45");
		float rising = Meter("ShotMeter");
		Play("wait 45");
		float fill = Meter("ShotMeter");
		Assert.True(rising > 0.7 && fill < rising);
		Play("click FireButton");
		Transform bird = Find("Bird").transform;
		Assert.Equal(fill*10*0.7071, Velocity.x, 0.01);
		Assert.Equal(Velocity.x, Velocity.y, 0.2);
		Assert.Equal(SpawnX + Velocity.x/60, bird.position.x, 0.01);
		Assert.NotNull(Text("Speedometer"));
		Assert.NotNull(Text("Score"));
		Assert.Equal(bird.position.x + 13, Camera.main.transform.position.x, 0.01);
	}

	[Fact]
	public void Fire1BurnsAFuelAFrameToLiftTheBirdUntilTheJetpackIsFlung()
	{
		NoRings();
		Fire();
		Bird bird = Find("Bird").GetComponent<Bird>();
		GameObject jetpack = Pooled("JetpackPool")[0];
		Assert.Equal(bird.transform.position.x - 1, jetpack.transform.position.x, 0.01);
		Assert.Equal(1, Meter("RocketMeter"));
		float climb = Velocity.y;
		Play("press Fire1 100");
		Assert.Equal(200, bird.RocketFuel);
		Assert.Equal(200/300f, Meter("RocketMeter"), 0.01);
		Assert.True(Velocity.y > climb + 60);
		Assert.True(jetpack.transform.GetChild(0).gameObject.activeSelf);
		Play("press Fire1 200", "wait 1");
		Assert.Equal(2000, jetpack.rigidbody2D.angularVelocity);
		Play("wait 110");
		Assert.True(jetpack.activeSelf);
		Play("wait 20");
		Assert.False(jetpack.activeSelf);
	}

	[Fact]
	public void RingsBoostFuelSpeedAndScoreShowTheirTextAndSlowTime()
	{
		NoRings();
		Fire();
		Bird bird = Find("Bird").GetComponent<Bird>();
		float speed = Velocity.x;
		GameObject ring = PutRing("SBRingPool");
		Play("press Fire1 1");
		Assert.True(Velocity.x > speed + 10);
		Assert.Equal(0.25f, Time.timeScale);
		GameObject text = Pooled("RingTextPool")[0];
		Assert.True(text.activeSelf && text.transform.localScale.x > 8);
		Assert.Equal(ring.transform.GetChild(0).GetComponent<SpriteRenderer>().color, text.GetComponent<SpriteRenderer>().color);
		PutRing("SRingPool");
		Play("press Fire1 100");
		Assert.Equal(1, Time.timeScale);
		Assert.InRange(Velocity.x, speed, speed + 2);
		Assert.False(text.activeSelf);
		int fuel = bird.RocketFuel;
		PutRing("FRingPool");
		Play("press Fire1 1");
		Assert.Equal(fuel + 99, bird.RocketFuel);
		Play("wait 60");
		GameObject scoreRing = PutRing("SRingPool");
		Play("wait 1");
		scoreRing.transform.position = new Vector3(0, -100);
		Play("wait 1");
		scoreRing.transform.position = bird.transform.position;
		Play("wait 1");
		Assert.Equal(8.2f, Pooled("RingTextPool").Single(t => t.activeSelf).transform.localScale.x, 0.01);
		Assert.Equal(string.Format("Score: {0:f2}", bird.transform.position.x - SpawnX + 30), Text("Score"));
	}

	[Fact]
	public void RingLevelsPlaceRingsInTheirBandAheadOfTheBird()
	{
		Fire();
		Transform bird = Find("Bird").transform;
		GameObject ring = null;
		for(int i = 0; i < 600 && ring == null; i++)
		{
			Play("press Fire1 1");
			ring = Pooled("SRingPool").FirstOrDefault(r => r.activeSelf);
		}
		Assert.InRange(ring.transform.position.y, 5, 100);
		Assert.True(ring.transform.position.y > bird.position.y);
		Assert.InRange(((Vector2)(ring.transform.position - bird.position)).magnitude, 27, 33);
	}

	[Fact]
	public void ScoreIsTheDistanceFlownAndSpeedTheHorizontalSpeed()
	{
		NoRings();
		Fire();
		Play("press Fire1 60");
		Assert.Equal(string.Format("Speed: {0:f2}", Velocity.x), Text("Speedometer"));
		Assert.Equal(string.Format("Score: {0:f2}", Find("Bird").transform.position.x - SpawnX), Text("Score"));
	}

	[Fact]
	public void SceneryCoversTheViewCloudsKeepTheirBandAndTheSkyTurnsToSpace()
	{
		Color sky = Camera.main.backgroundColor;
		Fire();
		Play("press Fire1 120");
		GameObject[] clouds = Pooled("CloudPool").Where(c => c.activeSelf).ToArray();
		Assert.NotEmpty(clouds);
		Assert.All(clouds, c => Assert.InRange(c.transform.position.y, 17, 60));
		Play("press Fire1 180");
		Assert.Equal(new Color(0.2734375f, 0.12890625f, 0.2578125f), Camera.main.backgroundColor);
		Play("wait 3000");
		Assert.Equal(sky, Camera.main.backgroundColor);
		Assert.Equal(20, Pooled("FloorPool").Length);
		SpriteRenderer[] floors = Pooled("FloorPool").Where(f => f.activeSelf).Select(f => f.GetComponent<SpriteRenderer>()).ToArray();
		Assert.True(floors.Min(f => f.bounds.min.x) <= Camera.main.BoundsMin().x && floors.Max(f => f.bounds.max.x) >= Camera.main.BoundsMax().x);
	}

	[Fact]
	public void CameraFollows13AheadOfTheBirdNeverBelowOrLeftOfItsStart()
	{
		Vector3 start = Camera.main.transform.position;
		Fire();
		Transform bird = Find("Bird").transform;
		Assert.Equal(bird.position.x + 13, Camera.main.transform.position.x, 0.01);
		Assert.Equal(start.y, Camera.main.transform.position.y);
		Play("press Fire1 60");
		Assert.Equal(bird.position.y, Camera.main.transform.position.y, 0.01);
		bird.position = new Vector3(-100, bird.position.y);
		Play("wait 1");
		Assert.Equal(start.x, Camera.main.transform.position.x);
	}

	[Fact]
	public void ALandedBirdWithNoFuelEndsTheRunAndFire1ResetsAfterASecond()
	{
		NoRings();
		Vector3 start = Camera.main.transform.position;
		Fire();
		Play("press Fire1 300");
		for(int i = 0; i < 400 && Find("GameOver") == null; i++)
		{
			Play("wait 10");
		}
		float score = float.Parse(Text("GameOver").Split("score was ")[1].Split('\n')[0]);
		Assert.Equal(Find("Bird").transform.position.x - SpawnX, score, 0.01);
		Assert.Null(Text("Score"));
		Play("press Fire1 1");
		Assert.NotNull(Text("GameOver"));
		Play("wait 70", "press Fire1 1");
		Assert.Null(Text("GameOver"));
		Assert.Null(Find("Bird"));
		Assert.All(Pooled("FloorPool"), f => Assert.False(f.activeSelf));
		Assert.Equal(start, Camera.main.transform.position);
		Fire();
		Assert.True(Find("Bird").GetComponent<Bird>().IsActiveBird && Velocity.x > 0);
	}

	[Fact]
	public void ScreenshotsAreSavedOnTheIntervalAndOnEachPress()
	{
		Play("wait 95");
		string folder = Directory.GetDirectories("ScreenCaptures").Single();
		Assert.Equal(new[] { "0.png" }, Directory.GetFiles(folder).Select(Path.GetFileName));
		Play("press Screenshot 1");
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Path.Combine(folder, "1.png")).Take(4));
	}

	[Fact]
	public void FuelIsCappedAtCapacityAndAnEmptyTankTakesNone()
	{
		NoRings();
		Fire();
		Bird bird = Find("Bird").GetComponent<Bird>();
		bird.AddFuel(100);
		Assert.Equal(300, bird.RocketFuel);
		Play("press Fire1 300");
		bird.AddFuel(100);
		Assert.Equal(0, bird.RocketFuel);
	}

	[Fact]
	public void PoolsReuseGrowRefuseWhenFixedAndDisableAtTheEndOfTheFrame()
	{
		ObjectPooler pool = Find("RingTextPool").GetComponent<ObjectPooler>();
		Assert.Same(pool.GetPooledObject(), pool.GetPooledObject());
		for(int i = 0; i < 40; i++)
		{
			pool.GetPooledObject().SetActive(true);
		}
		Assert.Equal(40, Pooled("RingTextPool").Length);
		pool.willGrow = false;
		Assert.Null(pool.GetPooledObject());
		pool.SafeDisableAll();
		Assert.True(Pooled("RingTextPool")[0].activeSelf);
		Play("wait 1");
		Assert.All(Pooled("RingTextPool"), o => Assert.False(o.activeSelf));
	}
}
