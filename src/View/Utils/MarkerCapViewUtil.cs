/*
 * Builds a marker cap as one vertex-colored mesh by appending shapes to a single
 * MeshUtil.MetaMesh. It draws a shadow copy shifted by shadowOffset, then the yellow body, a shine
 * stroke, and a darker mirrored stroke figure. Every call reads the public static fields for sizes
 * and colors, so changing one affects every cap created after that. The finished mesh goes onto a
 * new GameObject with a vertex-color material, and the object is returned with no parent at the
 * origin.
 */
using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    public static class MarkerCapViewUtil
    {
        /// <summary>
        /// Corner rounds the body's top. Corner2 is the thickness of the strip that closes the
        /// body's bottom edge.
        /// </summary>
        public static float Corner = 0.4f;
        public static float Corner2 = 0.08f;
        public static Color ColorBase    = ColorUtil.FromHex("fee737");
        public static Color ColorSecond  = ColorUtil.FromHex("f4cc14");
        public static Color ColorShine   = ColorUtil.FromHex("fff5a1");

        /// <summary>
        /// Width and Height give the full body size. The rounded rect and the bottom strip together
        /// span exactly Height.
        /// </summary>
        public static float Width = 1.74f;
        public static float Height = 1.96f;

        public static float HeightShine = 0.12f;
        public static float WidthShine = 0.98f;
        public static float YShine = 0.8f;
        public static float XShine = -0.5f;
        public static float CornerShine = 0.22f;

        public static float WidthAdd = 0.2f;
        public static float HeightAdd = 1.25f;
        public static float XAdd = -0.6f;
        public static float YAdd = 0.4f;
        public static float CornerAdd = 0.2f;

        /// <summary>
        /// Horizontal inset of the shadow-only strip under the body, measured from each side.
        /// </summary>
        public static float BottomXOffset = 0.4f;

        public static GameObject CreateMarkerCap(Vector3 shadowOffset)
        {
            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();

            // SHADOW

            MeshUtil.AddRoundedInTopRect(meta, new Vector3(shadowOffset.x, shadowOffset.y + Corner2 / 2), Width, Height - Corner2, Corner, Colors.ColorLightShadow);
            MeshUtil.AddLineHalfRounded(meta, new Vector3(shadowOffset.x + Width / 2 - Corner2, shadowOffset.y - Height / 2 + Corner2 / 2), new Vector3(shadowOffset.x - Width / 2 + Corner2, shadowOffset.y - Height / 2 + Corner2 / 2), Corner2, Colors.ColorLightShadow);
            // Only the shadow has this extra strip below the body. Its thickness is HeightShine
            // and its centre is HeightShine/2 under the bottom edge. At the defaults it spans x
            // ±0.47 and y -1.1 to -0.98.
            MeshUtil.AddLineHalfRounded(meta, new Vector3(shadowOffset.x + Width / 2 - BottomXOffset, shadowOffset.y - Height / 2 - HeightShine / 2), new Vector3(shadowOffset.x - Width / 2 + BottomXOffset, shadowOffset.y - Height / 2 - HeightShine / 2), HeightShine, Colors.ColorLightShadow);

            // FILL
            MeshUtil.AddRoundedInTopRect(meta, new Vector3(0, Corner2 / 2), Width, Height - Corner2, Corner, ColorBase);
            // The rect above is 1.88 tall and centred at y 0.04, so it covers -0.9 to 0.98. This
            // strip is centred at -0.94 and is 0.08 thick, so it covers -0.98 to -0.9. Together
            // they fill the full Height of 1.96.
            MeshUtil.AddLineHalfRounded(meta, new Vector3(Width / 2 - Corner2, -Height / 2 + Corner2 / 2), new Vector3(-Width / 2 + Corner2, -Height / 2 + Corner2 / 2), Corner2, ColorBase);
            // SHINE

            MeshUtil.AddLine(meta, new Vector3(XShine, YShine), new Vector3(XShine + WidthShine, YShine), HeightShine, ColorShine, false, 12);
            // The radius is half the line thickness, so this piece matches the width of the shine
            // line at its starting point.
            MeshUtil.AddCorner(meta, new Vector3(XShine, YShine), 0, 180, HeightShine / 2, 6, ColorShine);
            // The arc centre sits CornerShine below the line's end, at (0.48, 0.58) by default.
            // That puts the line's end at (0.48, 0.8) on the arc's radius.
            MeshUtil.AddArc(meta, new Vector3(XShine + WidthShine, YShine - CornerShine), 45, 90, CornerShine, HeightShine, ColorShine, 6, true, false, 8);
            // A dot of radius HeightShine/2, placed CornerShine to the right of the arc centre, at
            // (0.70, 0.58) by default.
            MeshUtil.AddCircle(meta, new Vector2(XShine + WidthShine + CornerShine, YShine - CornerShine), HeightShine / 2, ColorShine);

            // ADD

            MeshUtil.AddCorner(meta, new Vector3(XAdd, YAdd), -90, 90, WidthAdd / 2, 6, ColorSecond);
            MeshUtil.AddCorner(meta, new Vector3(-XAdd, YAdd), -90, 90, WidthAdd / 2, 6, ColorSecond);
            MeshUtil.AddLine(meta, new Vector3(XAdd, YAdd), new Vector3(XAdd, YAdd - HeightAdd), WidthAdd, ColorSecond, false, 12);
            MeshUtil.AddLine(meta, new Vector3(-XAdd, YAdd), new Vector3(-XAdd, YAdd - HeightAdd), WidthAdd, ColorSecond, false, 12);
            // Centre (-0.4, -0.85) with radius 0.2. The 180° point (-0.6, -0.85) is the end of the
            // left vertical. The 270° point (-0.4, -1.05) is the start of the bottom line.
            MeshUtil.AddArc(meta, new Vector3(XAdd + CornerAdd, YAdd - HeightAdd), 180, 270, CornerAdd, WidthAdd, ColorSecond, 6, true, false, 8);
            MeshUtil.AddArc(meta, new Vector3(-XAdd - CornerAdd, YAdd - HeightAdd), 270, 360, CornerAdd, WidthAdd, ColorSecond, 6, true, false, 8);
            // Joins the lowest points of the two arcs at y = -1.05, from x -0.4 to 0.4.
            MeshUtil.AddLine(meta, new Vector3(XAdd + CornerAdd, YAdd - HeightAdd - CornerAdd), new Vector3(-XAdd - CornerAdd, YAdd - HeightAdd - CornerAdd), WidthAdd, ColorSecond, false, 12);

            GameObject cap = new GameObject("Marker cap");
            // Every shape has to be in meta before this point, because later Add calls do not
            // reach the built Mesh.
            Mesh mesh = MeshUtil.CreateMeshFrom(meta);
            MeshUtil.ApplyMeshFor(mesh, cap, CustomMaterials.OnlyVerticesColorMaterial);

            return cap;
        }
    }
}
