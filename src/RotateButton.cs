/*
 * Turns the cannon by rotateAmount / 5 on each drag frame while held, and starts a smooth turn of
 * rotateAmount on release.
 */
using UnityEngine;

public class RotateButton : Button 
{
	private Cannon cannon;

	public float rotateAmount = 5.0f;

	void Start()
	{
		cannon = GameObject.FindGameObjectWithTag("Cannon").GetComponent<Cannon>();
	}

	protected override void ButtonPressed(){}

	protected override void ButtonHeld()
	{
		cannon.RotateFromHold(rotateAmount/5);
	}

	protected override void ButtonReleased()
	{
		cannon.RotateFromRelease(rotateAmount);
	}
}
