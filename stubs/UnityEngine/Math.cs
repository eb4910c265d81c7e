// Stand-in for Unity's math types: Mathf, Random, Vector2, Vector3, Quaternion, Color and Rect.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Ceil (float f)
		{
			return (float)Math.Ceiling (f);
		}

		public static float Floor (float f)
		{
			return (float)Math.Floor (f);
		}

		public static float Max (float a, float b)
		{
			return Math.Max (a, b);
		}

		public static float Min (float a, float b)
		{
			return Math.Min (a, b);
		}
	}

	/// <summary>
	/// Unity's ends: the int maximum is excluded, the float maximum included.
	/// </summary>
	public static class Random
	{
		/// <summary>
		/// Unseeded, it starts from 0 here, so runs repeat; Unity seeds its state randomly at
		/// startup.
		/// </summary>
		static System.Random generator = new System.Random (0);

		public static void InitState (int seed)
		{
			// The same seed gives other numbers than in Unity, whose generator differs.
			generator = new System.Random (seed);
		}

		public static int Range (int min, int max)
		{
			return max <= min ? min : generator.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			return min + (float)(generator.Next (0, 1 << 24) / (double)((1 << 24) - 1)) * (max - min);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}

		public static float Distance (Vector2 a, Vector2 b)
		{
			return (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public override string ToString ()
		{
			return string.Format ("({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3 (); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString ()
		{
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		/// <summary>
		/// This stub's Quaternion has no fields; Unity's identity is (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity {
			get { return new Quaternion (); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
