/*
 * Builds a marker as one vertex-colored mesh. It has a body, a red top band, a tapered tip and a
 * slanted nib. Shapes are appended to a MeshUtil.MetaMesh, first as a shadow pass shifted by
 * shadowOffset, then in fill colors. The nib's corner points are computed once and reused for both
 * the shadow and the fill. The public static fields set every size and color, and the mesh is
 * returned on a new "Marker" GameObject.
 */
using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    public static class MarkerViewUtil
    {
        public static float Corner = 0.4f;
        /// <summary>
        /// Corner rounds the body's bottom and Corner2 rounds the top band. Corner2 is also the
        /// thickness of the nib's slanted strip. Corner3 is the thickness of the strip on the tip's
        /// top.
        /// </summary>
        public static float Corner2 = 0.1f;
        public static float Corner3 = 0.2f;
        public static Color ColorBase = ColorUtil.FromHex("fee737");
        public static Color ColorSecond = ColorUtil.FromHex("e34d1a");
        public static Color ColorThird = ColorUtil.FromHex("feb940");
        public static Color ColorShine = ColorUtil.FromHex("fed287");

        /// <summary>
        /// Width is the body, Width2 the tip's base, Width3 the tip's top and Width4 the nib.
        /// Height is the body with its band, Height2 the band, Height3 the tip, and Height4/Height5
        /// the nib's left and right heights.
        /// </summary>
        public static float Width = 1.7f;
        public static float Width2 = 1.26f;
        public static float Width3 = 1.04f;
        public static float Width4 = 0.64f;
        public static float Height = 3.16f;
        public static float Height2 = 0.54f;
        public static float Height3 = 1.02f;
        public static float Height4 = 0.5f;
        public static float Height5 = 0.42f;
        public static float HeightShine = 0.12f;
        public static float WidthShine = 0.7f;
        public static float YShine = 2.44f;

        public static GameObject CreateMarker(Vector3 shadowOffset)
        {
            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();

            // SHADOW

            MeshUtil.AddRoundedInBottomRect(meta, new Vector3(shadowOffset.x, shadowOffset.y - Height2 /2), Width, Height - Height2, Corner, Colors.ColorLightShadow);
            // With the defaults, the body rect above spans y -1.58 to 1.04 and this band spans
            // 1.04 to 1.58. Together they cover exactly Height (3.16).
            MeshUtil.AddRoundedInTopRect(meta, new Vector3(shadowOffset.x, shadowOffset.y + Height / 2 - Height2 / 2), Width, Height2, Corner2, Colors.ColorLightShadow);
            // Centred at 2.50 with a thickness of 0.2, so it fills 2.40 to 2.60. The tetragon
            // below ends at 2.40, so the tip reaches Height/2 + Height3.
            MeshUtil.AddLineHalfRounded(meta, new Vector3(shadowOffset.x - Width3 / 2 + Corner3, shadowOffset.y + Height / 2 + Height3 - Corner3 / 2), new Vector3(shadowOffset.x + Width3 / 2 - Corner3, shadowOffset.y + Height / 2 + Height3 - Corner3 / 2), Corner3, Colors.ColorLightShadow, 6);
            MeshUtil.AddTetragon(meta, new Vector3(shadowOffset.x - Width2 / 2, shadowOffset.y + Height / 2), new Vector3(shadowOffset.x - Width3 / 2, shadowOffset.y + Height / 2 + Height3 - Corner3), new Vector3(shadowOffset.x + Width3 / 2, shadowOffset.y + Height / 2 + Height3 - Corner3), new Vector3(shadowOffset.x + Width2 / 2, shadowOffset.y + Height / 2), Colors.ColorLightShadow);

            // BASE SHADOW

            Vector3 basePoint1 = new Vector3(-Width4 / 2, Height / 2 + Height3);
            // Corner2 is taken off here because the rounded strip of that thickness is added on
            // top of the slanted edge.
            Vector3 basePoint2 = new Vector3(-Width4 / 2, Height / 2 + Height3 + Height4 - Corner2);
            Vector3 basePoint3 = new Vector3(Width4 / 2, Height / 2 + Height3 + Height5 - Corner2);
            Vector3 basePoint4 = new Vector3(-basePoint1.x, basePoint1.y);

            // basePoint2 and basePoint3 must differ, or line2Width becomes zero and the divisions
            // below fail. At the defaults line2 is (0.64, -0.08).
            Vector3 line2 = basePoint3 - basePoint2;
            // Rotating line2 by +90° gives an upward normal, about (0.124, 0.992) by default.
            Vector3 basePerpendiculatToLine2 = new Vector3(-line2.y, line2.x).normalized;
            float line2Width = line2.magnitude;
            MeshUtil.AddTetragon(meta, basePoint1 + shadowOffset, basePoint2 + shadowOffset, basePoint3 + shadowOffset, basePoint4 + shadowOffset, Colors.ColorLightShadow);
            // Each endpoint moves Corner2/2 along the normal and Corner2 along the edge toward the
            // other end. This places the strip on the slanted edge inside the nib's width.
            MeshUtil.AddLineHalfRounded(meta, basePoint2 + shadowOffset + basePerpendiculatToLine2 * Corner2 / 2f + line2 * Corner2 / line2Width, basePoint3 + shadowOffset + basePerpendiculatToLine2 * Corner2 / 2f - line2 * Corner2 / line2Width, Corner2, Colors.ColorLightShadow);

            // BASE

            MeshUtil.AddTetragon(meta, basePoint1, basePoint2, basePoint3, basePoint4, ColorBase);
            MeshUtil.AddLineHalfRounded(meta, basePoint2 + basePerpendiculatToLine2 * Corner2 / 2f + line2 * Corner2 / line2Width, basePoint3 + basePerpendiculatToLine2 * Corner2 / 2f - line2 * Corner2 / line2Width, Corner2, ColorBase);

            // FILL

            MeshUtil.AddRoundedInBottomRect(meta, new Vector3(0, -Height2 / 2), Width, Height - Height2, Corner, ColorBase);
            MeshUtil.AddRoundedInTopRect(meta, new Vector3(0, Height / 2 - Height2 / 2), Width, Height2, Corner2, ColorSecond);
            MeshUtil.AddLineHalfRounded(meta, new Vector3(-Width3 / 2 + Corner3, Height / 2 + Height3 - Corner3 / 2), new Vector3(Width3 / 2 - Corner3, Height / 2 + Height3 - Corner3 / 2), Corner3, ColorThird, 6);
            MeshUtil.AddTetragon(meta, new Vector3(-Width2 / 2, Height / 2), new Vector3(-Width3 / 2, Height / 2 + Height3 - Corner3), new Vector3(Width3 / 2, Height / 2 + Height3 - Corner3), new Vector3(Width2 / 2, Height / 2), ColorThird);

            // SHINE

            MeshUtil.AddLine(meta, new Vector3(-WidthShine / 2, YShine), new Vector3(WidthShine / 2, YShine), HeightShine, ColorShine, true, 12);

            GameObject pencil = new GameObject("Marker");
            Mesh mesh = MeshUtil.CreateMeshFrom(meta);
            MeshUtil.ApplyMeshFor(mesh, pencil, CustomMaterials.OnlyVerticesColorMaterial);

            return pencil;
        }
    }
}
