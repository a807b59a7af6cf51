using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class AnimationData
	{
		public string Name;
		/// <summary>
		/// Seconds of one play at scale 1.
		/// </summary>
		public float Duration;
		/// <summary>
		/// Seconds; negative means the player's default.
		/// </summary>
		public float FadeInTime;
		/// <summary>
		/// Stretches the duration: 2 plays at half speed. Negative means 1.
		/// </summary>
		public float Scale;
		/// <summary>
		/// Number of plays; 0 or less repeats forever.
		/// </summary>
		public int Loop;
		/// <summary>
		/// One timeline per animated bone, keyed by bone name.
		/// </summary>
		public Dictionary<string, TransformTimeline> Timelines = new Dictionary<string, TransformTimeline>();
	}
}
