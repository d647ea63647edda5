// Stand-in for the Unity engine: textures, sprites, renderers and the camera's screen mapping.
using System;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 }

	public enum SpriteMeshType { FullRect }

	public class Texture2D : Object
	{
		private Color32[] itsPixels;
		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			itsPixels = new Color32[width * height];
		}

		public Color32[] GetPixels32() { return (Color32[])itsPixels.Clone(); }
		public void SetPixels32(Color32[] colors) { itsPixels = (Color32[])colors.Clone(); }
		/// <summary>
		/// Does nothing here, whereas Unity's Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border = default)
		{
			// Keeps only the rect and ignores the texture, pivot, scale, extrude, mesh type and
			// border, unlike Unity, which builds the sprite's shape and image from them.
			return new Sprite { rect = rect };
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// An orthographic camera looking along +z; its viewport rect maps the screen to the world.
	public class Camera : Behaviour
	{
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 5.0f;

		public static Camera main
		{
			get
			{
				foreach (var theComponent in Engine.itsComponents)
				{
					if (theComponent is Camera theCamera && theCamera.enabled && theCamera.gameObject.tag == "MainCamera" && theCamera.gameObject.activeInHierarchy)
					{
						return theCamera;
					}
				}
				return null;
			}
		}

		private float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x / Screen.width - rect.x) / rect.width, (position.y / Screen.height - rect.y) / rect.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var theView = ScreenToViewportPoint(position);
			var theCentre = transform.position;
			return new Vector3(theCentre.x + (theView.x * 2.0f - 1.0f) * orthographicSize * aspect, theCentre.y + (theView.y * 2.0f - 1.0f) * orthographicSize, theCentre.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var theCentre = transform.position;
			float theX = (position.x - theCentre.x) / (orthographicSize * aspect) * 0.5f + 0.5f;
			float theY = (position.y - theCentre.y) / orthographicSize * 0.5f + 0.5f;
			return new Vector3((rect.x + theX * rect.width) * Screen.width, (rect.y + theY * rect.height) * Screen.height, position.z - theCentre.z);
		}
	}
}
