using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes
{
	/// <summary>
	/// A place on a bone that shows one of its displays, or none.
	/// </summary>
	public class Slot
	{
		public Slot(string name, ContainerDisplay containerDisplay)
		{
			Name = name;
			ContainerDisplay = containerDisplay;
		}

		public string Name { get; private set; }
		public ContainerDisplay ContainerDisplay { get; private set; }

		/// <summary>
		/// Shows the display at displayIndex and hides the others; -1 hides all.
		/// </summary>
		public void ChangeDisplay(int displayIndex)
		{
			for(int i = 0; i < ContainerDisplay.SlotDisplays.Count; i++)
			{
				ContainerDisplay.SlotDisplays[i].UnityTransform.gameObject.SetActive(i == displayIndex);
			}
		}

		public void ChangeBaseColor(Color color)
		{
			foreach(ISlotDisplay slotDisplay in ContainerDisplay.SlotDisplays)
			{
				slotDisplay.ChangeBaseColor(color);
			}
		}
	}
}
