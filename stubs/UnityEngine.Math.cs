// Stand-in for the Unity engine (UnityEngine): value types and math helpers
// (Vector2, Vector3, Quaternion, Rect, Ray, RaycastHit, Color, Color32, Mathf, Random).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public override bool Equals(object o) { return o is Vector3 v && v.x == x && v.y == y && v.z == z; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	// Unit quaternion; Euler angles in degrees applied Z, then X, then Y (Unity's order).
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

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
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		static Quaternion AxisAngle(Vector3 axis, float rad)
		{
			float s = (float)Math.Sin(rad / 2);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(rad / 2));
		}

		public static Quaternion Euler(Vector3 e)
		{
			return AxisAngle(Vector3.up, e.y * Mathf.Deg2Rad) * AxisAngle(new Vector3(1, 0, 0), e.x * Mathf.Deg2Rad) * AxisAngle(Vector3.forward, e.z * Mathf.Deg2Rad);
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Inverse of Euler(): rotation matrix R = Ry * Rx * Rz.
				float m12 = 2 * (y * z - w * x);
				float ex = (float)Math.Asin(Math.Clamp(-m12, -1f, 1f));
				float ey, ez;
				if (Math.Abs(m12) < 0.9999f)
				{
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
				{
					ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Norm(ex * Mathf.Rad2Deg), Norm(ey * Mathf.Rad2Deg), Norm(ez * Mathf.Rad2Deg));
			}
		}
		static float Norm(float a) { a %= 360f; if (a < 0) a += 360f; return a; }

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 f = from.normalized, t = to.normalized;
			float d = Vector3.Dot(f, t);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(new Vector3(1, 0, 0), f);
				if (axis.magnitude < 1e-5f) axis = Vector3.Cross(Vector3.up, f);
				return AxisAngle(axis.normalized, (float)Math.PI);
			}
			Vector3 c = Vector3.Cross(f, t);
			Quaternion q = new Quaternion(c.x, c.y, c.z, 1 + d);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
		/// <summary>
		/// Colors compare exactly, component by component, in this stub. Unity's Color == instead
		/// treats two colors as equal when their difference is within a tiny tolerance.
		/// </summary>
		public static bool operator ==(Color p, Color q) { return p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a; }
		public static bool operator !=(Color p, Color q) { return !(p == q); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;
		// Unity rounds half to even.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }
		// Max exclusive (returns min when max <= min, as Unity does for equal bounds).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (float)(rng.Next(0, 16777217) / 16777216.0) * (max - min); }
	}
}
