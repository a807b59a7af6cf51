// Stand-in for UnityEngine.Quaternion: a unit rotation quaternion. Euler angles follow the engine's
// order (Z first, then X, then Y) and are read back in degrees within [0, 360).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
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

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f)
			{
				return identity;
			}
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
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
			// v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		private static Vector3 ToEuler(Quaternion q)
		{
			// Rotation matrix entries of R = Ry * Rx * Rz.
			float r02 = 2f * (q.x * q.z + q.w * q.y);
			float r12 = 2f * (q.y * q.z - q.w * q.x);
			float r22 = 1f - 2f * (q.x * q.x + q.y * q.y);
			float r10 = 2f * (q.x * q.y + q.w * q.z);
			float r11 = 1f - 2f * (q.x * q.x + q.z * q.z);
			float r00 = 1f - 2f * (q.y * q.y + q.z * q.z);
			float r20 = 2f * (q.x * q.z - q.w * q.y);

			float sx = Mathf.Clamp(-r12, -1f, 1f);
			double ax = Math.Asin(sx);
			double ay;
			double az;
			if (Math.Abs(sx) < 0.9999f)
			{
				ay = Math.Atan2(r02, r22);
				az = Math.Atan2(r10, r11);
			}
			else
			{
				ay = Math.Atan2(-r20, r00);
				az = 0.0;
			}
			return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
		}

		private static float Wrap(double radians)
		{
			float deg = (float)(radians * (180.0 / Math.PI));
			deg %= 360f;
			if (deg < 0f)
			{
				deg += 360f;
			}
			if (deg >= 360f || Math.Abs(deg - 360f) < 1E-04f || Math.Abs(deg) < 1E-04f)
			{
				deg = 0f;
			}
			return deg;
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && Equals((Quaternion)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
		}
	}
}
