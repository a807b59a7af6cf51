namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class DisplayData
	{
		/// <summary>
		/// A mesh, found by Name in the coloured mesh atlas.
		/// </summary>
		public const string IMAGE = "image";
		/// <summary>
		/// A child armature, found by Name in the same skeleton.
		/// </summary>
		public const string ARMATURE = "armature";

		public string Name;
		public string Type;
		/// <summary>
		/// Offset from the slot's bone.
		/// </summary>
		public DBTransform Transform;
	}
}
