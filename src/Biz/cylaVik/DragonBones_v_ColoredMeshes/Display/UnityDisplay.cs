using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
	/// <summary>
	/// The Unity object standing for a part of an armature.
	/// </summary>
	public class UnityDisplay
	{
		public UnityDisplay(Transform unityTransform)
		{
			UnityTransform = unityTransform;
		}

		public Transform UnityTransform { get; private set; }
	}
}
