/*
 * Maps mouse events on this object's collider to press, release-over-object and drag hooks that
 * each subclass implements.
 */
using UnityEngine;

public abstract class Button : MonoBehaviour 
{
	void OnMouseDown()
	{
		ButtonPressed();
	}

	void OnMouseUpAsButton()
	{
		ButtonReleased();
	}

	void OnMouseDrag()
	{
		ButtonHeld();
	}

	protected abstract void ButtonPressed();
	protected abstract void ButtonReleased();
	protected abstract void ButtonHeld();
}
