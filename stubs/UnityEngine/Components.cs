// Stands in for the Unity engine's physics, camera, text, sprite and texture components (Unity can't run here).
using BigGustave;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	/// <summary>
	/// A body of mass 1: an impulse changes its velocity at once, a force acts over the next physics step.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		internal Vector2 force;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if(mode == ForceMode2D.Impulse)
			{
				velocity += force;
			}
			else
			{
				this.force += force;
			}
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Bounds bounds => Bounds.Of(transform, size);
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;
		public Color backgroundColor;
		public float aspect => (float)Screen.width/Screen.height;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class GUIText : Component
	{
		public string text;
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1);
		public Vector2 size = new Vector2(1, 1);
		public Bounds bounds => Bounds.Of(transform, size);
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture2D : Object
	{
		Color[,] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			pixels = new Color[width, height];
		}

		/// <summary>
		/// The stand-in draws no sprites, so the screen reads as the camera's background colour.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color background = Camera.main.backgroundColor;
			for(int x = 0; x < source.width; x++)
			{
				for(int y = 0; y < source.height; y++)
				{
					pixels[destX + x, destY + y] = background;
				}
			}
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			int height = pixels.GetLength(1);
			PngBuilder png = PngBuilder.Create(pixels.GetLength(0), height, false);
			for(int x = 0; x < pixels.GetLength(0); x++)
			{
				for(int y = 0; y < height; y++)
				{
					png.SetPixel((byte)(pixels[x, y].r*255), (byte)(pixels[x, y].g*255), (byte)(pixels[x, y].b*255), x, height - 1 - y);
				}
			}
			return png.Save();
		}
	}
}
