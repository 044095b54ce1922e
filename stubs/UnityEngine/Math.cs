// Stand-in for the Unity engine: its vectors, rotations, colours and maths, only the members the
// game and its example call.
using System;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 (0, 0);

		public static float Distance (Vector2 a, Vector2 b) => (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);

		public override string ToString () => $"({x:F2}, {y:F2})";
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

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 back => new Vector3 (0, 0, -1);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 positiveInfinity => new Vector3 (float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

		public float sqrMagnitude => x * x + y * y + z * z;

		public void Set (float x, float y, float z) => this = new Vector3 (x, y, z);

		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		// As in Unity, vectors closer than 1e-5 are equal.
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object o) => o is Vector3 v && this == v;
		public override int GetHashCode () => (x, y, z).GetHashCode ();

		public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>
	/// Keeps the Euler angles it was made from.
	/// </summary>
	public struct Quaternion
	{
		Vector3 euler;

		/// <summary>
		/// A default Quaternion holds zero angles here and so is the identity, whereas in Unity a
		/// default Quaternion has all four parts zero and is not a rotation.
		/// </summary>
		public static Quaternion identity => new Quaternion ();

		public static Quaternion Euler (float x, float y, float z) => new Quaternion { euler = new Vector3 (x, y, z) };

		/// <summary>
		/// Unity recomputes these from its stored rotation, so an equal rotation can come back as
		/// another triple, but here the angles given to Euler come back as they were, each wrapped
		/// into 0 to 360.
		/// </summary>
		public Vector3 eulerAngles => new Vector3 (Wrap (euler.x), Wrap (euler.y), Wrap (euler.z));

		static float Wrap (float angle) => (angle % 360 + 360) % 360;

		// Turns the vector about z, then x, then y, as Unity does.
		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			double r = Math.PI / 180;
			float cx = (float)Math.Cos (q.euler.x * r), sx = (float)Math.Sin (q.euler.x * r);
			float cy = (float)Math.Cos (q.euler.y * r), sy = (float)Math.Sin (q.euler.y * r);
			float cz = (float)Math.Cos (q.euler.z * r), sz = (float)Math.Sin (q.euler.z * r);
			Vector3 a = new Vector3 (v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
			Vector3 b = new Vector3 (a.x, a.y * cx - a.z * sx, a.y * sx + a.z * cx);
			return new Vector3 (b.x * cy + b.z * sy, b.y, b.z * cy - b.x * sy);
		}

		public override string ToString () => eulerAngles.ToString ();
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

		public static Color Lerp (Color from, Color to, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}

		public override string ToString () => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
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

		public override string ToString () => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	/// <summary>
	/// This stub keeps only extents, whereas Unity's Bounds also has a center, size, min and max.
	/// </summary>
	public struct Bounds
	{
		public Vector3 extents;
	}

	public static class Mathf
	{
		static readonly int[] perm = Shuffled ();

		static int[] Shuffled ()
		{
			System.Random r = new System.Random (0);
			int[] p = Enumerable.Range (0, 256).OrderBy (i => r.Next ()).ToArray ();
			return p.Concat (p).ToArray ();
		}

		public static int FloorToInt (float f) => (int)Math.Floor (f);

		public static float Clamp (float value, float min, float max) => Math.Min (Math.Max (value, min), max);

		/// <summary>
		/// Gradient noise on a unit grid, in 0..1.
		/// </summary>
		public static float PerlinNoise (float x, float y)
		{
			int xi = FloorToInt (x) & 255, yi = FloorToInt (y) & 255;
			float xf = x - FloorToInt (x), yf = y - FloorToInt (y);
			float u = Fade (xf), v = Fade (yf);
			int a = perm [xi] + yi, b = perm [xi + 1] + yi;
			float bottom = Lerp (Grad (perm [a], xf, yf), Grad (perm [b], xf - 1, yf), u);
			float top = Lerp (Grad (perm [a + 1], xf, yf - 1), Grad (perm [b + 1], xf - 1, yf - 1), u);
			return (Lerp (bottom, top, v) + 1) / 2;
		}

		static float Fade (float t) => t * t * t * (t * (t * 6 - 15) + 10);

		static float Lerp (float a, float b, float t) => a + (b - a) * t;

		static float Grad (int hash, float x, float y) => ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) => random.Next (min, max);

		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}
}
