using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
	/// <summary>
	/// One display a slot can show: a coloured mesh or a child armature.
	/// </summary>
	public interface ISlotDisplay
	{
		Transform UnityTransform { get; }
		bool IsChildArmature { get; }
		/// <summary>
		/// Null for a mesh.
		/// </summary>
		Armature ChildArmature { get; }
		void ChangeBaseColor(Color color);
	}
}
