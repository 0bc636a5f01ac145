using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene in code (the host's part, as no scene file is written), loads it on the
/// Unity stand-in and plays the player's typed commands from standard input.
/// </summary>
public static class Example
{
	public static void Main()
	{
		Load();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			Play(line);
		}
	}

	/// <summary>
	/// Loads the scene and runs its first frame, in which its behaviours start.
	/// </summary>
	public static void Load()
	{
		Engine.Load(BuildScene);
		Engine.Frame();
	}

	public static void BuildScene()
	{
		GameObject camera = Make("Main Camera", "MainCamera");
		camera.transform.position = new Vector3(7.517097f, 4.625906f, -10);
		Camera view = camera.AddComponent<Camera>();
		view.orthographicSize = 11;
		view.backgroundColor = new Color(0.5f, 0.75f, 1);
		camera.AddComponent<CameraController>();
		camera.AddComponent<ScreenCapture>();
		foreach(string tag in new[] { "Speedometer", "Score", "GameOver" })
		{
			Make(tag, tag).AddComponent<GUIText>();
		}
		Make("RocketMeter", "RocketMeter").AddComponent<RocketMeter>();
		Make("ShotMeter", "ShotMeter").AddComponent<ShotMeter>();

		GameObject bird = Prefab("Bird", 1, 1);
		bird.tag = "Bird";
		bird.AddComponent<Bird>();
		bird.AddComponent<Rigidbody2D>();
		bird.AddComponent<BoxCollider2D>();
		Pool("BirdPool", bird);
		GameObject jetpack = Prefab("Jetpack", 1, 1);
		jetpack.AddComponent<Rigidbody2D>();
		Make("Flame").transform.parent = jetpack.transform;
		Pool("JetpackPool", jetpack);
		GameObject floor = Prefab("Floor", 8, 2);
		floor.AddComponent<BoxCollider2D>().size = new Vector2(8, 2);
		Pool("FloorPool", floor);
		Pool("HillPool", Prefab("Hill", 12, 6));
		Pool("AtmospherePool", Prefab("Atmosphere", 40, 20));
		Pool("CloudPool", Prefab("Cloud", 6, 3));
		Pool("RingTextPool", Prefab("RingText", 1, 1));

		GameObject game = Make("GameController", "GameController");
		game.AddComponent<Game>();
		Level<FuelRing>(game, "FRingPool", new Color(1, 0.5f, 0), 100, 300).secondsBetweenRings = 2;
		Level<SpeedBoostRing>(game, "SBRingPool", new Color(0, 0.5f, 1), 300, 600);
		Level<ScoreRing>(game, "SRingPool", new Color(1, 0.9f, 0), 5, 100);

		GameObject cannon = Make("Cannon", "Cannon");
		cannon.transform.position = new Vector3(0, -2);
		Cannon cannonScript = cannon.AddComponent<Cannon>();
		cannonScript.cannonBase = cannon;
		cannonScript.birdSpawn = Make("BirdSpawn");
		cannonScript.birdSpawn.transform.position = new Vector3(2.5f, -2);
		cannonScript.birdSpawn.transform.parent = cannon.transform;
		cannon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
		Make("RotateUp").AddComponent<RotateButton>().rotateAmount = 5;
		Make("RotateDown").AddComponent<RotateButton>().rotateAmount = -5;
		Make("FireButton").AddComponent<FireButton>();
	}

	/// <summary>
	/// Plays one command, then prints the game's state.
	/// </summary>
	public static void Play(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		int frames = 0;
		if(words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames))
		{
			Frames(frames);
		}
		else if(words.Length == 2 && words[0] == "click" && target != null)
		{
			target.SendMessage("OnMouseDown");
			target.SendMessage("OnMouseUpAsButton");
			Frames(1);
		}
		else if(words.Length == 3 && words[0] == "drag" && target != null && int.TryParse(words[2], out frames))
		{
			target.SendMessage("OnMouseDown");
			for(int i = 0; i < frames; i++)
			{
				Engine.Frame();
				target.SendMessage("OnMouseDrag");
			}
			target.SendMessage("OnMouseUpAsButton");
		}
		else if(words.Length == 3 && words[0] == "press" && int.TryParse(words[2], out frames))
		{
			Input.SetButton(words[1], true);
			Frames(frames);
			Input.SetButton(words[1], false);
		}
		else
		{
			Console.WriteLine(words.Length > 1 && target == null && (words[0] == "click" || words[0] == "drag") ? "no object named " + words[1] : "can't read: " + line);
			return;
		}

		GameObject bird = GameObject.FindGameObjectWithTag("Bird");
		Camera camera = Camera.main;
		Console.WriteLine("time {0:f2} | cannon {1:f1} | {2} | rocket {3:f2} | shot {4:f2} | camera {5:f1}, {6:f1} | sky {7:f2}, {8:f2}, {9:f2}",
			Time.time, GameObject.Find("Cannon").transform.rotation.eulerAngles.z,
			bird == null ? "no bird" : string.Format("bird {0:f1}, {1:f1} velocity {2:f1}, {3:f1} fuel {4}", bird.transform.position.x, bird.transform.position.y, bird.rigidbody2D.velocity.x, bird.rigidbody2D.velocity.y, bird.GetComponent<Bird>().RocketFuel),
			GameObject.Find("RocketMeter").transform.localScale.x, GameObject.Find("ShotMeter").transform.localScale.x,
			camera.transform.position.x, camera.transform.position.y, camera.backgroundColor.r, camera.backgroundColor.g, camera.backgroundColor.b);
		foreach(string tag in new[] { "Speedometer", "Score", "GameOver" })
		{
			GameObject text = GameObject.FindGameObjectWithTag(tag);
			if(text != null)
			{
				Console.WriteLine(text.GetComponent<GUIText>().text);
			}
		}
	}

	static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
		{
			Engine.Frame();
		}
	}

	static GameObject Make(string name, string tag = "Untagged")
	{
		return new GameObject(name) { tag = tag };
	}

	/// <summary>
	/// Built inactive, so that it never wakes, updates or is found; its copies wake when first activated.
	/// </summary>
	static GameObject Prefab(string name, float width, float height)
	{
		GameObject prefab = Make(name);
		prefab.SetActive(false);
		prefab.AddComponent<SpriteRenderer>().size = new Vector2(width, height);
		return prefab;
	}

	static ObjectPooler Pool(string tag, GameObject prefab)
	{
		ObjectPooler pool = Make(tag, tag).AddComponent<ObjectPooler>();
		pool.pooledObject = prefab;
		return pool;
	}

	static RingLevel Level<T>(GameObject game, string poolTag, Color colour, float minHeight, float maxHeight) where T : Ring, new()
	{
		GameObject ring = Make(typeof(T).Name);
		ring.SetActive(false);
		ring.AddComponent<T>();
		BoxCollider2D trigger = ring.AddComponent<BoxCollider2D>();
		trigger.size = new Vector2(2, 6);
		trigger.isTrigger = true;
		GameObject sprite = Make("RingSprite");
		sprite.AddComponent<SpriteRenderer>().color = colour;
		sprite.transform.parent = ring.transform;
		GameObject level = Make(typeof(T).Name + "Level");
		level.transform.parent = game.transform;
		RingLevel ringLevel = level.AddComponent<RingLevel>();
		ringLevel.ringPool = Pool(poolTag, ring);
		ringLevel.minHeight = minHeight;
		ringLevel.maxHeight = maxHeight;
		return ringLevel;
	}
}
