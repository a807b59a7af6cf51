/*
 * Builds a two-colored eraser as one vertex-colored mesh by appending shapes to a
 * MeshUtil.MetaMesh. A full rounded shadow goes first. Then two halves are added, each rounded
 * only on its outer side so they meet straight at x = 0. Each half gets a shine stroke along its
 * top, and the two strokes mirror each other. Sizes and colors come from the public static fields,
 * and the mesh is returned on a new "Rubber" GameObject.
 */
using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    public static class RubberViewUtil
    {
        public static float Width = 2.1f;
        public static float Height = 1.5f;
        public static float Corner = 0.3f;

        public static Color ColorFirst = ColorUtil.FromHex("e34d1a");
        public static Color ColorSecond = ColorUtil.FromHex("2e3192");
        public static Color ColorShineFirst = ColorUtil.FromHex("e77347");
        public static Color ColorShineSecond = ColorUtil.FromHex("585da6");

        /// <summary>
        /// ShineHeight is the stroke thickness. ShineGap is how far the stroke stays inside the top
        /// edge and away from the centre seam.
        /// </summary>
        public static float ShineHeight = 0.08f;
        public static float ShineGap = 0.14f;

        public static GameObject CreateRubber(Vector3 shadowOffset)
        {
            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();

            // SHADOW
            MeshUtil.AddRoundedRect(meta, shadowOffset, Width, Height, Corner, Colors.ColorLightShadow);

            // FILL
            MeshUtil.AddRoundedInLeftRect(meta, new Vector3(-Width / 4, 0), Width / 2, Height, Corner, ColorFirst);
            MeshUtil.AddRoundedInRightRect(meta, new Vector3(Width / 4, 0), Width / 2, Height, Corner, ColorSecond);

            // FIRST SHINE
            MeshUtil.AddArc(meta, new Vector3(-Width / 2 + Corner, Height / 2 - Corner), 90, 180, Corner - ShineGap, ShineHeight, ColorShineFirst, 6, false, true, 6);
            // It runs at y 0.61 (0.45 + 0.16), the arc's 90° point, and stops ShineGap short of
            // the seam at x -0.14.
            MeshUtil.AddLine(meta, new Vector3(-Width / 2 + Corner, Height / 2 - ShineGap), new Vector3(-ShineGap, Height / 2 - ShineGap), ShineHeight, ColorShineFirst);
            // The radius is half the stroke thickness, so the piece matches the stroke at its
            // inner end.
            MeshUtil.AddCorner(meta, new Vector3(-ShineGap, Height / 2 - ShineGap), 180, 360, ShineHeight / 2, 6, ColorShineFirst);

            // SECOND SHINE
            MeshUtil.AddArc(meta, new Vector3(Width / 2 - Corner, Height / 2 - Corner), 0, 90, Corner - ShineGap, ShineHeight, ColorShineSecond, 6, true, false, 6);
            MeshUtil.AddLine(meta, new Vector3(Width / 2 - Corner, Height / 2 - ShineGap), new Vector3(ShineGap, Height / 2 - ShineGap), ShineHeight, ColorShineSecond);
            MeshUtil.AddCorner(meta, new Vector3(ShineGap, Height / 2 - ShineGap), 0, 180, ShineHeight / 2, 6, ColorShineSecond);

            GameObject rubber = new GameObject("Rubber");
            Mesh mesh = MeshUtil.CreateMeshFrom(meta);
            MeshUtil.ApplyMeshFor(mesh, rubber, CustomMaterials.OnlyVerticesColorMaterial);

            return rubber;
        }
    }
}
