// Stand-in for the Unity engine: the maths types, with the members that are called.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static float Clamp01(float value) { return Math.Clamp(value, 0.0f, 1.0f); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		private static System.Random itsRandom = new System.Random();
		/// <summary>
		/// A seed gives System.Random's sequence, not the one Unity gives for the same seed.
		/// </summary>
		public static void InitState(int seed) { itsRandom = new System.Random(seed); }
		// The maximum is excluded; an empty range gives the minimum.
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : itsRandom.Next(minInclusive, maxExclusive); }
		/// <summary>
		/// Gives a value in [0, 1), while Unity's Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)itsRandom.NextDouble(); } }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector2Int
	{
		public int x, y;
		public Vector2Int(int x, int y) { this.x = x; this.y = y; }
		/// <summary>
		/// Any index other than 0 gives y, whereas Unity throws for an index other than 0 or 1.
		/// </summary>
		public int this[int index] { get { return index == 0 ? x : y; } }
		public static bool operator ==(Vector2Int a, Vector2Int b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2Int a, Vector2Int b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector2Int v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) { return x <= point.x && point.x < x + width && y <= point.y && point.y < y + height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
		/// <summary>
		/// Unity writes this as (x:…, y:…, width:…, height:…) with two decimals; this stub gives
		/// bare numbers with up to three.
		/// </summary>
		public override string ToString() { return $"({x:0.###}, {y:0.###}, {width:0.###}, {height:0.###})"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}
}
