using UnityEngine;

/// <summary>
/// Shows the jetpack's fuel left as a share of its capacity in the x scale.
/// </summary>
public class RocketMeter : MonoBehaviour 
{
	private int capacity;

	public void SetCapacity(int amount)
	{
		capacity = amount;
		SetFuelMeter(amount);
	}

	public void SetFuelMeter(int fuel)
	{
		transform.localScale = new Vector3((float)fuel/capacity, transform.localScale.y, transform.localScale.z);
	}
}
