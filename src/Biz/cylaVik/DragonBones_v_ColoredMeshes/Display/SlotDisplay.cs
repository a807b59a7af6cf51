using Biz.cylaVik.ColoredMeshes.Data;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
	public class SlotDisplay : UnityDisplay, ISlotDisplay
	{
		private readonly ColoredMeshData _coloredMeshData;
		private readonly Mesh _mesh;

		/// <summary>
		/// A mesh display made from coloredMeshData by ColoredMeshCreator.
		/// </summary>
		public SlotDisplay(Transform unityTransform, ColoredMeshData coloredMeshData, Mesh mesh) : base(unityTransform)
		{
			_coloredMeshData = coloredMeshData;
			_mesh = mesh;
		}

		public SlotDisplay(Armature childArmature) : base(childArmature.Display.UnityTransform)
		{
			ChildArmature = childArmature;
		}

		public bool IsChildArmature
		{
			get
			{
				return ChildArmature != null;
			}
		}

		public Armature ChildArmature { get; private set; }

		/// <summary>
		/// Recolours the base level (level 0, the back-most fill) of the mesh and keeps the other
		/// levels. A child armature passes it on to all its slots.
		/// </summary>
		public void ChangeBaseColor(Color color)
		{
			if(IsChildArmature)
			{
				ChildArmature.ChangeBaseColor(color);
				return;
			}
			// ColoredMeshCreator adds the submeshes' vertices in order, one colour per submesh.
			Color[] colors = _mesh.colors;
			int index = 0;
			foreach(ColoredSubmeshData submesh in _coloredMeshData.ColoredSubmeshDatas)
			{
				for(int i = 0; i < submesh.Vertices.Count; i++, index++)
				{
					if(submesh.Level == 0)
					{
						colors[index] = color;
					}
				}
			}
			_mesh.colors = colors;
		}
	}
}
