/*
 * Turns a list of Unity meshes into a ColoredMeshData, the reverse of ColoredMeshCreator. Each
 * mesh becomes one submesh. Its color comes from its first vertex, and the caller's LevelFromZ
 * delegate turns that vertex's z into a level. The x and y positions and the triangle indices are
 * copied unchanged, and z is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using Biz.cylaVik.ColoredMeshes.Data;

// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes
{
    public static class ColoredMeshSerializer
    {
        public static ColoredMeshData CreateFrom(List<Mesh> submeshes, string name, LevelFromZ levelFromZ, int numLevels)
        {
            List<ColoredSubmeshData> coloredSubmeshDatas = new List<ColoredSubmeshData>();

            foreach (Mesh submesh in submeshes)
            {
                // Only the first vertex's color and z are read, so every vertex in the submesh
                // takes that color and level. A mesh with an empty colors or vertices array throws
                // here.
                Color color = submesh.colors[0];
                int level = levelFromZ(submesh.vertices[0].z);

                List<Vector2> vertices = new List<Vector2>();
                for (int i = 0; i < submesh.vertices.Length; i++)
                {
                    vertices.Add(new Vector2(submesh.vertices[i].x, submesh.vertices[i].y));
                }

                List<int> triangles = new List<int>();
                for (int i = 0; i < submesh.triangles.Length; i++)
                {
                    triangles.Add(submesh.triangles[i]);
                }

                coloredSubmeshDatas.Add(new ColoredSubmeshData(color, vertices, triangles, level));
            }

            return new ColoredMeshData(name, numLevels, coloredSubmeshDatas);
        }

        /// <summary>
        /// The caller supplies this to turn a vertex z coordinate back into a level index.
        /// </summary>
        public delegate int LevelFromZ(float z);
    }
}
