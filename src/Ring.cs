using UnityEngine;
using System.Collections;

public abstract class Ring : MonoBehaviour 
{
	private ObjectPooler ringTextPool;
	private GameObject ringText;
	private bool growText;

	private static float originalTimeScale;
	private float slowTimeScale;
	private static float originalFixedDelta;
	private float slowFixedDelta;

	void Awake()
	{
		// The first ring to wake stores the time settings, so StopSlowDown puts back the normal ones
		// even for a ring that wakes during another's slowdown.
		if(originalTimeScale == 0)
		{
			originalTimeScale = Time.timeScale;
			originalFixedDelta = Time.fixedDeltaTime;
		}
		// Slows time to a quarter and shrinks fixedDeltaTime alike, so physics steps stay the same
		// in real time.
		slowTimeScale = originalTimeScale/4;
		slowFixedDelta = originalFixedDelta/4;
		ringTextPool = GameObject.FindGameObjectWithTag("RingTextPool").GetComponent<ObjectPooler>();
	}

	/// <summary>
	/// Fires on any 2D trigger contact; RingEffect assumes the other object has a Bird component.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		RingText();
		SlowDown();
		RingEffect(other.gameObject);
	}

	void RingText()
	{
		// A ring passed again while its text still shows hides that text before it shows a new one.
		if(growText)
		{
			CancelInvoke("StopRingText");
			StopCoroutine("GrowRingText");
			StopRingText();
		}
		ringText = ringTextPool.GetPooledObject();
		ringText.transform.position = new Vector3(transform.position.x, transform.position.y-5);
		ringText.transform.localScale = Vector3.one * 8;
		ringText.GetComponent<SpriteRenderer>().color = GetComponentInChildren<SpriteRenderer>().color;
		ringText.SetActive(true);
		StartCoroutine("GrowRingText");

		// The text grows by 0.2 scale each frame for half a second and is then hidden.
		Invoke("StopRingText",0.5f);
	}

	void SlowDown()
	{
		Time.timeScale = slowTimeScale;
		Time.fixedDeltaTime = slowFixedDelta;
		Invoke("StopSlowDown", 0.1f);
	}

	protected abstract void RingEffect(GameObject bird);

	IEnumerator GrowRingText()
	{
		growText = true;

		while(growText)
		{
			ringText.transform.localScale = new Vector3(ringText.transform.localScale.x + 0.2f, ringText.transform.localScale.y + 0.2f);
			yield return null;
		}
	}

	void StopRingText()
	{
		growText = false;
		ringText.SetActive(false);
	}	

	void StopSlowDown()
	{
		Time.timeScale = originalTimeScale;
		Time.fixedDeltaTime = originalFixedDelta;
	}
}
