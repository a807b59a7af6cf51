/*
 * Builds the static backdrop under one root transform: three full-width solid bands stacked to
 * fill the view height, plus one mesh holding three staggered rows of white star shapes. The four
 * meshes are kept in fields so SwitchColors can later recolor them for the Normal or Fluo state
 * without building anything new. CreateBackgrounds must run first, because it is the only place
 * those fields are assigned. All pieces share the vertex-color-only material and differ only in
 * depth.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.RobotsManagers
{
	public class BackgroundManager
	{
		#region Constructor

		public BackgroundManager(Transform transformRoot)
		{
			_transformRoot = transformRoot;
		}

		#endregion

		#region Interaction

		public void CreateBackgrounds()
		{
			CreateRects();
			CreateStars();
		}

		public void SwitchColors(ColoringSwitcher.State state)
		{
			switch (state)
			{
				case ColoringSwitcher.State.Normal:
					SwitchColorsToNormal();
					break;
				case ColoringSwitcher.State.Fluo:
					SwitchColorsToFluo();
					break;
			}
		}

		#endregion

		#region Create rects

		private void CreateRects()
		{
			// All three bands are built with the pivot at the top centre. The top band starts
			// at the top edge and its height runs downward from there.
			_meshTop = CreateRect("Background Top", 0.66f, ViewValues.ViewHeightHalf, 100f);
			// Heights are fractions of the view height H. The top band (0.66) runs from +0.5H down
			// to -0.16H, the center band (0.1) from -0.16H to -0.26H, and the bottom band (0.24)
			// from -0.26H to -0.5H. Together they tile the full height (0.66 + 0.1 + 0.24 = 1), so
			// changing one factor means moving the next band's y to match.
			_meshCenter = CreateRect("Background Center", 0.1f, -ViewValues.ViewHeight * 0.16f, 98f);
			_meshBottom = CreateRect("Background Bottom", 0.24f, -ViewValues.ViewHeight * 0.26f, 98f);
		}

		private Mesh CreateRect(string name, float heightFactor, float y, float z)
		{
			var mesh = MeshUtil.CreateQuadMesh(new Vector2(ViewValues.ViewWidth, ViewValues.ViewHeight * heightFactor), new Vector2(0.5f, 1f));
			var gameObject = new GameObject(name);
			MeshUtil.ApplyMeshFor(mesh, gameObject, CustomMaterials.OnlyVerticesColorMaterial);
			gameObject.transform.SetParent(_transformRoot, false);
			gameObject.transform.localPosition = new Vector3(0f, y, z);
			return mesh;
		}

		#endregion

		#region Create stars

		private void CreateStars()
		{
			var metaMesh = new MeshUtil.MetaMesh();
			// The row holds one star per whole StarsGapX in the view width plus one, and it is
			// centred on x = 0. For a width of 20: 20 / 3.66 = 5.46, truncated to 5, so 6 stars.
			// Then firstStarX = -5 × 3.66 / 2 = -9.15, and the last star lands at +9.15.
			var starsInLine = 1 + (int)(ViewValues.ViewWidth / StarsGapX);
			var firstStarX = -(starsInLine - 1) * StarsGapX / 2f;

			for (int line = 0; line < 3; line++)
			{
				for (int i = 0; i < starsInLine; i++)
				{
					var x = firstStarX + i * StarsGapX + (line % 2) * StarsGapX / 2f;
					var y = ViewValues.ViewHeightHalf - line * StarsGapY;
					CreateStar(metaMesh, x, y);
				}
			}
			var gameObject = new GameObject("Background Stars");
			_meshStars = new Mesh();
			MeshUtil.ApplyFor(_meshStars, metaMesh);
			MeshUtil.ApplyMeshFor(_meshStars, gameObject, CustomMaterials.OnlyVerticesColorMaterial);
			gameObject.transform.SetParent(_transformRoot, false);
			// A z of 99 puts the stars between the top band (z 100) and the center and bottom
			// bands (z 98).
			gameObject.transform.localPosition = new Vector3(0f, 0f, 99f);
		}

		private void CreateStar(MeshUtil.MetaMesh metaMesh, float starX, float starY)
		{
			var offset = new Vector2(starX, starY);

			MeshUtil.AddCircle(metaMesh, new Vector2(0f, 0.74f) + offset, 0.17f, Color.white);
			MeshUtil.AddCircle(metaMesh, new Vector2(0.74f, 0.2f) + offset, 0.17f, Color.white);
			MeshUtil.AddCircle(metaMesh, new Vector2(-0.74f, 0.2f) + offset, 0.17f, Color.white);
			MeshUtil.AddCircle(metaMesh, new Vector2(0.47f, -0.7f) + offset, 0.17f, Color.white);
			MeshUtil.AddCircle(metaMesh, new Vector2(-0.47f, -0.7f) + offset, 0.17f, Color.white);

			// Only the points with x ≤ 0 for B and C, and x ≥ 0 for F to K, are written out. D, E
			// and L to P copy y and negate x, so the outline is symmetric about x = 0, and editing
			// one point also moves its mirror.
			var B = new Vector2(-0.36f, 0.4f);
			var C = new Vector2(-0.16f, 0.8f);
			var D = new Vector2(-C.x, C.y);
			var E = new Vector2(-B.x, B.y);
			var F = new Vector2(0.74f, 0.37f);
			var G = new Vector2(0.85f, 0.07f);
			var H = new Vector2(0.55f, -0.23f);
			var I = new Vector2(0.62f, -0.66f);
			var J = new Vector2(0.34f, -0.82f);
			var K = new Vector2(0f, -0.65f);
			var L = new Vector2(-J.x, J.y);
			var M = new Vector2(-I.x, I.y);
			var N = new Vector2(-H.x, H.y);
			var O = new Vector2(-G.x, G.y);
			var P = new Vector2(-F.x, F.y);

			MeshUtil.AddTetragon(metaMesh, C + offset, D + offset, E + offset, B + offset);
			MeshUtil.AddTetragonTo(metaMesh.Vertices, metaMesh.Triangles, K + offset, N + offset);
			MeshUtil.AddTetragonTo(metaMesh.Vertices, metaMesh.Triangles, L + offset, M + offset);
			MeshUtil.AddTetragon(metaMesh, N + offset, O + offset, P + offset, B + offset);
			MeshUtil.AddTetragon(metaMesh, E + offset, F + offset, G + offset, H + offset);
			MeshUtil.AddTetragon(metaMesh, H + offset, I + offset, J + offset, K + offset);
			MeshUtil.AddTriangle(metaMesh, Color.white, E + offset, H + offset, K + offset);
		}

		#endregion

		#region Colors

		private void SwitchColorsToNormal()
		{
			MeshUtil.ChangeVerticesColor(_meshTop, ColorTopNormal);
			MeshUtil.ChangeVerticesColor(_meshCenter, ColorCenterNormal);
			MeshUtil.ChangeVerticesColor(_meshBottom, ColorBottomNormal);
			MeshUtil.ChangeVerticesColor(_meshStars, ColorStarsNormal);
		}

		private void SwitchColorsToFluo()
		{
			MeshUtil.ChangeVerticesColor(_meshTop, ColorTopFluo);
			MeshUtil.ChangeVerticesColor(_meshCenter, ColorCenterFluo);
			MeshUtil.ChangeVerticesColor(_meshBottom, ColorBottomFluo);
			MeshUtil.ChangeVerticesColor(_meshStars, ColorStarsFluo);
		}

		#endregion

		private Transform _transformRoot;
		private Mesh _meshTop;
		private Mesh _meshCenter;
		private Mesh _meshBottom;
		private Mesh _meshStars;

		/// <summary>
		/// Each color comes from a six-digit hex string with alpha 255. The Fluo star color uses
		/// the same hex as the Fluo center band.
		/// </summary>
		private static Color ColorTopNormal = ColorUtil.FromHex("62e390", 255);
		private static Color ColorCenterNormal = ColorUtil.FromHex("95ecb5", 255);
		private static Color ColorBottomNormal = ColorUtil.FromHex("2bd968", 255);
		private static Color ColorStarsNormal = ColorUtil.FromHex("a0e781", 255);
		private static Color ColorTopFluo = ColorUtil.FromHex("13007d", 255);
		private static Color ColorCenterFluo = ColorUtil.FromHex("2701b0", 255);
		private static Color ColorBottomFluo = ColorUtil.FromHex("00003e", 255);
		private static Color ColorStarsFluo = ColorUtil.FromHex("2701b0", 255);
		private static float StarsGapX = 3.66f;
		private static float StarsGapY = 2.74f;
	}
}
