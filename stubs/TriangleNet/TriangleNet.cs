// Stand-in for the Triangle.NET triangulation library that src/TextureParsingTester.cs calls. No
// registry serves it; this is a small working replacement that triangulates each ring given to the
// input geometry (a simple polygon) by ear clipping.
using System;
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class InputGeometry
    {
        internal readonly List<List<Point>> Rings = new List<List<Point>>();

        /// <summary>
        /// The boundary argument is ignored in this stub, whereas Triangle.NET keeps it as the
        /// marker of the ring's segments.
        /// </summary>
        public void AddRing(IEnumerable<Point> points, int boundary)
        {
            Rings.Add(new List<Point>(points));
        }
    }
}

namespace TriangleNet.Data
{
    public class Vertex
    {
        public float x;
        public float y;
    }

    public class Triangle
    {
        internal readonly Vertex[] Vertices = new Vertex[3];

        public Vertex GetVertex(int index)
        {
            return Vertices[index];
        }
    }
}

namespace TriangleNet
{
    using TriangleNet.Data;
    using TriangleNet.Geometry;

    public class Mesh
    {
        public Dictionary<int, Triangle> triangles = new Dictionary<int, Triangle>();

        /// <summary>
        /// Each ring is ear-clipped on its own in this stub, so one ring never cuts a hole in
        /// another and the triangles need not be Delaunay, unlike Triangle.NET, which triangulates
        /// all the input together.
        /// </summary>
        public void Triangulate(InputGeometry geometry)
        {
            triangles.Clear();
            foreach (List<Point> ring in geometry.Rings)
            {
                ClipEars(ring);
            }
        }

        private void ClipEars(List<Point> ring)
        {
            var points = new List<Point>(ring);
            if (points.Count > 3 && Same(points[0], points[points.Count - 1]))
            {
                points.RemoveAt(points.Count - 1);
            }
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Point a = points[i], b = points[(i + 1) % points.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            if (area < 0)
            {
                points.Reverse();
            }
            while (points.Count > 3)
            {
                int ear = -1;
                for (int i = 0; i < points.Count && ear < 0; i++)
                {
                    if (IsEar(points, i))
                    {
                        ear = i;
                    }
                }
                // A ring that crosses itself has no ear left: take the first corner and go on.
                if (ear < 0)
                {
                    ear = 0;
                }
                Add(points[(ear + points.Count - 1) % points.Count], points[ear], points[(ear + 1) % points.Count]);
                points.RemoveAt(ear);
            }
            if (points.Count == 3)
            {
                Add(points[0], points[1], points[2]);
            }
        }

        private static bool IsEar(List<Point> points, int i)
        {
            Point a = points[(i + points.Count - 1) % points.Count], b = points[i], c = points[(i + 1) % points.Count];
            if (Cross(a, b, c) <= 0)
            {
                return false;
            }
            foreach (Point p in points)
            {
                if (p != a && p != b && p != c && !Same(p, a) && !Same(p, b) && !Same(p, c)
                    && Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static double Cross(Point a, Point b, Point c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        private static bool Same(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) < 1e-9 && Math.Abs(a.Y - b.Y) < 1e-9;
        }

        private void Add(Point a, Point b, Point c)
        {
            var triangle = new Triangle();
            triangle.Vertices[0] = new Vertex { x = (float)a.X, y = (float)a.Y };
            triangle.Vertices[1] = new Vertex { x = (float)b.X, y = (float)b.Y };
            triangle.Vertices[2] = new Vertex { x = (float)c.X, y = (float)c.Y };
            triangles.Add(triangles.Count, triangle);
        }
    }
}
