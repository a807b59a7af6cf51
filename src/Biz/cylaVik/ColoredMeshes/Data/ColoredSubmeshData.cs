/*
 * Holds one flat, single-colored piece of a mesh: 2D vertex positions, triangle indices local to
 * those vertices, a color and a level. The dictionary constructor and ToRawData mirror each other
 * over the short keys in JsonConstValues. Color is stored as four 0–255 bytes and each vertex as
 * an x/y object. The constructor parses every value through ToString, so it accepts whatever boxed
 * number types the JSON reader returns.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes.Data
{
    public class ColoredSubmeshData
    {
        public ColoredSubmeshData(Color color, List<Vector2> vertices, List<int> triangles, int level)
        {
            Color = color;
            Vertices = vertices;
            Triangles = triangles;
            Level = level;
        }

        public ColoredSubmeshData(Dictionary<string, object> rawData)
        {
            // Level is compared against NumLevels when ColoredMeshCreator computes depth, so it is
            // expected to lie between 0 and NumLevels - 1.
            Level = int.Parse(rawData[JsonConstValues.Level].ToString());

            Dictionary<string, object> rawColor = (Dictionary<string, object>)rawData[JsonConstValues.Color];
            // Each channel must fit in a byte; byte.Parse throws on values above 255, on negative
            // values and on fractions.
            byte red = byte.Parse(rawColor[JsonConstValues.Red].ToString());
            byte green = byte.Parse(rawColor[JsonConstValues.Green].ToString());
            byte blue = byte.Parse(rawColor[JsonConstValues.Blue].ToString());
            byte alpha = byte.Parse(rawColor[JsonConstValues.Alpha].ToString());
            // Color32 converts implicitly to Color by mapping 0–255 to 0–1, so a red of 255
            // becomes 1.0.
            Color = new Color32(red, green, blue, alpha);

            Vertices = new List<Vector2>();
            List<object> rawVertices = (List<object>)rawData[JsonConstValues.Vertices];
            foreach (object rawVertex in rawVertices)
            {
                // float.Parse with no culture argument uses the current culture, so the decimal
                // separator in the text has to match it.
                var x = float.Parse(((Dictionary<string, object>)rawVertex)[JsonConstValues.X].ToString());
                var y = float.Parse(((Dictionary<string, object>)rawVertex)[JsonConstValues.Y].ToString());
                Vertices.Add(new Vector2(x, y));
            }

            Triangles = new List<int>();
            List<object> rawTriangles = (List<object>)rawData[JsonConstValues.Triangles];
            foreach (object rawTriangle in rawTriangles)
            {
                // Triangles is a flat index list with three entries per triangle, indexing this
                // submesh's own Vertices.
                Triangles.Add(int.Parse(rawTriangle.ToString()));
            }
        }
        
        public Color Color { get; private set; }
        public List<Vector2> Vertices { get; private set; }
        public List<int> Triangles { get; private set; }
        public int Level { get; private set; }

        public Dictionary<string, object> ToRawData()
        {
            Dictionary<string, object> rawData = new Dictionary<string, object>();
            // Converting to Color32 quantizes each channel to 0–255, which is the byte form the
            // dictionary constructor reads back.
            Color32 color = (Color32)Color;

            Dictionary<string, object> rawColor = new Dictionary<string, object>();
            rawColor.Add(JsonConstValues.Red, color.r);
            rawColor.Add(JsonConstValues.Green, color.g);
            rawColor.Add(JsonConstValues.Blue, color.b);
            rawColor.Add(JsonConstValues.Alpha, color.a);

            List<Dictionary<string, object>> rawVertices = new List<Dictionary<string, object>>();
            foreach (Vector2 vertex in Vertices)
            {
                Dictionary<string, object> rawVertex = new Dictionary<string, object>();
                // Coordinates are rounded to three decimals: 1.23456 gives RoundToInt(1234.56) =
                // 1235, then 1235 / 1000 = 1.235. A round trip can therefore shift a vertex by up
                // to 0.0005.
                rawVertex.Add(JsonConstValues.X, Mathf.RoundToInt(1000*vertex.x)/1000f);
                rawVertex.Add(JsonConstValues.Y, Mathf.RoundToInt(1000*vertex.y)/1000f);
                rawVertices.Add(rawVertex);
            }

            List<object> rawTriangles = new List<object>();
            foreach (int triangle in Triangles)
            {
                rawTriangles.Add(triangle);
            }

            rawData.Add(JsonConstValues.Level, Level);
            rawData.Add(JsonConstValues.Color, rawColor);
            rawData.Add(JsonConstValues.Vertices, rawVertices);
            rawData.Add(JsonConstValues.Triangles, rawTriangles);

            return rawData;
        }
    }
}
