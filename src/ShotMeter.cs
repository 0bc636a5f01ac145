using UnityEngine;
using System.Collections;

/// <summary>
/// Once started, the fill runs from empty to full and back again until StopMeter fires the cannon with it.
/// </summary>
public class ShotMeter : MonoBehaviour 
{
	public float secondsToFill = 1.0f;

	private float fill;

	public void StartMeter()
	{
		fill = 0;
		StartCoroutine("RunMeter");
	}

	public void StopMeter()
	{
		StopCoroutine("RunMeter");
		Cannon cannon = GameObject.FindGameObjectWithTag("Cannon").GetComponent<Cannon>();
		cannon.Fire(fill*cannon.maxPower);
	}

	IEnumerator RunMeter()
	{
		float direction = 1;

		while(true)
		{
			fill += direction*Time.deltaTime/secondsToFill;

			if(fill>1 || fill<0)
			{
				direction = -direction;
				fill = fill>1 ? 1 : 0;
			}

			transform.localScale = new Vector3(fill, transform.localScale.y, transform.localScale.z);
			yield return null;
		}
	}
}
