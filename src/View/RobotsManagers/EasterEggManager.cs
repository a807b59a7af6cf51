/*
 * Builds the touchable switch used to toggle coloring. Two copies of the same rounded-rect widget,
 * one per state, are placed at the same spot, and each gets a BoxCollider2D and a TouchDispatcher
 * wired to the one callback. SwitchColors activates only the copy that matches the state; before
 * its first call, both copies stay active.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.RobotsManagers
{
	public class EasterEggManager
	{
		#region Constructor

		public EasterEggManager(Transform transformRoot)
		{
			_transformRoot = transformRoot;
		}

		#endregion

		#region Interaction

		public void CreateEasterEgg(System.Action<object> onEasterEggSwitchTouched)
		{
			CreateSwitch(onEasterEggSwitchTouched);
		}

		public void SwitchColors(ColoringSwitcher.State state)
		{
			_switcherNormal.SetActive(state == ColoringSwitcher.State.Normal);
			_switcherFluo.SetActive(state == ColoringSwitcher.State.Fluo);
		}

		#endregion

		#region Create switch

		private void CreateSwitch(System.Action<object> onEasterEggSwitchTouched)
		{
			_switcherNormal = CreateSwitchWith(ColorUtil.FromHex("c6eff1", 255), ColorUtil.FromHex("e3f7f6", 255), true, onEasterEggSwitchTouched);
			_switcherFluo = CreateSwitchWith(ColorUtil.FromHex("260dff", 255), ColorUtil.FromHex("645eff", 255), false, onEasterEggSwitchTouched);
		}

		private GameObject CreateSwitchWith(Color colorBase, Color colorButtons, bool hasShadow, System.Action<object> onEasterEggSwitchTouched)
		{
			var metaMesh = new MeshUtil.MetaMesh();
			var mesh = new Mesh();
			var gameObject = new GameObject("EasterEgg");
			if (hasShadow)
			{
				// Only the Normal copy gets this shadow. It is added before the base rect and
				// offset 0.22 down, so it shows below the base's lower edge.
				MeshUtil.AddRoundedRect(metaMesh, new Vector3(0f, -0.22f), 1.3f, 2.8f, 0.25f, Colors.ColorLightShadow);
			}
			MeshUtil.AddRoundedRect(metaMesh, Vector3.zero, 1.3f, 2.8f, 0.25f, colorBase);
			// The two button rects sit 0.6 above and 0.6 below the centre, shifted 0.2 to the
			// left.
			MeshUtil.AddRoundedRect(metaMesh, new Vector3(-0.2f, 0.6f), 1f, 0.67f, 0.25f, colorButtons);
			MeshUtil.AddRoundedRect(metaMesh, new Vector3(-0.2f, -0.6f), 1f, 0.67f, 0.25f, colorButtons);
			MeshUtil.ApplyFor(mesh, metaMesh);
			MeshUtil.ApplyMeshFor(mesh, gameObject, CustomMaterials.OnlyVerticesColorMaterial);
			gameObject.transform.SetParent(_transformRoot, false);
			// The switch is placed 0.3 in from the left edge and 2.45 below the top edge, at z 80.
			gameObject.transform.localPosition = new Vector3(-ViewValues.ViewWidthHalf + 0.3f, ViewValues.ViewHeightHalf - 2.45f, 80f);
			gameObject.AddComponent<BoxCollider2D>();
			var touchDispatcher = gameObject.AddComponent<TouchDispatcher>();
			touchDispatcher.OnTouched = onEasterEggSwitchTouched;
			return gameObject;
		}

		#endregion

		private Transform _transformRoot;
		private GameObject _switcherNormal;
		private GameObject _switcherFluo;
	}
}
