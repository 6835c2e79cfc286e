// A stand-in for the Unity engine, which is not rebuilt here: its value types, equal by value.
namespace UnityEngine
{
	public record struct Vector2 (float x, float y)
	{
		public float this [int i] {
			get { return i == 0 ? x : i == 1 ? y : throw new System.IndexOutOfRangeException (); }
		}

		public static Vector2 operator + (Vector2 a, Vector2 b)
		{
			return new Vector2 (a.x + b.x, a.y + b.y);
		}

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = System.Math.Clamp (t, 0f, 1f);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}
	}

	/// <summary>
	/// Equality here is exact for each component, unlike Unity, where == on two Vector3 values also
	/// holds when they differ by a tiny distance.
	/// </summary>
	public record struct Vector3 (float x, float y, float z)
	{
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public record struct Quaternion (float x, float y, float z, float w)
	{
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }
	}

	public record struct Color (float r, float g, float b, float a)
	{
		public float this [int i] {
			get {
				switch (i) {
				case 0: return r;
				case 1: return g;
				case 2: return b;
				case 3: return a;
				default: throw new System.IndexOutOfRangeException ();
				}
			}
		}
	}
}
