/*
 * Switches the whole scene between the Normal and Fluo coloring. SwitchTo records the new state
 * and then pushes it, in order, to the background, things and easter-egg managers and to the
 * robots manager's letters. It then shows or hides per-robot specific slots and finally recolors
 * per-robot coloring slots. Each of those steps reads CurrentState, which is why the state is set
 * first. The constructor only sets Normal and applies nothing, so the visuals follow the state
 * only after the first SwitchTo.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using System.Collections.Generic;
using Velterel.View.RobotsConstants;

namespace Velterel.View.RobotsManagers
{
	public class ColoringSwitcher
	{
		public enum State { Normal, Fluo }

		#region Constructor

		public ColoringSwitcher(BackgroundManager backgroundManager, ThingsManager thingsManager, EasterEggManager easterEggManager, RobotsManager robotsManager, List<Armature> robotsArmatures)
		{
			CurrentState = State.Normal;
			_backgroundManager = backgroundManager;
			_thingsManager = thingsManager;
			_easterEggManager = easterEggManager;
			_robotsManager = robotsManager;
			_robotsArmatures = robotsArmatures;
		}

		#endregion

		#region State and Interaction

		public State CurrentState { get; private set; }

		public void SwitchTo(State state)
		{
			CurrentState = state;
			SwitchManagers();
			SwitchRobotsSpecificSlots();
			SwitchRobotsColoringSlots();
		}

		public void Switch()
		{
			SwitchTo(CurrentState == State.Fluo ? State.Normal : State.Fluo);
		}

		private void SwitchManagers()
		{
			_backgroundManager.SwitchColors(CurrentState);
			_thingsManager.SwitchColors(CurrentState);
			_easterEggManager.SwitchColors(CurrentState);
			_robotsManager.SwitchLetters(CurrentState);
		}

		private void SwitchRobotsSpecificSlots()
		{
			// For each robot name, normal slots are visible only in Normal and fluo slots only in
			// Fluo. Disabled slots are hidden again on every switch, whatever the state.
			foreach (var robot in _robotsArmatures)
			{
				var normalSlots = RobotsValues.SpecificSlot.GetNormalSpecificSlotsFor(robot.Name);
				var fluoSlots = RobotsValues.SpecificSlot.GetFluoSpecificSlotsFor(robot.Name);
				var disabledSlots = RobotsValues.SpecificSlot.GetDisabledSpecificSlotsFor(robot.Name);
				SwitchRobotsSpecificSlots(normalSlots, robot, CurrentState == State.Normal);
				SwitchRobotsSpecificSlots(fluoSlots, robot, CurrentState == State.Fluo);
				SwitchRobotsSpecificSlots(disabledSlots, robot, false);
			}
		}

		private void SwitchRobotsSpecificSlots(List<RobotsValues.SpecificSlot> specificSlots, Armature armature, bool isActive)
		{
			foreach (var specificSlot in specificSlots)
			{
				var slot = GetSlot(armature, specificSlot);
				// Visibility is toggled on the game object of the slot's display container, not
				// through the slot itself.
				slot.ContainerDisplay.UnityTransform.gameObject.SetActive(isActive);
			}
		}

		private void SwitchRobotsColoringSlots()
		{
			foreach (var robot in _robotsArmatures)
			{
				var coloringSlots = RobotsValues.ColoringSlot.GetColoringSlotsFor(robot.Name);
				SwitchRobotsColoringSlots(coloringSlots, robot);
			}
		}

		private void SwitchRobotsColoringSlots(List<RobotsValues.ColoringSlot> coloringSlots, Armature armature)
		{
			foreach (var coloringSlot in coloringSlots)
			{
				// Coloring slots are found through the same GetSlot lookup as the specific slots,
				// via their SpecificSlot.
				var slot = GetSlot(armature, coloringSlot.SpecificSlot);
				slot.ChangeBaseColor(CurrentState == State.Normal ? coloringSlot.ColorNormal : coloringSlot.ColorFluo);
			}
		}

		/// <summary>
		/// Resolves the slot in four cases, depending on which names are empty. With neither name
		/// set, it is a plain slot on the armature. With only SlotWithChildArmatureName set, the
		/// slot is in that slot's child armature at Index. With only SlotRootName set, the slot is
		/// in the root slot's child armature at Index. With both set, Index picks the root's child
		/// armature and the nested armature is always display 0.
		/// </summary>
		private Slot GetSlot(Armature armature, RobotsValues.SpecificSlot specificSlot)
		{
			if (string.IsNullOrEmpty(specificSlot.SlotRootName))
			{
				if (string.IsNullOrEmpty(specificSlot.SlotWithChildArmatureName))
				{
					return armature.GetSlot(specificSlot.SlotName);
				}
				return armature.GetSlot(specificSlot.SlotWithChildArmatureName).ContainerDisplay.SlotDisplays[specificSlot.Index].ChildArmature.GetSlot(specificSlot.SlotName);
			}

			var slotRootChild = armature.GetSlot(specificSlot.SlotRootName).ContainerDisplay.SlotDisplays[specificSlot.Index].ChildArmature;

			if (string.IsNullOrEmpty(specificSlot.SlotWithChildArmatureName))
			{
				return slotRootChild.GetSlot(specificSlot.SlotName);
			}
			return slotRootChild.GetSlot(specificSlot.SlotWithChildArmatureName).ContainerDisplay.SlotDisplays[0].ChildArmature.GetSlot(specificSlot.SlotName);
		}

		#endregion

		private List<Armature> _robotsArmatures;
		private BackgroundManager _backgroundManager;
		private ThingsManager _thingsManager;
		private EasterEggManager _easterEggManager;
		private RobotsManager _robotsManager;
	}
}
