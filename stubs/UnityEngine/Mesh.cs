// Stand-in for UnityEngine.Mesh: vertex, index and colour arrays with bounds. Array getters hand out
// copies; bounds are recomputed when triangles are set and by RecalculateBounds, as in the engine.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Color[] _colors = new Color[0];
		private Vector2[] _uv = new Vector2[0];
		private Bounds _bounds;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int vertexCount
		{
			get { return _vertices.Length; }
		}

		/// <summary>Setting the indices also recomputes the bounds; indices past the vertices are refused.</summary>
		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set
			{
				int[] indices = value == null ? new int[0] : value;
				foreach (int index in indices)
				{
					if (index < 0 || index >= _vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + _vertices.Length);
						return;
					}
				}
				_triangles = (int[])indices.Clone();
				RecalculateBounds();
			}
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public Color32[] colors32
		{
			get { return Array.ConvertAll(_colors, c => (Color32)c); }
			set { _colors = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Bounds bounds
		{
			get { return _bounds; }
		}

		/// <summary>Removes all vertex data and indices.</summary>
		public void Clear()
		{
			_vertices = new Vector3[0];
			_triangles = new int[0];
			_colors = new Color[0];
			_uv = new Vector2[0];
			_bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				_bounds = new Bounds();
				return;
			}
			var b = new Bounds(_vertices[0], Vector3.zero);
			for (int i = 1; i < _vertices.Length; i++)
			{
				b.Encapsulate(_vertices[i]);
			}
			_bounds = b;
		}

		/// <summary>Lighting data is not used by the stand-in, so there is nothing to compute.</summary>
		public void RecalculateNormals()
		{
		}

		/// <summary>A separate mesh with the same data (what MeshFilter.mesh hands out per object).</summary>
		internal Mesh Copy()
		{
			var copy = new Mesh();
			copy.name = name + " Instance";
			copy._vertices = (Vector3[])_vertices.Clone();
			copy._triangles = (int[])_triangles.Clone();
			copy._colors = (Color[])_colors.Clone();
			copy._uv = (Vector2[])_uv.Clone();
			copy._bounds = _bounds;
			return copy;
		}
	}
}
