// Stand-in for UnityEngine.UI.VertexHelper: collects UI vertices and triangles and writes them into a Mesh.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper : IDisposable
	{
		private readonly List<Vector3> _positions = new List<Vector3>();
		private readonly List<Color32> _colors = new List<Color32>();
		private readonly List<Vector2> _uvs = new List<Vector2>();
		private readonly List<int> _indices = new List<int>();

		/// <summary>Starts from the mesh's vertices and triangles; missing colours are white, missing uvs zero.</summary>
		public VertexHelper(Mesh m)
		{
			var vertices = m.vertices;
			var colors = m.colors32;
			var uvs = m.uv;
			for (int i = 0; i < vertices.Length; i++)
			{
				AddVert(vertices[i], i < colors.Length ? colors[i] : new Color32(255, 255, 255, 255), i < uvs.Length ? uvs[i] : Vector2.zero);
			}
			_indices.AddRange(m.triangles);
		}

		public int currentVertCount
		{
			get { return _positions.Count; }
		}

		public void Clear()
		{
			_positions.Clear();
			_colors.Clear();
			_uvs.Clear();
			_indices.Clear();
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			_positions.Add(position);
			_colors.Add(color);
			_uvs.Add(uv0);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			_indices.Add(idx0);
			_indices.Add(idx1);
			_indices.Add(idx2);
		}

		/// <summary>Adds the four corners in order and two triangles, 0-1-2 and 2-3-0.</summary>
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = _positions.Count;
			for (int i = 0; i < 4; i++)
			{
				AddVert(verts[i].position, verts[i].color, verts[i].uv0);
			}
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}

		/// <summary>Replaces the mesh's data with what was collected.</summary>
		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			mesh.vertices = _positions.ToArray();
			mesh.colors32 = _colors.ToArray();
			mesh.uv = _uvs.ToArray();
			mesh.triangles = _indices.ToArray();
		}

		public void Dispose()
		{
			Clear();
		}
	}
}
