using UnityEngine;

public static class Extensions 
{
	/// <summary>
	/// Half the width and half the height of the orthographic view.
	/// </summary>
	public static Vector2 Extents(this Camera camera)
	{
		return new Vector2(camera.orthographicSize*camera.aspect, camera.orthographicSize);
	}

	public static Vector2 BoundsMin(this Camera camera)
	{
		return camera.transform.position.ToVector2() - camera.Extents();
	}

	public static Vector2 BoundsMax(this Camera camera)
	{
		return camera.transform.position.ToVector2() + camera.Extents();
	}

	public static Vector2 ToVector2(this Vector3 vector)
	{
		return new Vector2(vector.x, vector.y);
	}
}
