using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
	/// <summary>
	/// A slot's object; it holds the slot's displays as children, one of them active at a time.
	/// </summary>
	public class ContainerDisplay : UnityDisplay
	{
		public ContainerDisplay(Transform unityTransform, List<ISlotDisplay> slotDisplays) : base(unityTransform)
		{
			SlotDisplays = slotDisplays;
		}

		public List<ISlotDisplay> SlotDisplays { get; private set; }
	}
}
