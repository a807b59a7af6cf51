/*
 * Holds the armatures parsed from one skeleton file and finds one by name.
 */
using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class SkeletonData
	{
		public string Name;
		public List<ArmatureData> ArmatureDataList = new List<ArmatureData>();

		/// <summary>
		/// Null for an unknown name.
		/// </summary>
		public ArmatureData GetArmatureData(string name)
		{
			// Linear search that returns the first match, so with duplicate names the earlier
			// armature wins.
			foreach(ArmatureData armatureData in ArmatureDataList)
			{
				if(armatureData.Name == name)
				{
					return armatureData;
				}
			}
			return null;
		}
	}
}
