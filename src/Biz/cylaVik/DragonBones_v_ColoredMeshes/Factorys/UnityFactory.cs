using System.Collections.Generic;
using System.IO;
using Biz.cylaVik.ColoredMeshes;
using Biz.cylaVik.ColoredMeshes.Data;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Factorys
{
	/// <summary>
	/// Builds armatures from added skeleton data, with displays made of coloured meshes.
	/// </summary>
	public class UnityFactory
	{
		/// <summary>
		/// Mesh atlas file under pathToMeshes when no atlas name is given; it takes the place of
		/// the texture atlas, under the same base name.
		/// </summary>
		public const string DefaultAtlasName = "texture";
		/// <summary>
		/// Depth between the levels inside one mesh.
		/// </summary>
		private const float LevelDepth = 0.001f;
		/// <summary>
		/// Depth between slots; later slots are nearer the camera. Larger than a mesh's levels take.
		/// </summary>
		private const float SlotDepth = 0.01f;
		/// <summary>
		/// Unity's built-in "UI" layer.
		/// </summary>
		private const int UILayer = 5;

		private readonly Dictionary<string, SkeletonData> _skeletonDataDic = new Dictionary<string, SkeletonData>();

		public void AddSkeletonData(SkeletonData skeletonData, string name)
		{
			_skeletonDataDic[name] = skeletonData;
		}

		/// <summary>
		/// Loads the mesh atlas Resources/&lt;pathToMeshes&gt;&lt;atlasName&gt; (a ColoredMeshAtlasData as
		/// JSON) and builds the armature with a mesh for each image display, found by name.
		/// </summary>
		/// <param name="scale">Multiplies positions and meshes.</param>
		/// <param name="isUILayer">Puts every object on the UI layer.</param>
		public Armature BuildMeshedArmature(string skeletonName, string armatureName, string pathToMeshes, string atlasName, float scale, bool isUILayer)
		{
			SkeletonData skeletonData = _skeletonDataDic[skeletonName];
			TextAsset atlasFile = Resources.Load<TextAsset>(pathToMeshes + (string.IsNullOrEmpty(atlasName) ? DefaultAtlasName : atlasName));
			var rawAtlas = Com.Norbenia.Utils.Json.Deserialize(new StringReader(atlasFile.text)) as Dictionary<string, object>;
			ColoredMeshAtlasData atlas = new ColoredMeshAtlasData(rawAtlas);

			Armature armature = BuildArmature(skeletonData, armatureName, atlas, scale);
			if(isUILayer)
			{
				foreach(Transform child in armature.Display.UnityTransform.GetComponentsInChildren<Transform>(true))
				{
					child.gameObject.layer = UILayer;
				}
			}
			return armature;
		}

		private Armature BuildArmature(SkeletonData skeletonData, string armatureName, ColoredMeshAtlasData atlas, float scale)
		{
			ArmatureData armatureData = skeletonData.GetArmatureData(armatureName);
			GameObject root = new GameObject(armatureData.Name);
			Armature armature = new Armature(armatureData.Name, new UnityDisplay(root.transform), scale);
			armature.Animation.AnimationDataList = armatureData.AnimationDataList;

			foreach(BoneData boneData in armatureData.BoneDataList)
			{
				GameObject boneObject = new GameObject(boneData.Name);
				Bone parent = boneData.Parent == null ? null : armature.GetBone(boneData.Parent);
				boneObject.transform.SetParent(parent == null ? root.transform : parent.UnityTransform, false);
				armature.Bones.Add(new Bone(boneData.Name, boneData.Transform, boneObject.transform));
			}

			for(int i = 0; i < armatureData.SlotDataList.Count; i++)
			{
				SlotData slotData = armatureData.SlotDataList[i];
				Bone bone = armature.GetBone(slotData.Parent);
				GameObject container = new GameObject(slotData.Name);
				container.transform.SetParent(bone.UnityTransform, false);
				container.transform.localPosition = new Vector3(0, 0, -i * SlotDepth);

				List<ISlotDisplay> slotDisplays = new List<ISlotDisplay>();
				foreach(DisplayData displayData in slotData.DisplayDataList)
				{
					ISlotDisplay slotDisplay = displayData.Type == DisplayData.ARMATURE
						? new SlotDisplay(BuildArmature(skeletonData, displayData.Name, atlas, scale))
						: BuildMeshDisplay(atlas.GetColoredMeshData(displayData.Name), scale);
					Transform displayTransform = slotDisplay.UnityTransform;
					displayTransform.SetParent(container.transform, false);
					displayTransform.localPosition = new Vector3(displayData.Transform.X * scale, -displayData.Transform.Y * scale, 0);
					displayTransform.localRotation = Quaternion.Euler(0, 0, -displayData.Transform.SkewX * Mathf.Rad2Deg);
					displayTransform.localScale = new Vector3(displayData.Transform.ScaleX, displayData.Transform.ScaleY, 1);
					slotDisplays.Add(slotDisplay);
				}

				Slot slot = new Slot(slotData.Name, new ContainerDisplay(container.transform, slotDisplays));
				slot.ChangeDisplay(0);
				armature.Slots.Add(slot);
				bone.Slots.Add(slot);
			}

			// Shows the setup pose until an animation moves the bones.
			armature.UpdateDisplays();
			return armature;
		}

		private static SlotDisplay BuildMeshDisplay(ColoredMeshData coloredMeshData, float scale)
		{
			Mesh mesh = ColoredMeshCreator.CreateFrom(coloredMeshData, LevelDepth);
			if(scale != 1)
			{
				Vector3[] vertices = mesh.vertices;
				for(int i = 0; i < vertices.Length; i++)
				{
					vertices[i] = new Vector3(vertices[i].x * scale, vertices[i].y * scale, vertices[i].z);
				}
				mesh.vertices = vertices;
			}
			mesh.RecalculateBounds();

			GameObject displayObject = new GameObject(coloredMeshData.Name);
			displayObject.AddComponent<MeshFilter>().sharedMesh = mesh;
			displayObject.AddComponent<MeshRenderer>().sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;
			return new SlotDisplay(displayObject.transform, coloredMeshData, mesh);
		}
	}
}
