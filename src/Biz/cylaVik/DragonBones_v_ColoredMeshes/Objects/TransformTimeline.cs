using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	/// <summary>
	/// The key frames of one bone in one animation, in time order.
	/// </summary>
	public class TransformTimeline
	{
		public string Name;
		public List<TransformFrame> Frames = new List<TransformFrame>();
	}
}
