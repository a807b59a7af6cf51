/*
 * Builds the coloured meshes of a drag guide: a filled disc with a ring at the start, a bare ring
 * at the end, and a row of chevron arrows between two points. It also fades those arrows over
 * time. CreateGuideArrows fills a list the caller owns, with one mesh per arrow in start-to-end
 * order. AnimateGuideArrows must then be handed that same list on every frame so it can recolour
 * the arrows as a moving fade. The static fields hold the colour, spacing, shape and speed that
 * both methods use.
 */
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Velterel.Constants;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View.Utils
{
	public static class GuideViewUtil
	{
		public static Color ColorViolet = ColorUtil.FromHex("7471a4");
		/// <summary>
		/// Spacing between arrows in unscaled units. It is multiplied by the scale argument before
		/// the arrow count is worked out.
		/// </summary>
		public static float ArrowsGap = 0.8f;
		/// <summary>
		/// Chevron outline in unscaled local units, with its tip (point 0) at negative y, so an
		/// unrotated arrow points down. The arrow mesh reads these points by index, so their order
		/// matters.
		/// </summary>
		public static Vector2[] ArrowPoints = new Vector2[]
		{
			new Vector2(0f, -0.32f),
			new Vector2(-0.38f, 0.06f),
			new Vector2(-0.22f,  0.22f),
			new Vector2( 0f, 0f),
			new Vector2(0.22f,  0.22f),
			new Vector2(0.38f,  0.06f)
		};
		/// <summary>
		/// Arrow steps per second that the fade highlight advances in AnimateGuideArrows.
		/// </summary>
		public static float GuideAnimationSpeed = 10;

		public static GameObject CreateGuideStart(float radiusIn, float radiusOut, Color colorIn, Color colorOut)
		{
			var go = new GameObject("guide start");

			var metaMesh = new MeshUtil.MetaMesh();
			MeshUtil.AddCircle(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, radiusIn, colorIn, 0, 32);
			MeshUtil.AddRing(metaMesh, radiusIn, radiusOut, colorOut, 32);
			var mesh = MeshUtil.CreateMeshFrom(metaMesh);
			MeshUtil.ApplyMeshFor(mesh, go, 
				Constants.Materials.OnlyVerticesColorStencilInverse,
				false);

			return go;
		}

		public static GameObject CreateGuideEnd(float radiusIn, float radiusOut, Color colorOut)
		{
			var go = new GameObject("guide end");

			var metaMesh = new MeshUtil.MetaMesh();
			// The end marker is only the ring, with no inner disc, so its centre stays open.
			MeshUtil.AddRing(metaMesh, radiusIn, radiusOut, colorOut, 32);
			var mesh = MeshUtil.CreateMeshFrom(metaMesh);
			MeshUtil.ApplyMeshFor(mesh, go, 
				Constants.Materials.OnlyVerticesColorStencilInverse,
				false);
			return go;
		}

	    public static void CreateGuideArrows(Vector2 start, Vector2 end, float scale, Transform container, List<Mesh> arrowMeshes)
	    {
	        var rotation = end - start;
	        // Vector2.Angle is unsigned (0 to 180), so the sign comes from x. Leftward directions
	        // turn counter-clockwise and rightward ones turn clockwise. For example, (1,0) gives
	        // -90.
	        var angle = rotation.x < 0 ? Vector2.Angle(Vector2.up, rotation) : -Vector2.Angle(Vector2.up, rotation);
	        
	        // Truncated division. A length of 4 with scale 1 gives 4/0.8 = 5 arrows, and any
	        // length under one gap gives 0 arrows, so nothing is created.
	        var arrowsAmount = (int)(rotation.magnitude / (ArrowsGap * scale));
	        for (var i = 0; i < arrowsAmount; i++)
	        {
	            // t = (i+1)/(n+1) spaces the arrows evenly and keeps them off both endpoints. With
	            // n = 5 they sit at 1/6 through 5/6.
	            var position = Vector2.Lerp(start, end, (1 + i) * 1f / (arrowsAmount + 1));
	            
	            var go = new GameObject("arrow");
	            go.transform.SetParent(container, false);
	            go.transform.localPosition = position;
	            // The 180 degrees turns the downward chevron to point up, and the angle then turns
	            // it onto the direction. For (1,0) the rotation is 90, so the tip (0,-0.32) moves
	            // to (0.32,0).
	            go.transform.localRotation = Quaternion.Euler(0, 0, 180 + angle);
	            
	            var metaMesh = new MeshUtil.MetaMesh();
	            MeshUtil.AddTetragon(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
	                ArrowPoints[1] * scale, ArrowPoints[2] * scale, ArrowPoints[3] * scale, ArrowPoints[0] * scale,
	                ColorViolet);
	            MeshUtil.AddTetragonTo(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
	                ArrowPoints[4] * scale, ArrowPoints[5] * scale, ColorViolet);
	            var mesh = MeshUtil.CreateMeshFrom(metaMesh);
	            MeshUtil.ApplyMeshFor(mesh, go, CustomMaterials.OnlyVerticesColorMaterial, false);
	            
	            // The caller keeps these meshes for AnimateGuideArrows, and a list index matches
	            // the arrow's place from start to end.
	            arrowMeshes.Add(mesh);
	        }
	    }

	    public static void AnimateGuideArrows(List<Mesh> arrowMeshes)
	    {
	        for (var i = 0; i < arrowMeshes.Count; i++)
	        {
	            // shiftIndex cycles from 0 to Count-1. Subtracting 0.01 keeps the result of Repeat
	            // below Count, so the cast never reaches Count. With Count 5 at time 0.73, 7.3 mod
	            // 4.99 = 2.31, which gives 2.
	            var shiftIndex = (int)Mathf.Repeat(GuideAnimationSpeed * Time.time, arrowMeshes.Count - 0.01f);
	            var targetIndex = i - shiftIndex;
	            targetIndex = targetIndex < 0 ? targetIndex + arrowMeshes.Count : targetIndex;
	            // The arrow at shiftIndex gets alpha 1 and the following ones fade out, wrapping
	            // around; alpha never reaches 0. With Count 5 and shift 2, arrow 3 gets 0.8 and
	            // arrow 1 (target 4) gets 0.2. An empty list does nothing.
	            var alpha = 1f - targetIndex * 1f / arrowMeshes.Count;
	            var colorVertex = new Color(ColorViolet.r, ColorViolet.g, ColorViolet.b, alpha);
	            MeshUtil.ChangeVerticesColor(arrowMeshes[i], colorVertex);
	        }
	    }
	}
}
