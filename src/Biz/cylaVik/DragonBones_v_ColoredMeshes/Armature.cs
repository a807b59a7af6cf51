using System;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes
{
	/// <summary>
	/// A skeleton built by UnityFactory: bones, the slots on them, and the animation that moves
	/// the bones. Display is its root object.
	/// </summary>
	public class Armature
	{
		private readonly float _scale;

		public Armature(string name, UnityDisplay display, float scale)
		{
			Name = name;
			Display = display;
			_scale = scale;
			Bones = new List<Bone>();
			Slots = new List<Slot>();
			Animation = new Animation.Animation(this);
		}

		public string Name { get; private set; }
		public UnityDisplay Display { get; private set; }
		public Animation.Animation Animation { get; private set; }
		/// <summary>
		/// Parents come before their children.
		/// </summary>
		public List<Bone> Bones { get; private set; }
		/// <summary>
		/// In draw order.
		/// </summary>
		public List<Slot> Slots { get; private set; }

		/// <summary>
		/// Null for an unknown name.
		/// </summary>
		public Slot GetSlot(string name)
		{
			return Slots.Find(slot => slot.Name == name);
		}

		public Bone GetBone(string name)
		{
			return Bones.Find(bone => bone.Name == name);
		}

		/// <summary>
		/// Advances a playing animation, then moves the bones' objects and the child armatures.
		/// </summary>
		public void AdvanceTime(float passedTime)
		{
			if(Animation.IsPlaying)
			{
				Animation.AdvanceTime(passedTime);
			}
			UpdateDisplays();
			foreach(Slot slot in Slots)
			{
				foreach(ISlotDisplay slotDisplay in slot.ContainerDisplay.SlotDisplays)
				{
					if(slotDisplay.IsChildArmature)
					{
						slotDisplay.ChildArmature.AdvanceTime(passedTime);
					}
				}
			}
		}

		/// <summary>
		/// Shows the first frame of the animation at once, stopped: a later GotoAndPlay or Play
		/// starts it.
		/// </summary>
		public void GoFirstFrame(string animationName)
		{
			Animation.GotoAndPlay(animationName, 0);
			Animation.AdvanceTime(0);
			Animation.Stop();
			UpdateDisplays();
			foreach(Slot slot in Slots)
			{
				foreach(ISlotDisplay slotDisplay in slot.ContainerDisplay.SlotDisplays)
				{
					if(slotDisplay.IsChildArmature)
					{
						slotDisplay.ChildArmature.GoFirstFrame(animationName);
					}
				}
			}
		}

		public void ChangeBaseColor(Color color)
		{
			foreach(Slot slot in Slots)
			{
				slot.ChangeBaseColor(color);
			}
		}

		/// <summary>
		/// Bounds of the shown meshes in the space of Display.UnityTransform.
		/// </summary>
		public Bounds GetLocalBounds()
		{
			return GetBounds(Display.UnityTransform);
		}

		/// <summary>
		/// Bounds of the shown meshes in world space.
		/// </summary>
		public Bounds GetWorldBounds()
		{
			return GetBounds(null);
		}

		public void UpdateDisplays()
		{
			foreach(Bone bone in Bones)
			{
				bone.UpdateDisplay(_scale);
			}
		}

		/// <summary>
		/// Takes the corners of each shown mesh's bounds up through the transforms into space (the
		/// world when null). Zero bounds at the origin when no mesh is shown.
		/// </summary>
		private Bounds GetBounds(Transform space)
		{
			Bounds? result = null;
			foreach(MeshFilter filter in Display.UnityTransform.GetComponentsInChildren<MeshFilter>())
			{
				if(filter.sharedMesh == null)
				{
					continue;
				}
				Bounds meshBounds = filter.sharedMesh.bounds;
				for(int corner = 0; corner < 8; corner++)
				{
					Vector3 point = new Vector3(
						(corner & 1) == 0 ? meshBounds.min.x : meshBounds.max.x,
						(corner & 2) == 0 ? meshBounds.min.y : meshBounds.max.y,
						(corner & 4) == 0 ? meshBounds.min.z : meshBounds.max.z);
					for(Transform t = filter.transform; t != null && t != space; t = t.parent)
					{
						point = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, point);
					}
					if(result == null)
					{
						result = new Bounds(point, Vector3.zero);
					}
					else
					{
						Bounds bounds = result.Value;
						bounds.Encapsulate(point);
						result = bounds;
					}
				}
			}
			return result ?? new Bounds(Vector3.zero, Vector3.zero);
		}
	}
}
