using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    /// <summary>
    /// Builds a ruler: a rounded body with a band along its lower edge and segment marks along its
    /// upper edge, every fifth one longer. The band and the marks can be recoloured afterwards.
    /// </summary>
    public static class RulerViewUtil
    {
        public static Color ColorBase = ColorUtil.FromHex("fee737");
        public static Color ColorSecond = ColorUtil.FromHex("f4cc14");
        public static Color ColorSegment = ColorUtil.FromHex("c79a0e");

        public static float Width = 7f;
        public static float Height = 1.4f;
        public static float Corner = 0.16f;
        public static float BandHeight = 0.36f;
        public static float SegmentsGap = 0.25f;
        public static float SegmentWidth = 0.06f;
        public static float SegmentHeight = 0.25f;
        public static float SegmentLongHeight = 0.45f;
        public static Vector3 ShadowOffset = new Vector3(0.1f, 0f);

        public static GameObject CreateRuler()
        {
            GameObject ruler = new GameObject("Ruler");
            Mesh mesh = MeshUtil.CreateMeshFrom(CreateRulerMeta(ColorSecond, ColorSegment));
            MeshUtil.ApplyMeshFor(mesh, ruler, CustomMaterials.OnlyVerticesColorMaterial);

            return ruler;
        }

        /// <summary>
        /// Rebuilds a ruler mesh with colorSecond for the band and colorSegment for the marks.
        /// </summary>
        public static void UpdrateRulerMesh(Mesh mesh, Color colorSecond, Color colorSegment)
        {
            MeshUtil.ApplyFor(mesh, CreateRulerMeta(colorSecond, colorSegment));
        }

        private static MeshUtil.MetaMesh CreateRulerMeta(Color colorSecond, Color colorSegment)
        {
            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();

            // SHADOW
            MeshUtil.AddRoundedRect(meta, ShadowOffset, Width, Height, Corner, Colors.ColorLightShadow);

            // FILL
            MeshUtil.AddRoundedRect(meta, Vector3.zero, Width, Height, Corner, ColorBase);
            MeshUtil.AddRoundedInBottomRect(meta, new Vector3(0f, -Height / 2 + BandHeight / 2), Width, BandHeight, Corner, colorSecond);

            // SEGMENTS
            // Marks start one gap in from the left end and stop one gap before the right end.
            int segmentsCount = (int)(Width / SegmentsGap) - 1;
            for (int i = 1; i <= segmentsCount; i++)
            {
                float height = i % 5 == 0 ? SegmentLongHeight : SegmentHeight;
                MeshUtil.AddRect(meta, new Vector3(-Width / 2 + SegmentsGap * i, Height / 2 - height / 2), SegmentWidth, height, colorSegment);
            }

            return meta;
        }
    }
}
