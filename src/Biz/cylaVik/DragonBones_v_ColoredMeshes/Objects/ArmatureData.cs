using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class ArmatureData
	{
		public string Name;
		/// <summary>
		/// Parents come before their children.
		/// </summary>
		public List<BoneData> BoneDataList = new List<BoneData>();
		/// <summary>
		/// In draw order: later slots are drawn in front.
		/// </summary>
		public List<SlotData> SlotDataList = new List<SlotData>();
		public List<AnimationData> AnimationDataList = new List<AnimationData>();
	}
}
