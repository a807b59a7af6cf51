// Stand-in for UnityEngine.GameObject.CreatePrimitive: an object with a MeshFilter holding a simple
// mesh of the shape (plane 10x10 on XZ, quad 1x1 on XY, else a unit cube), a MeshRenderer and a collider.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			var mesh = new Mesh();
			if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
			{
				mesh.vertices = type == PrimitiveType.Plane
					? new[] { new Vector3(-5f, 0f, -5f), new Vector3(5f, 0f, -5f), new Vector3(-5f, 0f, 5f), new Vector3(5f, 0f, 5f) }
					: new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
				mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
				mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			}
			else
			{
				var vertices = new Vector3[8];
				for (int i = 0; i < 8; i++)
					vertices[i] = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				mesh.vertices = vertices;
				mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
			}
			mesh.name = type.ToString();
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
				go.AddComponent<MeshCollider>();
			else
				go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
