// Stand-in for UnityEngine.Collider, BoxCollider and MeshCollider: shapes that rays can hit (see
// Physics). Added to an object, a BoxCollider fits the box of the object's mesh and a MeshCollider
// takes the object's mesh, as in the engine.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>The world axis-aligned box around the shape.</summary>
		public virtual Bounds bounds
		{
			// This is computed whether or not the collider is enabled or its object active, unlike
			// Unity, which gives an empty box for a disabled collider or an inactive object. A
			// shape with no override of its own gives a zero-size box at the object's origin.
			get { return new Bounds(WorldMath.PointToWorld(transform, Vector3.zero), Vector3.zero); }
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!IsLive() || !HitTest(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			hitInfo = new RaycastHit(this, distance);
			return true;
		}

		internal bool IsLive()
		{
			return this != null && _enabled && gameObject.activeInHierarchy;
		}

		/// <summary>Distance along the ray (unit world direction) to the shape; a ray starting inside misses.</summary>
		internal virtual bool HitTest(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		internal Mesh OwnMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter != null ? filter.sharedMesh : null;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 _center;
		private Vector3 _size = Vector3.one;

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; }
		}

		public Vector3 size
		{
			get { return _size; }
			set { _size = value; }
		}

		public override Bounds bounds
		{
			get { return WorldMath.BoundsToWorld(transform, new Bounds(_center, _size)); }
		}

		internal override void OnAddedByEngine()
		{
			Mesh mesh = OwnMesh();
			if (mesh != null)
			{
				_center = mesh.bounds.center;
				_size = mesh.bounds.size;
			}
		}

		internal override bool HitTest(Ray ray, out float distance)
		{
			Vector3 origin = WorldMath.PointToLocal(transform, ray.origin);
			Vector3 direction = WorldMath.DirectionToLocal(transform, ray.direction);
			Vector3 half = new Vector3(Math.Abs(_size.x), Math.Abs(_size.y), Math.Abs(_size.z)) * 0.5f;
			return Physics.RayBox(origin, direction, _center - half, _center + half, out distance);
		}
	}

	public class MeshCollider : Collider
	{
		private Mesh _sharedMesh;

		public Mesh sharedMesh
		{
			get { return _sharedMesh; }
			set { _sharedMesh = value; }
		}

		public override Bounds bounds
		{
			get
			{
				if (_sharedMesh == null)
				{
					return base.bounds;
				}
				return WorldMath.BoundsToWorld(transform, _sharedMesh.bounds);
			}
		}

		internal override void OnAddedByEngine()
		{
			_sharedMesh = OwnMesh();
		}

		internal override bool HitTest(Ray ray, out float distance)
		{
			distance = 0f;
			if (_sharedMesh == null)
			{
				return false;
			}
			Vector3 origin = WorldMath.PointToLocal(transform, ray.origin);
			Vector3 direction = WorldMath.DirectionToLocal(transform, ray.direction);
			Vector3[] vertices = _sharedMesh.vertices;
			int[] triangles = _sharedMesh.triangles;
			bool hit = false;
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				float t;
				if (Physics.RayTriangle(origin, direction, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]], out t)
					&& (!hit || t < distance))
				{
					distance = t;
					hit = true;
				}
			}
			return hit;
		}
	}
}
