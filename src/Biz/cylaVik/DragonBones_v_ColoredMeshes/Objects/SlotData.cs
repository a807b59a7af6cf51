using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	public class SlotData
	{
		public string Name;
		/// <summary>
		/// Name of the bone the slot is attached to.
		/// </summary>
		public string Parent;
		public float ZOrder;
		public List<DisplayData> DisplayDataList = new List<DisplayData>();
	}
}
