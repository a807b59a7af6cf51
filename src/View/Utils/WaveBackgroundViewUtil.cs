using Velterel.Constants;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    /// <summary>
    /// Builds the full-screen background of horizontal wavy stripes, far behind the content
    /// (local z Z).
    /// </summary>
    public static class WaveBackgroundViewUtil
    {
        public static Color ColorBase = ColorUtil.FromHex("90eff1");
        public static Color ColorWave = ColorUtil.FromHex("84e4e8");

        public static float WavesGap = 1.2f;
        public static float WaveThick = 0.5f;
        public static float WaveAmplitude = 0.15f;
        public static float WaveLength = 2.4f;
        public static int SegmentsPerWave = 12;
        public static float Z = 100f;

        public static GameObject CreateWaveBackground(Transform parent)
        {
            GameObject background = new GameObject("Wave background");
            background.transform.SetParent(parent, false);
            background.transform.localPosition = new Vector3(0f, 0f, Z);

            MeshUtil.MetaMesh meta = new MeshUtil.MetaMesh();
            // One wave length of margin on each side, so the stripes also cover wider screens.
            float halfWidth = ViewValues.ViewWidthHalf + WaveLength;
            MeshUtil.AddRect(meta, Vector3.zero, halfWidth * 2f, ViewValues.ViewHeight, ColorBase);
            for (float y = -ViewValues.ViewHeightHalf; y <= ViewValues.ViewHeightHalf; y += WavesGap)
            {
                AddWave(meta, y, halfWidth);
            }

            Mesh mesh = MeshUtil.CreateMeshFrom(meta);
            MeshUtil.ApplyMeshFor(mesh, background, CustomMaterials.OnlyVerticesColorMaterial);

            return background;
        }

        /// <summary>
        /// One stripe of thickness WaveThick along y = centreY + WaveAmplitude * sin, as a strip of
        /// quads from -halfWidth to halfWidth.
        /// </summary>
        private static void AddWave(MeshUtil.MetaMesh meta, float centreY, float halfWidth)
        {
            float step = WaveLength / SegmentsPerWave;
            MeshUtil.AddTetragon(meta, WavePoint(-halfWidth, centreY, -1f), WavePoint(-halfWidth, centreY, 1f),
                WavePoint(-halfWidth + step, centreY, 1f), WavePoint(-halfWidth + step, centreY, -1f), ColorWave);
            for (float x = -halfWidth + step * 2f; x <= halfWidth + step / 2f; x += step)
            {
                MeshUtil.AddTetragonTo(meta, WavePoint(x, centreY, 1f), WavePoint(x, centreY, -1f), ColorWave);
            }
        }

        private static Vector3 WavePoint(float x, float centreY, float side)
        {
            float y = centreY + WaveAmplitude * Mathf.Sin(x / WaveLength * 2f * Mathf.PI) + side * WaveThick / 2f;
            return new Vector3(x, y);
        }
    }
}
