/*
 * Toggles the shot meter: the first press starts it, the next stops it, and firstPress tracks
 * which comes next.
 */
using UnityEngine;

public class FireButton : Button 
{
	private ShotMeter shotMeter;
	private bool firstPress = true;

	void Start()
	{
		// The ShotMeter is found by tag in Start, so it must exist and carry that tag when the
		// scene starts.
		shotMeter = GameObject.FindGameObjectWithTag("ShotMeter").GetComponent<ShotMeter>();
	}
	
	protected override void ButtonPressed()
	{			
		if(firstPress)
		{
			firstPress = false;
			StartMeter();
		}
		else
		{
			firstPress = true;
			StopMeter();
		}
	}

	void StartMeter()
	{
		shotMeter.StartMeter();
	}

	void StopMeter()
	{
		shotMeter.StopMeter();
	}

	protected override void ButtonHeld(){}
	protected override void ButtonReleased(){}
}
