using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using Com.Viperstudio.Geom;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures
{
	/// <summary>
	/// A bone is a GameObject nested under its parent bone's, so Unity composes the hierarchy. Its
	/// pose is the setup pose (Origin) plus the offset the animation blends into TransformTween;
	/// the animated pivot (TweenPivot) moves its slots' displays, not its child bones.
	/// </summary>
	public class Bone
	{
		public Bone(string name, DBTransform origin, Transform unityTransform)
		{
			Name = name;
			Origin = origin;
			UnityTransform = unityTransform;
			TransformTween = new DBTransform();
			TweenPivot = new Point();
			Slots = new List<Slot>();
		}

		public string Name { get; private set; }
		public DBTransform Origin { get; private set; }
		public DBTransform TransformTween { get; set; }
		public Point TweenPivot { get; set; }
		public Transform UnityTransform { get; private set; }
		public List<Slot> Slots { get; private set; }

		public void ChangeDisplay(int displayIndex)
		{
			foreach(Slot slot in Slots)
			{
				slot.ChangeDisplay(displayIndex);
			}
		}

		/// <summary>
		/// Skeleton y points down and Unity's up, so y and the angle change sign. Unity's Transform
		/// has no skew; the rotation is taken from SkewX.
		/// </summary>
		public void UpdateDisplay(float scale)
		{
			float x = Origin.X + TransformTween.X;
			float y = Origin.Y + TransformTween.Y;
			float skewX = Origin.SkewX + TransformTween.SkewX;
			UnityTransform.localPosition = new Vector3(x * scale, -y * scale, 0);
			UnityTransform.localRotation = Quaternion.Euler(0, 0, -skewX * Mathf.Rad2Deg);
			UnityTransform.localScale = new Vector3(Origin.ScaleX + TransformTween.ScaleX, Origin.ScaleY + TransformTween.ScaleY, 1);
			foreach(Slot slot in Slots)
			{
				Transform container = slot.ContainerDisplay.UnityTransform;
				container.localPosition = new Vector3(-TweenPivot.X * scale, TweenPivot.Y * scale, container.localPosition.z);
			}
		}
	}
}
