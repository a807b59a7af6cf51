namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	/// <summary>
	/// A 2D transform in skeleton space: position, skews in radians and scales. A new instance is
	/// all zeros, which is the "no change" value when it holds a tween offset from a bone's origin.
	/// </summary>
	public class DBTransform
	{
		public float X;
		public float Y;
		public float SkewX;
		public float SkewY;
		public float ScaleX;
		public float ScaleY;
	}
}
