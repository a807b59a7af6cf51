// Stand-in for UnityEngine.Renderer and MeshRenderer: keeps materials and the enabled flag; bounds is
// the world axis-aligned box of the MeshFilter's mesh on the same object.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material _material;
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return _material; }
			set { _material = value; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null)
				{
					return new Bounds(WorldMath.PointToWorld(transform, Vector3.zero), Vector3.zero);
				}
				return WorldMath.BoundsToWorld(transform, mesh.bounds);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
