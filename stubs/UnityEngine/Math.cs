// Stand-in for Unity's maths types (Vector3, Vector2, Quaternion, Color, Rect, Mathf, Random), with
// Unity's definitions.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward
		{
			get { return new Vector3(0f, 0f, 1f); }
		}

		public static Vector3 down
		{
			get { return new Vector3(0f, -1f, 0f); }
		}

		public float this[int i]
		{
			// Any index other than 0 or 1 gives z here, whereas Unity's Vector3 throws
			// IndexOutOfRangeException for an index outside 0 to 2.
			get { return i == 0 ? x : i == 1 ? y : z; }
		}

		public float magnitude
		{
			get { return MathF.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		// Turns a toward b as directions and moves its length linearly, as Unity's Slerp does.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float lengthA = a.magnitude, lengthB = b.magnitude;
			float length = lengthA + (lengthB - lengthA) * t;
			if (lengthA == 0f || lengthB == 0f)
			{
				return a + (b - a) * t;
			}
			Vector3 from = a / lengthA, to = b / lengthB;
			float cos = Math.Clamp(from.x * to.x + from.y * to.y + from.z * to.z, -1f, 1f);
			Vector3 across = to - from * cos;
			if (across.magnitude < 1e-6f)
			{
				return from * length;
			}
			float angle = MathF.Acos(cos) * t;
			return (from * MathF.Cos(angle) + across / across.magnitude * MathF.Sin(angle)) * length;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Degrees about z, then x, then y, as Unity applies them.
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(new Vector3(0f, 1f, 0f), y) * Axis(new Vector3(1f, 0f, 0f), x) * Axis(new Vector3(0f, 0f, 1f), z);
		}

		static Quaternion Axis(Vector3 axis, float degrees)
		{
			float half = degrees * MathF.PI / 360f;
			Vector3 v = axis * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color red
		{
			get { return new Color(1f, 0f, 0f); }
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public static class Mathf
	{
		public static float Pow(float f, float p)
		{
			return MathF.Pow(f, p);
		}

		// Halves go to the even neighbour, as in Unity.
		public static float Round(float f)
		{
			return MathF.Round(f);
		}

		public static float Ceil(float f)
		{
			return MathF.Ceiling(f);
		}

		public static float Sin(float f)
		{
			return MathF.Sin(f);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (MathF.Abs(target - current) <= maxDelta)
			{
				return target;
			}
			return current + MathF.Sign(target - current) * maxDelta;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		// Both ends can come out.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (generator.Next(int.MaxValue) / (float)(int.MaxValue - 1));
		}

		// max never comes out.
		public static int Range(int min, int max)
		{
			return min < max ? generator.Next(min, max) : min;
		}
	}
}
