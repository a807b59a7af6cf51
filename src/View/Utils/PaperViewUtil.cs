/*
 * Builds a sheet of paper with rounded corners and a column of keyhole-shaped holes along its left
 * edge. It writes vertices and triangle indices straight into two lists instead of using a
 * MetaMesh. CreatePaperMeshImpl runs three passes in a fixed order. The first pass uses literal
 * indices 0–7, so it must run on empty lists, and the later MeshUtil helpers append to the same
 * lists. One color is applied to the whole mesh at the end. CreatePaper places that mesh on a
 * parented GameObject at the given z and rotation, always in the static Color.
 */
using System.Collections.Generic;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Utils
{
    public static class PaperViewUtil
    {
        public static Color Color = ColorUtil.FromHex("dcf2fd");

        /// <summary>
        /// With the defaults the sheet spans x -5 to 5 and y -5.7 to 5.7.
        /// </summary>
        public static float HalfWidth = 5;
        public static float HalfHeight = 5.7f;
        public static float CornersRadius = 0.8f;
        public static float HolesRadius = 0.25f;
        public static float HolesHeight = 0.25f;
        /// <summary>
        /// HolesGapY is the vertical pitch between holes and must be above zero, since AddHoles
        /// divides by it.
        /// </summary>
        public static float HolesGapY = 0.8f;

        public static int SegmentsPerCorner = 6;
        public static int SegmentsPerHalfHole = 6;
        

        public static GameObject CreatePaper(Transform parent, float z, float rotationZ)
        {
            GameObject paper = new GameObject("Paper");
            paper.transform.SetParent(parent, false);
            paper.transform.localPosition = new Vector3(0, 0, z);
            paper.transform.localRotation = Quaternion.Euler(0, 0, rotationZ);

            // This always uses the static Color. Use CreatePaperMesh for another color.
            Mesh paperMesh = CreatePaperMeshImpl(Color);
            MeshUtil.ApplyMeshFor(paperMesh, paper, CustomMaterials.OnlyVerticesColorMaterial);

            return paper;
        }

        public static Mesh CreatePaperMesh(Color color)
        {
            return CreatePaperMeshImpl(color);
        }

        static Mesh CreatePaperMeshImpl(Color color)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();

            // This order is required. AddBaseContour's hard-coded indices assume its vertices
            // start at index 0.
            AddBaseContour(vertices, triangles);
            AddCorners(vertices, triangles);
            AddHoles(vertices, triangles);

            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            // The color is applied only after every pass, so all vertices share one color.
            MeshUtil.ChangeVerticesColor(mesh, color);

            return mesh;
        }

        static void AddBaseContour(List<Vector3> vertices, List<int> triangles)
        {
            // Vertices 0–7 outline the sheet, with notches left where the corners and the left
            // strip go. At the defaults: 0 (-4.2,-5.7), 1 (-4.2,5.7), 2 (4.2,5.7), 3 (4.2,4.9), 4
            // (5,4.9), 5 (5,-4.9), 6 (4.2,-4.9), 7 (4.2,-5.7).
            vertices.Add(new Vector3(-HalfWidth + CornersRadius, -HalfHeight));
            vertices.Add(new Vector3(-HalfWidth + CornersRadius, HalfHeight));
            vertices.Add(new Vector3(HalfWidth - CornersRadius, HalfHeight));
            vertices.Add(new Vector3(HalfWidth - CornersRadius, HalfHeight - CornersRadius));
            vertices.Add(new Vector3(HalfWidth, HalfHeight - CornersRadius));
            vertices.Add(new Vector3(HalfWidth, -HalfHeight + CornersRadius));
            vertices.Add(new Vector3(HalfWidth - CornersRadius, -HalfHeight + CornersRadius));
            vertices.Add(new Vector3(HalfWidth - CornersRadius, -HalfHeight));

            // The first two triangles fill the central rect from x -4.2 to 4.2 at full height. The
            // last two fill the right strip from x 4.2 to 5 and y -4.9 to 4.9. Each is listed
            // clockwise, which Unity treats as front-facing. The left strip is left for AddHoles.
            int[] newTriangles =
            {
                0,
                1,
                2,
                0,
                2,
                7,

                6,
                3,
                4,
                6,
                4,
                5
            };
            triangles.AddRange(newTriangles);
        }

        static void AddCorners(List<Vector3> vertices, List<int> triangles)
        {
            // Each corner is centred CornersRadius in from both edges, filling the square notch of
            // that size. The angle ranges differ per corner and must stay paired with their
            // centres.
            MeshUtil.AddCorner(vertices, triangles, -HalfWidth + CornersRadius, HalfHeight - CornersRadius, 0, 0, 90, CornersRadius, SegmentsPerCorner);
            MeshUtil.AddCorner(vertices, triangles, HalfWidth - CornersRadius, HalfHeight - CornersRadius, 0, 270, 360, CornersRadius, SegmentsPerCorner);
            MeshUtil.AddCorner(vertices, triangles, HalfWidth - CornersRadius, -HalfHeight + CornersRadius, 0, 180, 270, CornersRadius, SegmentsPerCorner);
            MeshUtil.AddCorner(vertices, triangles, -HalfWidth + CornersRadius, -HalfHeight + CornersRadius, 0, 90, 180, CornersRadius, SegmentsPerCorner);
        }

        static void AddHoles(List<Vector3> vertices, List<int> triangles)
        {
            // At the defaults: the area is (5.7-0.8)*2 = 9.8, the count is (int)(9.8/0.8) = 12
            // after truncation, and offsetY = (9.8-9.6)/2 = 0.1.
            float holesAreaHeight = (HalfHeight - CornersRadius) * 2;
            int holesCount = (int)(holesAreaHeight / HolesGapY);
            float offsetY = (holesAreaHeight - holesCount * HolesGapY) / 2;

            // These two strips fill the left column's leftover offsetY at the top and bottom: y
            // 4.8–4.9 and -4.9 to -4.8 by default. If no hole fits, offsetY is half the area and
            // the strips meet.
            MeshUtil.AddLine(vertices, triangles, new Vector3(-HalfWidth + CornersRadius / 2, HalfHeight - CornersRadius - offsetY), new Vector3(-HalfWidth + CornersRadius / 2, HalfHeight - CornersRadius), CornersRadius);
            MeshUtil.AddLine(vertices, triangles, new Vector3(-HalfWidth + CornersRadius / 2, -HalfHeight + CornersRadius), new Vector3(-HalfWidth + CornersRadius / 2, -HalfHeight + CornersRadius + offsetY), CornersRadius);

            for (int i = 0; i < holesCount; i++)
            {
                // Hole i covers y from 4.8-0.8i down to 0.8 lower. Hole 11 ends at -4.8, which
                // meets the bottom strip.
                AddHole(vertices, triangles, HalfHeight - CornersRadius - offsetY - HolesGapY * i);
            }
        }

        /// <summary>
        /// Fills one HolesGapY-tall cell of the left column, from x -HalfWidth to -HalfWidth +
        /// CornersRadius, around an opening. The opening is a circle of radius HolesRadius centred
        /// at (-HalfWidth + CornersRadius - HolesRadius, y - HolesGapY/2), which is -4.45 by
        /// default. A HolesHeight-tall slot joins the circle to the left edge.
        /// </summary>
        static void AddHole(List<Vector3> vertices, List<int> triangles, float y)
        {
            // The top block runs from the edge to x -4.7 and from y down to y - 0.275. The slot
            // below it is 0.25 tall.
            Vector2 offset1 = new Vector2(-HalfWidth, y - (HolesGapY - HolesHeight) / 2);
            Vector2 offset2 = new Vector2(-HalfWidth, y);
            Vector2 offset3 = new Vector2(-HalfWidth + CornersRadius - HolesRadius * 2, y);
            Vector2 offset4 = new Vector2(-HalfWidth + CornersRadius - HolesRadius * 2, y - (HolesGapY - HolesHeight) / 2);

            MeshUtil.AddTetragon(vertices, triangles, offset1, offset2, offset3, offset4);

            // Each step passes only two new points to AddTetragonTo, so it builds on the vertices
            // already in the list. The loop must follow the AddTetragon call directly.
            for (int i = 1; i <= SegmentsPerHalfHole; i++)
            {
                float angle = Mathf.PI + i * (Mathf.PI / SegmentsPerHalfHole);
                // Angles run from π to 2π. The cos term moves x from -4.7 to -4.2, reaching the
                // central rect's edge when i = SegmentsPerHalfHole.
                offset3 = new Vector2(-HalfWidth + CornersRadius + HolesRadius * (Mathf.Cos(angle) - 1), y);
                // sin is negative here, so the lower edge traces the top of the circle. At i=3
                // (1.5π) it is y - 0.15, at i=6 it is y - 0.4.
                offset4 = new Vector2(-HalfWidth + CornersRadius + HolesRadius * (Mathf.Cos(angle) - 1), y - HolesGapY / 2 - HolesRadius * Mathf.Sin(angle));
                MeshUtil.AddTetragonTo(vertices, triangles, offset3, offset4);
            }

            // This repeats the top block as a mirror image for the lower half of the cell, from y
            // - HolesGapY up to the slot's bottom.
            offset1 = new Vector2(-HalfWidth, y - HolesGapY);
            offset2 = new Vector2(-HalfWidth, y - HolesGapY + (HolesGapY - HolesHeight) / 2);
            offset3 = new Vector2(-HalfWidth + CornersRadius - HolesRadius * 2, y - HolesGapY + (HolesGapY - HolesHeight) / 2);
            offset4 = new Vector2(-HalfWidth + CornersRadius - HolesRadius * 2, y - HolesGapY);

            MeshUtil.AddTetragon(vertices, triangles, offset1, offset2, offset3, offset4);

            for (int i = 1; i <= SegmentsPerHalfHole; i++)
            {
                float angle = Mathf.PI + i * (Mathf.PI / SegmentsPerHalfHole);
                // Here the upper edge traces the bottom of the circle, which is the mirror of the
                // loop above.
                offset3 = new Vector2(-HalfWidth + CornersRadius + HolesRadius * (Mathf.Cos(angle) - 1), y - HolesGapY / 2 + HolesRadius * Mathf.Sin(angle));
                offset4 = new Vector2(-HalfWidth + CornersRadius + HolesRadius * (Mathf.Cos(angle) - 1), y - HolesGapY);
                MeshUtil.AddTetragonTo(vertices, triangles, offset3, offset4);
            }
        }
    }
}
