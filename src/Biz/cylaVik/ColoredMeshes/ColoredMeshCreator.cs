/*
 * Builds one Unity Mesh from a ColoredMeshData by appending each submesh's vertices, per-vertex
 * colors and triangle indices into shared lists. CreateFrom walks the submeshes in order.
 * AddSubmesh shifts each submesh's indices by the number of vertices already collected, so they
 * stay valid in the merged buffers. Each submesh is flattened onto a single z plane that is
 * derived from its level.
 */
using System.Collections.Generic;
using UnityEngine;
using Biz.cylaVik.ColoredMeshes.Data;

// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes
{
    public static class ColoredMeshCreator
    {
        public static Mesh CreateFrom(ColoredMeshData coloredMeshData, float zDepth)
        {
            Mesh result = new Mesh();
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            List<Color> colors = new List<Color>();

            int numLevels = coloredMeshData.NumLevels;

            foreach (ColoredSubmeshData coloredSubmeshData in coloredMeshData.ColoredSubmeshDatas)
            {
                AddSubmesh(vertices, triangles, colors, coloredSubmeshData, zDepth, numLevels);
            }

            result.vertices = vertices.ToArray();
            result.triangles = triangles.ToArray();
            result.colors = colors.ToArray();

            return result;
        }

        private static void AddSubmesh(List<Vector3> vertices, List<int> triangles, List<Color> colors, ColoredSubmeshData coloredSubmeshData, float zDepth, int numLevels)
        {
            // Indices in a submesh are local to that submesh, so this offset makes them point at
            // its vertices in the merged list.
            int startIndex = vertices.Count;

            // Levels map to depth in reverse order: with numLevels 3 and zDepth 0.1, level 0 gets
            // z 0.2 and level 2 gets z 0.
            float z = zDepth*(numLevels - coloredSubmeshData.Level - 1);

            for (int i = 0; i < coloredSubmeshData.Vertices.Count; i++)
            {
                vertices.Add(new Vector3(coloredSubmeshData.Vertices[i].x, coloredSubmeshData.Vertices[i].y, z));
                colors.Add(coloredSubmeshData.Color);
            }

            for (int i = 0; i < coloredSubmeshData.Triangles.Count; i++)
            {
                triangles.Add(coloredSubmeshData.Triangles[i] + startIndex);
            }
        }
    }
}
