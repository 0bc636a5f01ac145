// Stands in for the Unity engine's value types, time, input, screen and random numbers (Unity can't run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public record struct Vector2(float x, float y)
	{
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 up => new Vector2(0, 1);
		public float magnitude => (float)Math.Sqrt(x*x + y*y);
		public Vector2 normalized => magnitude > 0 ? this*(1/magnitude) : zero;
		public override string ToString() => $"({x}, {y})";

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x*d, a.y*d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	public record struct Vector3(float x, float y, float z = 0)
	{
		public static Vector3 zero => new Vector3(0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public Vector3 normalized => this*(1/(float)Math.Sqrt(x*x + y*y + z*z));
		public override string ToString() => $"({x}, {y}, {z})";

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x*d, a.y*d, a.z*d);
	}

	/// <summary>
	/// A turn about z alone, all that a 2D scene makes; the angle is in degrees.
	/// </summary>
	public struct Quaternion
	{
		float angle;

		public Vector3 eulerAngles => new Vector3(0, 0, (angle%360 + 360)%360);

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { angle = euler.z };
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion { angle = -rotation.angle };
		}

		/// <summary>
		/// Turns the shorter way round.
		/// </summary>
		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			float turn = ((to.angle - from.angle)%360 + 540)%360 - 180;
			return new Quaternion { angle = from.angle + turn*Math.Clamp(t, 0, 1) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion { angle = a.angle + b.angle };
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			double radians = rotation.angle*Math.PI/180;
			return new Vector3((float)(point.x*Math.Cos(radians) - point.y*Math.Sin(radians)), (float)(point.x*Math.Sin(radians) + point.y*Math.Cos(radians)), point.z);
		}
	}

	public record struct Color(float r, float g, float b, float a = 1);

	public record struct Rect(float x, float y, float width, float height);

	public record struct Bounds(Vector3 center, Vector3 size)
	{
		public Vector3 extents => size*0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		internal static Bounds Of(Transform transform, Vector2 size)
		{
			return new Bounds(transform.position, new Vector3(size.x*transform.localScale.x, size.y*transform.localScale.y));
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale;
		public static float fixedDeltaTime;
		public static int frameCount;
	}

	public static class Input
	{
		// Each held button with the frame in which it went down.
		internal static Dictionary<string, int> held = new Dictionary<string, int>();

		public static bool GetButton(string buttonName)
		{
			return held.ContainsKey(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return held.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
		}

		/// <summary>
		/// The host's part: holds a button down from the next frame on, or releases it.
		/// </summary>
		public static void SetButton(string buttonName, bool down)
		{
			if(!down)
			{
				held.Remove(buttonName);
			}
			else if(!held.ContainsKey(buttonName))
			{
				held[buttonName] = Time.frameCount + 1;
			}
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 360;
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return Math.Clamp(value, min, max);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static int seed
		{
			set { generator = new System.Random(value); }
		}

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble()*(max - min);
		}
	}
}
