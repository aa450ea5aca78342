// Stand-in for Unity: vectors, quaternions, Mathf, Color and Rect. System.Numerics does the
// quaternion work; Unity's Euler order (z, then x, then y) is its yaw-pitch-roll.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

		static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqr = Dot(onNormal, onNormal);
			return sqr < 1e-15f ? zero : onNormal * (Dot(vector, onNormal) / sqr);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Equal within a small tolerance, as in Unity.
		public static bool operator ==(Vector3 a, Vector3 b) { return Dot(a - b, a - b) < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		static N.Quaternion ToNumerics(Quaternion q) { return new N.Quaternion(q.x, q.y, q.z, q.w); }
		static Quaternion FromNumerics(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return FromNumerics(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return FromNumerics(N.Quaternion.Inverse(ToNumerics(q)));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return FromNumerics(ToNumerics(a) * ToNumerics(b));
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), ToNumerics(q));
			return new Vector3(r.X, r.Y, r.Z);
		}

		// Read back in 0..360, as in Unity.
		public Vector3 eulerAngles
		{
			get
			{
				float ex = (float)Math.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f));
				float ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
				float ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
			}
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Repeat(float t, float length)
		{
			return Math.Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float xMin, yMin, xMax, yMax;

		public Rect(float x, float y, float width, float height)
		{
			xMin = x;
			yMin = y;
			xMax = x + width;
			yMax = y + height;
		}

		// The minimum edges are inside, the maximum edges outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}
}
