using Com.Viperstudio.Geom;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class TransformFrame
	{
		/// <summary>
		/// Start time in seconds from the animation's start.
		/// </summary>
		public float Position;
		/// <summary>
		/// Seconds until the next key frame.
		/// </summary>
		public float Duration;
		/// <summary>
		/// NaN holds the frame until the next one; 0 tweens linearly; up to 1 eases out, down to
		/// -1 eases in.
		/// </summary>
		public float TweenEasing;
		/// <summary>
		/// Display shown by the bone's slots from this frame on; -1 hides them.
		/// </summary>
		public int DisplayIndex;
		/// <summary>
		/// Bone transform relative to the parent bone.
		/// </summary>
		public DBTransform Transform;
		public Point Pivot;
	}
}
