// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D: flat shapes in the object's
// x/y plane that answer OverlapPoint. Added to an object, they fit the box of the object's mesh.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		private Vector2 _offset;

		public Vector2 offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		/// <summary>Whether a world point (its z ignored) lies in the shape of an enabled collider on an active object.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			float z = WorldMath.PointToWorld(transform, Vector3.zero).z;
			Vector3 local = WorldMath.PointToLocal(transform, new Vector3(point.x, point.y, z));
			return ContainsLocal(new Vector2(local.x, local.y) - _offset);
		}

		internal virtual bool ContainsLocal(Vector2 fromCenter)
		{
			return false;
		}

		/// <summary>The local box of the object's own mesh, if it has one.</summary>
		internal bool TryGetMeshBounds(out Bounds bounds)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			bounds = mesh != null ? mesh.bounds : new Bounds();
			return mesh != null;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 _size = Vector2.one;

		public Vector2 size
		{
			get { return _size; }
			set { _size = value; }
		}

		internal override void OnAddedByEngine()
		{
			Bounds bounds;
			if (TryGetMeshBounds(out bounds))
			{
				_size = bounds.size;
				offset = bounds.center;
			}
		}

		internal override bool ContainsLocal(Vector2 fromCenter)
		{
			return Mathf.Abs(fromCenter.x) <= Mathf.Abs(_size.x) * 0.5f && Mathf.Abs(fromCenter.y) <= Mathf.Abs(_size.y) * 0.5f;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		private float _radius = 0.5f;

		public float radius
		{
			get { return _radius; }
			set { _radius = value; }
		}

		internal override void OnAddedByEngine()
		{
			Bounds bounds;
			if (TryGetMeshBounds(out bounds))
			{
				_radius = Mathf.Max(bounds.extents.x, bounds.extents.y);
				offset = bounds.center;
			}
		}

		internal override bool ContainsLocal(Vector2 fromCenter)
		{
			return fromCenter.sqrMagnitude <= _radius * _radius;
		}
	}
}
