/*
 * Builds a pencil as one vertex-colored mesh in two caller-chosen colors, appending shapes to a
 * MeshUtil.MetaMesh. First it adds a shadow of the tip and body shifted by shadowOffset. Then it
 * adds the body in colorSecond, the tip in colorBase, a central colorBase band and two thin
 * colorSecond stripes. The public static fields set all sizes, and the result is returned on a new
 * "Pencil" GameObject.
 */
using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    public static class PencilViewUtil
    {
        public static float Corner = 0.12f;
        public static float CornerEnd = 0.16f;
        public static float Width = 0.88f;
        public static float Width2 = 0.9f;
        public static float Height = 4f;
        /// <summary>
        /// BaseEnds is the height of each body end that the central band leaves uncovered.
        /// </summary>
        public static float BaseEnds = 0.64f;
        public static float LinesGap = 1.16f;
        public static float LinesHeight = 0.12f;
        public static float HeightEnd = 0.65f;

        public static GameObject CreatePencil(Color colorBase, Color colorSecond, Vector3 shadowOffset)
        {
            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();

            //SHADOW

            MeshUtil.AddTriangleWithRoundedTop(meta, new Vector3(shadowOffset.x, shadowOffset.y + Height / 2 - Corner + HeightEnd / 2), Width, HeightEnd, CornerEnd, Colors.ColorLightShadow);
            // Height - Corner, centred at -Corner/2, spans -2 to 1.88 by default. This leaves the
            // top Corner of the body to the tip's shadow.
            MeshUtil.AddRoundedInBottomRect(meta, new Vector3(shadowOffset.x, shadowOffset.y - Corner / 2), Width, Height - Corner, Corner, Colors.ColorLightShadow);

            //FILL

            MeshUtil.AddRoundedRect(meta, Vector3.zero, Width, Height, Corner, colorSecond);
            MeshUtil.AddTriangleWithRoundedTop(meta, new Vector3(0, Height / 2 - Corner + HeightEnd / 2), Width, HeightEnd, CornerEnd, colorBase);
            MeshUtil.AddRoundedRect(meta, Vector3.zero, Width, Height, Corner, colorSecond);
            // Width2 (0.9) is slightly wider than Width (0.88). The height 4 - 1.28 = 2.72 covers
            // y -1.36 to 1.36, leaving 0.64 at each end in colorSecond.
            MeshUtil.AddRect(meta, Vector3.zero, Width2, Height - 2 * BaseEnds, colorBase);
            // The stripes sit at y ±1.16 and are 0.12 tall (1.10–1.22), inside the band.
            MeshUtil.AddRect(meta, new Vector3(0, LinesGap), Width2, LinesHeight, colorSecond);
            MeshUtil.AddRect(meta, new Vector3(0, -LinesGap), Width2, LinesHeight, colorSecond);

            GameObject pencil = new GameObject("Pencil");
            Mesh mesh = MeshUtil.CreateMeshFrom(meta);
            MeshUtil.ApplyMeshFor(mesh, pencil, CustomMaterials.OnlyVerticesColorMaterial);

            return pencil;
        }
    }
}
