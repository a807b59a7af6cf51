// Part of the UnityEngine stand-in (no engine counterpart): local <-> world conversions through a
// Transform's parent chain (position, rotation and scale of each level), used by the renderer,
// colliders and camera stand-ins.
namespace UnityEngine
{
	internal static class WorldMath
	{
		public static Vector3 PointToWorld(Transform t, Vector3 point)
		{
			for (; t != null; t = t.parent)
			{
				point = t.localRotation * Vector3.Scale(t.localScale, point) + t.localPosition;
			}
			return point;
		}

		public static Vector3 PointToLocal(Transform t, Vector3 point)
		{
			if (t == null)
			{
				return point;
			}
			point = PointToLocal(t.parent, point);
			return Unscale(Quaternion.Inverse(t.localRotation) * (point - t.localPosition), t.localScale);
		}

		public static Vector3 DirectionToLocal(Transform t, Vector3 direction)
		{
			if (t == null)
			{
				return direction;
			}
			direction = DirectionToLocal(t.parent, direction);
			return Unscale(Quaternion.Inverse(t.localRotation) * direction, t.localScale);
		}

		public static Quaternion Rotation(Transform t)
		{
			Quaternion q = Quaternion.identity;
			for (; t != null; t = t.parent)
			{
				q = t.localRotation * q;
			}
			return q;
		}

		/// <summary>The world axis-aligned box around a local box.</summary>
		public static Bounds BoundsToWorld(Transform t, Bounds local)
		{
			Vector3 min = local.min;
			Vector3 max = local.max;
			Bounds result = new Bounds(PointToWorld(t, min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				result.Encapsulate(PointToWorld(t, corner));
			}
			return result;
		}

		private static Vector3 Unscale(Vector3 v, Vector3 scale)
		{
			return new Vector3(Divide(v.x, scale.x), Divide(v.y, scale.y), Divide(v.z, scale.z));
		}

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
