// Stand-in for UnityEngine.MeshFilter: holds the mesh an object draws. Reading `mesh` gives this
// object its own copy of the shared mesh on first access, as the engine does.
using System;

namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		private Mesh _sharedMesh;

		[NonSerialized]
		private bool _ownsMesh;

		public Mesh sharedMesh
		{
			get { return _sharedMesh; }
			set
			{
				_sharedMesh = value;
				_ownsMesh = false;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (_sharedMesh == null)
				{
					_sharedMesh = new Mesh();
					_ownsMesh = true;
				}
				else if (!_ownsMesh)
				{
					_sharedMesh = _sharedMesh.Copy();
					_ownsMesh = true;
				}
				return _sharedMesh;
			}
			set
			{
				_sharedMesh = value;
				_ownsMesh = true;
			}
		}
	}
}
