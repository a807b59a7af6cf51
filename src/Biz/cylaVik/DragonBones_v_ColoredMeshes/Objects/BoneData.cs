namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class BoneData
	{
		public string Name;
		/// <summary>
		/// Name of the parent bone, or null for a bone at the armature's root.
		/// </summary>
		public string Parent;
		/// <summary>
		/// Setup pose, relative to the parent bone.
		/// </summary>
		public DBTransform Transform;
	}
}
