/*
 * Helpers that create child objects for a stencil-masked shape: a mask object drawn from a given
 * mesh, and quads sized to that mask's bounds used as a paintable fill and as a stencil clear.
 */
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.BonusNameUtils
{
	public static class BonusNameUtil
	{
		public static GameObject CreateMaskObject(Mesh mesh, Transform parent,  string name, float localZ,float localRotationZ, Color color)
		{
			var maskObject = new GameObject(name+" Mask");
			maskObject.transform.SetParent(parent, false);
			maskObject.transform.localPosition = new Vector3(0f, 0f, localZ);
			maskObject.transform.localRotation = Quaternion.Euler(0f, 0f, localRotationZ);
			
			MeshUtil.ChangeVerticesColor(mesh, color);
			MeshUtil.ApplyMeshFor(mesh, maskObject, Materials.StencilMask, false);
			
			return maskObject;
		}

		public static GameObject CreateFillMeshAndObject(out Mesh mesh, Transform parent, string name, float localZ, float localRotationZ, Bounds bounds)
		{
			var sizeFill = new Vector2(bounds.size.x, bounds.size.y);
			// The offset is the bounds centre as a fraction of the size plus 0.5, with y flipped;
			// a centre at the origin gives (0.5, 0.5), and centre x 2 with width 10 gives x 0.7.
			var offsetFill = new Vector2(bounds.center.x / bounds.size.x + 0.5f, -bounds.center.y / bounds.size.y + 0.5f);

			var fillObject = new GameObject(name+" Fill");

			fillObject.transform.SetParent(parent, false);
			fillObject.transform.localPosition = new Vector3(0f, 0f, localZ);
			fillObject.transform.localRotation = Quaternion.Euler(0f, 0f, localRotationZ);

			mesh = MeshUtil.CreateQuadMesh(sizeFill, offsetFill);
			// Clear vertex colour keeps the fill invisible until it is painted.
			MeshUtil.ChangeVerticesColor(mesh, Color.clear);

			MeshUtil.ApplyMeshFor(mesh, fillObject, Materials.OnlyVerticesColorStencil, false);
			
			return fillObject;
		}

		public static void CreateStencilClearMeshAndObject(Transform parent, string name, float localZ, float localRotationZ, Bounds bounds)
		{
			Mesh mesh;
			// The stencil clear is an ordinary fill quad renamed; its mesh is not kept.
			var fillObject = CreateFillMeshAndObject(out mesh, parent, name, localZ, localRotationZ, bounds);
			fillObject.name = name+" stencil clear";
		}
	}
}
