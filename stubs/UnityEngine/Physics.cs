// Stand-in for UnityEngine.Physics and RaycastHit: a ray is tested against the enabled colliders of
// active objects (boxes and meshes) and the nearest hit is reported.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity);
		}

		/// <summary>
		/// Every layer is tested here, while the engine's default layer mask leaves out the Ignore
		/// Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Scheduler.AllGameObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Collider collider in go.GetComponents<Collider>())
				{
					RaycastHit hit;
					if (collider.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
				}
			}
			return found;
		}

		/// <summary>Slab test of origin + t * direction against a box; t of entry, none when starting inside.</summary>
		internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance)
		{
			distance = 0f;
			double tMin = double.NegativeInfinity;
			double tMax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				double o = origin[i];
				double d = direction[i];
				if (Math.Abs(d) < 1e-12)
				{
					if (o < min[i] || o > max[i])
					{
						return false;
					}
					continue;
				}
				double t1 = (min[i] - o) / d;
				double t2 = (max[i] - o) / d;
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax)
				{
					return false;
				}
			}
			if (tMin < 0)
			{
				return false;
			}
			distance = (float)tMin;
			return true;
		}

		/// <summary>Ray against a triangle, either face (Moller-Trumbore); t of the crossing.</summary>
		internal static bool RayTriangle(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, Vector3 c, out float distance)
		{
			distance = 0f;
			Vector3 edge1 = b - a;
			Vector3 edge2 = c - a;
			Vector3 p = Vector3.Cross(direction, edge2);
			double det = Vector3.Dot(edge1, p);
			// Both faces of a triangle count as hits, while the engine's queries skip the back
			// faces of mesh colliders by default.
			if (Math.Abs(det) < 1e-12)
			{
				return false;
			}
			double inverse = 1.0 / det;
			Vector3 s = origin - a;
			double u = Vector3.Dot(s, p) * inverse;
			if (u < 0 || u > 1)
			{
				return false;
			}
			Vector3 q = Vector3.Cross(s, edge1);
			double v = Vector3.Dot(direction, q) * inverse;
			if (v < 0 || u + v > 1)
			{
				return false;
			}
			double t = Vector3.Dot(edge2, q) * inverse;
			if (t < 0)
			{
				return false;
			}
			distance = (float)t;
			return true;
		}
	}

	/// <summary>
	/// Only the collider and the distance are kept, while the engine's hit also gives the point,
	/// the normal and more.
	/// </summary>
	public struct RaycastHit
	{
		private Collider _collider;
		private float _distance;

		internal RaycastHit(Collider collider, float distance)
		{
			_collider = collider;
			_distance = distance;
		}

		public Collider collider
		{
			get { return _collider; }
		}

		public float distance
		{
			get { return _distance; }
		}
	}
}
