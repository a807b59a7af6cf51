/*
 * Groups a texture's opaque pixels by near-equal colour and turns each colour group into polygon
 * outlines. GetAtlasTexturesData collects horizontal runs per colour and passes each group to
 * ProcessCollectedData. That method calls ReProcessExtraData to chain runs into outlines, then
 * OptimizeVertexData to drop nearly straight corners. Runs join one outline only when the static
 * terrain grid built by CreateTerrain has a path between them through that colour, so
 * CreateTerrain must run before CanFindPath. UpdateVerticesPositions and TestUpdate nudge vertices
 * by the alpha around them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextureDataParser {
    //<summary>
    //Gruping Textureas by colors and also collecting Shapes data on for that color
    //</summary>
    const float allowableValueDifference = 0.05f;
    /// <summary>
    /// Cell grid shared by CreateTerrain and CanFindPath; each CreateTerrain call replaces it, and
    /// CanFindPath searches whichever grid was built last.
    /// </summary>
    static Terrain terrain;

    /// <summary>
    /// Each pass of the outer loop picks the first opaque pixel whose colour is not yet used and
    /// collects every horizontal run of that colour. A run is stored as Vector3(start x, row,
    /// length). The loop ends on the first pass that finds no new colour, and that pass's empty
    /// group is removed. A colour seen only as single pixels stays used but loses its empty group
    /// with its colour, so groups[i] always pairs with usedColors[i].
    /// </summary>
    public static Dictionary<string, object> GetAtlasTexturesData(Texture2D mainTexture) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        List<List<Vector3>> groups = new List<List<Vector3>>();
        // One start column per row; every entry stays 0, so each row is scanned from column 0 on
        // every pass.
        List<int> skips = new List<int>();

        for (int k = 0; k < mainTexture.height; k++) {
            skips.Add(0);
        }

        bool end = false;
        bool founded = false;
        int index = 1;
        Color endPixel;
        Color c;
        c = new Color();
        endPixel = c;
        List<Color> usedColors = new List<Color>();
        groups.Add(new List<Vector3>());

        while (!end) {
            // Resetting endPixel to the clear colour (0,0,0,0) means no colour is chosen yet for
            // this pass; an opaque pixel never equals it, so it doubles as the "not chosen"
            // marker.
            founded = false;
            c = new Color();
            endPixel = c;
            Debug.Log(endPixel);
            int i = 0;

            for (int k = i; k < mainTexture.height; k++) {
                int start = skips[k];
                // evdftd is the length of the run being read in this row; 0 means no run is open.
                int evdftd = 0;

                for (int j = start; j < mainTexture.width; j++) {
                    Color p = mainTexture.GetPixel(j, k);

                    if (p.a < 0.95f && evdftd == 0) {
                        continue;
                    }

                    // The first opaque pixel whose colour is not in usedColors becomes this pass's
                    // colour; endPixel is not reset per row, so it holds for the rest of the pass.
                    if (endPixel == new Color()) {
                        if (p.a >= 0.95f) {
                            bool isUsed = false;

                            for (int c2 = 0; c2 < usedColors.Count; c2++) {
                                // endPixel is still clear here, so the alpha test compares an
                                // opaque alpha with 0 and cannot pass; a colour counts as used
                                // when red, green and blue are all within tolerance.
                                if (Mathf.Abs(p.r - usedColors[c2].r) < allowableValueDifference && Mathf.Abs(p.g - usedColors[c2].g) < allowableValueDifference && (Mathf.Abs(p.b - usedColors[c2].b) < allowableValueDifference || Mathf.Abs(p.a - endPixel.a) < allowableValueDifference)) {
                                    isUsed = true;
                                }
                            }

                            if (isUsed) {
                                continue;
                            }

                            endPixel = p;
                            evdftd++;
                        }
                    } else if (Mathf.Abs(p.a - endPixel.a) > allowableValueDifference || Mathf.Abs(p.g - endPixel.g) > allowableValueDifference || p.a < 0.95f || Mathf.Abs(p.r - endPixel.r) > allowableValueDifference || Mathf.Abs(p.b - endPixel.b) > allowableValueDifference || j == mainTexture.width - 1) {
                        // Single-pixel runs are dropped. Matches at x = 3, 4, 5 give evdftd = 3
                        // when x = 6 ends the run, stored as (6 - 3, row, 3).
                        if (evdftd > 1) {
                            groups[index - 1].Add(new Vector3(j - evdftd, k, evdftd));
                            founded = true;
                        }
                        evdftd = 0;
                    } else {
                        evdftd++;
                    }
                }
            }

            // A chosen colour is kept even if it had only single-pixel runs, so later passes skip
            // it; each pass therefore either marks a new colour or ends the loop.
            if (founded || endPixel != new Color()) {
                usedColors.Add(endPixel);
                groups.Add(new List<Vector3>());
                index++;
            } else {
                index--;
                groups.RemoveAt(index);
                end = true;
            }
        }

        for (int i = groups.Count - 1; i >= 0; i--) {
            if (groups[i].Count == 0) {
                groups.RemoveAt(i);
                usedColors.RemoveAt(i);
            }
        }

        for (int i = 0; i < usedColors.Count; i++) {
            Debug.Log(usedColors[i]);
        }

        // Keys are the consecutive strings "0", "1", ..., so a reader can loop up to Count.
        for (int i = 0; i < groups.Count; i++) {
            data[i.ToString()] = new Dictionary<string, object>();
            (data[i.ToString()] as Dictionary<string, object>)["color"] = usedColors[i];
            (data[i.ToString()] as Dictionary<string, object>)["vertices"] = ProcessCollectedData(groups[i], mainTexture, usedColors[i]);
        }

        return data;
    }

    /// <summary>
    /// group must hold at least one run, which holds because empty groups were dropped. The result
    /// maps "externalVertices" to the outlines and "internalVertices" to one empty list per
    /// outline.
    /// </summary>
    static Dictionary<string, object> ProcessCollectedData(List<Vector3> group, Texture2D mainTexture, Color groupColor) {
        Dictionary<string, object> subData = new Dictionary<string, object>();
        List<List<Vector2>> vertices = new List<List<Vector2>>();
        List<List<Vector2>> pVertices = new List<List<Vector2>>();
        List<List<Vector2>> internalVertices = new List<List<Vector2>>();
        List<List<List<Vector2>>> internalVerticesOuter = new List<List<List<Vector2>>>();
        List<List<List<Vector2>>> externalVertices3 = new List<List<List<Vector2>>>();
        List<List<List<Vector2>>> internalVertices3 = new List<List<List<Vector2>>>();
        List<List<List<Vector2>>> pInternalVertices3 = new List<List<List<Vector2>>>();
        List<List<float>> gaps = new List<List<float>>();
        Vector3 start = group[0];
        int index = 1;
        float lastPathY = -10f;
        int lastPathLastIndex = -1;
        float lastPathY2 = -10f;
        int lastPathLastIndex2 = -1;
        float lastPathY3 = -10f;
        int lastPathLastIndex3 = -1;
        CreateTerrain(mainTexture, groupColor);
        vertices = new List<List<Vector2>>();
        gaps = new List<List<float>>();
        // One band from row 0 to the texture height, so ReProcessExtraData runs once over the
        // whole group.
        gaps.Add(new List<float>());
        gaps[0].Add(0f);
        gaps[0].Add(mainTexture.height);

        for (int j = 0; j < gaps.Count; j++) {
            List<List<Vector2>> vc = ReProcessExtraData(group, gaps[j], mainTexture, groupColor);

            for (int l = 0; l < vc.Count; l++) {
                vertices.Add(vc[l]);
                internalVerticesOuter.Add(new List<List<Vector2>>());
            }
        }

        OptimizeVertexData(ref vertices);
        subData["externalVertices"] = vertices;
        subData["internalVertices"] = internalVerticesOuter;

        return subData;
    }

    /// <summary>
    /// Chains a group's runs into closed outlines. lenght counts runs along a row, so the first
    /// while pass takes runs where it is 1, the next where it is 2, and so on, stopping after a
    /// pass that takes none. A run joins an existing outline only if CanFindPath links its left end
    /// to that outline's first point; otherwise it starts a new one.
    /// </summary>
    static List<List<Vector2>> ReProcessExtraData(List<Vector3> group, List<float> yPositions, Texture2D mainTexture, Color groupColor) {
        List<List<Vector2>> vertices = new List<List<Vector2>>();
        List<List<Vector2>> pVertices = new List<List<Vector2>>();
        List<List<Vector2>> vertices2 = new List<List<Vector2>>();
        Vector3 start = group[0]; // start vertex 
        Vector3 point;
        int lenght = 1; // how may times we compare with start 
        int min = 1;
        // yStart and yEnd become the smallest and largest values in yPositions; runs on rows
        // outside that range are ignored.
        float yStart = yPositions[0];
        float yEnd = yPositions[0];

        foreach (float y in yPositions) {
            if (y < yStart) {
                yStart = y;
            }

            if (y > yEnd) {
                yEnd = y;
            }
        }

        // In this mode only group-coloured pixels become Free, so paths run only through that
        // colour inside the band; this must precede the CanFindPath calls below.
        CreateTerrain(mainTexture, groupColor, false, (int)yStart, (int)yEnd);

        while (true) {
            bool founded = false;
            float lp = -1f;

            for (int i = 0; i < group.Count; i++) {
                if (group[i].y < yStart || group[i].y > yEnd) {
                    continue;
                }

                point = group[i];

                // Runs arrive in scan order, row by row and left to right, so comparing with the
                // previous run's row tells whether this one continues the same row.
                if (point != start) {
                    if (point.y == start.y) {
                        lenght++;
                    } else {
                        lenght = 1;
                    }
                }

                // The left end (x, y) goes to vertices and the right end (x + length, y) to
                // vertices2 at the same index, keeping both lists parallel for every outline.
                if (lenght == min) {
                    if (vertices.Count < min - 1) {
                        vertices.Add(new List<Vector2>());
                        vertices2.Add(new List<Vector2>());
                    }

                    if (founded) {
                        bool lpe = false;

                        if (vertices[vertices.Count - 1].Count > 0) {
                            Vector3 l = (Vector3)vertices[vertices.Count - 1][0];

                            if (CanFindPath((int)point.x, (int)point.y, (int)l.x, (int)l.y)) {
                                lpe = true;

                                // A jump of more than one row from the last accepted run (lp)
                                // starts a new outline even when the runs are connected.
                                if (Mathf.Abs(lp - point.y) > 1f) {
                                    vertices.Add(new List<Vector2>());
                                    vertices2.Add(new List<Vector2>());
                                }

                                vertices[vertices.Count - 1].Add(new Vector2(point.x, point.y));
                                vertices2[vertices2.Count - 1].Add(new Vector2(point.x + point.z, point.y));
                                lp = point.y;
                            }

                            if (!lpe) {
                                // The newest outline is unreachable, so older outlines from index
                                // min - 1 on are tried, and the run joins the first whose start is
                                // reachable.
                                for (int j = min - 1; j < vertices.Count; j++) {
                                    if (vertices[j].Count > 0) {
                                        l = (Vector3)vertices[j][0];

                                        if (CanFindPath((int)point.x, (int)point.y, (int)l.x, (int)l.y)) {
                                            lpe = true;

                                            // As above, a row gap starts a new outline for the run.
                                            if (Mathf.Abs(lp - point.y) > 1f) {
                                                vertices.Add(new List<Vector2>());
                                                vertices2.Add(new List<Vector2>());
                                                j = vertices.Count - 1;
                                            }

                                            vertices[j].Add(new Vector2(point.x, point.y));
                                            vertices2[j].Add(new Vector2(point.x + point.z, point.y));
                                            lp = point.y;
                                            break;
                                        }
                                    }
                                }

                                if (!lpe) {
                                    vertices.Add(new List<Vector2>());
                                    vertices2.Add(new List<Vector2>());
                                    vertices[vertices.Count - 1].Add(new Vector2(point.x, point.y));
                                    vertices2[vertices2.Count - 1].Add(new Vector2(point.x + point.z, point.y));
                                    lp = point.y;
                                    lpe = true;
                                }
                            }
                        } else {
                            lpe = true;

                            if (Mathf.Abs(lp - point.y) > 1f) {
                                vertices.Add(new List<Vector2>());
                                vertices2.Add(new List<Vector2>());
                            }

                            vertices[vertices.Count - 1].Add(new Vector2(point.x, point.y));
                            vertices2[vertices2.Count - 1].Add(new Vector2(point.x + point.z, point.y));
                            lp = point.y;
                        }
                    } else {
                        founded = true;
                        vertices.Add(new List<Vector2>());
                        vertices2.Add(new List<Vector2>());
                        vertices[vertices.Count - 1].Add(new Vector2(point.x, point.y));
                        vertices2[vertices2.Count - 1].Add(new Vector2(point.x + point.z, point.y));
                        lp = point.y;
                    }
                }

                start = point;
            }

            min++;

            if (!founded) {
                break;
            }
        }

        pVertices = new List<List<Vector2>>();

        // Closes each outline: left ends in increasing y, then right ends in decreasing y. Runs
        // (2,0,3) and (1,1,5) give (2,0), (1,1), (6,1), (5,0).
        for (int i = 0; i < vertices.Count; i++) {
            // pVertices[i] is the same list object as vertices[i], so the appends below also
            // extend vertices[i].
            pVertices.Add(vertices[i]);

            for (int j = vertices2[i].Count - 1; j >= 0; j--) {
                pVertices[i].Add(vertices2[i][j]);
            }
        }

        return pVertices;
    }

    static bool CanFindExitFromHole(int x, int y) {
        return CanFindPath(x, y, 0, 0);
    }

    /// <summary>
    /// Rebuilds the shared terrain. All cells start Free when searchPathOnEmptyCells is true,
    /// otherwise Wall. Texture rows textureStartY..textureEndY (whole height for -1) are then
    /// copied one cell up and right, leaving row and column 0 at the fill value. Matching pixels
    /// (RGB within tolerance, alpha over 0.2) become Wall in the first mode and Free in the second.
    /// </summary>
    private static void CreateTerrain(Texture2D mainTexture, Color groupColor, bool searchPathOnEmptyCells = true, int textureStartY = -1, int textureEndY = -1) {
        float clrAllowableValue = .4f;
        terrain = new Terrain(11);
        Cell startFillingCell = searchPathOnEmptyCells ? Cell.Free : Cell.Wall;
        int textureMinY = textureStartY == -1 ? 0 : textureStartY;
        int textureMaxY = textureEndY == -1 ? mainTexture.height - 1 : textureEndY;

        for (int i = 0; i < terrain.Size; i++) {
            for (int j = 0; j < terrain.Size; j++) {
                terrain.SetCell(j, i, startFillingCell);
            }
        }

        for (int i = textureMinY + 1; i <= textureMaxY + 1; i++) {
            for (int j = 1; j < mainTexture.width + 1; j++) {
                Color pixelColor = mainTexture.GetPixel(j - 1, i - 1);
                bool cell = Mathf.Abs(pixelColor.r - groupColor.r) < allowableValueDifference && Mathf.Abs(pixelColor.g - groupColor.g) < allowableValueDifference && Mathf.Abs(pixelColor.b - groupColor.b) < allowableValueDifference && pixelColor.a > .2f;

                if (!searchPathOnEmptyCells) {
                    cell = !cell;
                }

                terrain.SetCell(j, i, cell ? Cell.Wall : Cell.Free);
            }
        }
    }

    /// <summary>
    /// True when the pathfinder returns a route on the latest terrain; pixel coordinates get the
    /// same one-cell shift CreateTerrain applies.
    /// </summary>
    private static bool CanFindPath(int xStart, int yStart, int xEnd, int yEnd) {
        bool can = false;
        List<IntVector2> path = Pathfinder.FindPath(new IntVector2(xStart + 1, yStart + 1), new IntVector2(xEnd + 1, yEnd + 1), terrain, false);

        if (path != null) {
            can = true;
        }

        return can;
    }

    /// <summary>
    /// Three rounds per outline, each removing interior points that turn less than 10 degrees;
    /// endpoints are never removed. Indices are removed highest first so earlier ones stay valid,
    /// and each round judges angles on the points as they were at its start.
    /// </summary>
    private static void OptimizeVertexData(ref List<List<Vector2>> vertices) {
        for (int i = 0; i < vertices.Count; i++) {
            for (int k = 0; k < 3; k++) {
                List<int> removeIndices = new List<int>();

                for (int j = 1; j < vertices[i].Count - 1; j++) {
                    float angle = GetAngle(vertices[i][j - 1], vertices[i][j], vertices[i][j + 1]);

                    if (angle < 10f) {
                        removeIndices.Add(j);
                    }
                }

                for (int l = removeIndices.Count - 1; l >= 0; l--) {
                    vertices[i].RemoveAt(removeIndices[l]);
                }
            }
        }
    }

    /// <summary>
    /// Turn at p1 in degrees: 180 minus the inner angle from the law of cosines. Collinear (0,0),
    /// (1,0), (2,0) give cosine -1, inner 180, result 0; a right angle gives 90. If p1 equals a
    /// neighbour the result is NaN, which fails the &lt; 10 test, so the point is kept.
    /// </summary>
    private static float GetAngle(Vector2 p0, Vector2 p1, Vector2 p2) {
        float a = Mathf.Sqrt((float)(Math.Pow(p1.x - p0.x, 2) + Math.Pow(p1.y - p0.y, 2)));
        float b = Mathf.Sqrt((float)(Math.Pow(p1.x - p2.x, 2) + Math.Pow(p1.y - p2.y, 2)));
        float c = Mathf.Sqrt((float)(Math.Pow(p2.x - p0.x, 2) + Math.Pow(p2.y - p0.y, 2)));
        float angle = 180 - Mathf.Acos((b * b + a * a - c * c) / (2 * b * a)) * (180 / Mathf.PI);
        return angle;
    }

    /// <summary>
    /// For rows y - 1..y + 1, the mean alpha over x - 1..x + 1 becomes v = (mean - 0.5) * 2, and x
    /// is lerped toward x - 1 (x + 1 when isLeft is false); Lerp clamps v to 0..1. Unless all three
    /// v sum to 3 (every pixel opaque), x becomes the mean of the three results: mean alpha 0.75
    /// gives v = 0.5, moving x by 0.5. y is then treated alike around the new x, always toward y +
    /// 1.
    /// </summary>
    static void UpdateVerticesPositions(ref List<List<Vector2>> vertices, Texture2D mainTexture, bool isLeft = true) {
        for (int i = 0; i < vertices.Count; i++) {
            for (int j = 0; j < vertices[i].Count; j++) {
                float x = vertices[i][j].x;
                float y = vertices[i][j].y;
                float px = 0;
                float pc = 0;
                int counterParam = 1;
                float lenght = 1;
                float clrY = 0;

                for (int k = (int)y - counterParam; k <= y + counterParam; k++) {
                    float v = 0;
                    pc = 0;

                    for (int l = (int)x - counterParam; l <= x + counterParam; l++) {
                        if (mainTexture.width >= l && mainTexture.height >= k) {
                            v = v + mainTexture.GetPixel(l, k).a;
                            pc++;
                        }
                    }

                    v = (v / pc - .5f) * 2;
                    clrY = clrY + v;

                    if (isLeft) {
                        px += Mathf.Lerp(x, x - lenght, v);
                    } else {
                        px += Mathf.Lerp(x, x + lenght, v);
                    }
                }

                if (clrY != 3) {
                    x = px = px / 3f;
                }

                px = 0;
                clrY = 0;

                for (int k = (int)x - counterParam; k <= x + counterParam; k++) {
                    float v = 0;
                    pc = 0;

                    for (int l = (int)y - counterParam; l <= y + counterParam; l++) {
                        if (mainTexture.width >= k && mainTexture.height >= l) {
                            v = v + mainTexture.GetPixel(k, l).a;
                            pc++;
                        }
                    }

                    v = (v / pc - .5f) * 2;
                    clrY = clrY + v;
                    px += Mathf.Lerp(y, y + lenght, v);
                }

                if (clrY != 3) {
                    y = px = px / 3f;
                }

                vertices[i][j] = new Vector2(x, y);
            }
        }
    }

    /// <summary>
    /// Applies the same two-step adjustment to one vertex and returns the input as "xP"/"yP" and
    /// the result as "xC"/"yC".
    /// </summary>
    public static Dictionary<string, float> TestUpdate(Vector2 vertex, Texture2D mainTexture, bool isLeft = true) {
        Dictionary<string, float> data = new Dictionary<string, float>();
        float x = vertex.x;
        float y = vertex.y;
        data["xP"] = x;
        data["yP"] = y;
        float px = 0;
        float pc = 0;
        int counterParam = 1;
        float lenght = 1;
        float clrY = 0;

        for (int k = (int)y - counterParam; k <= y + counterParam; k++) {
            float v = 0;
            pc = 0;

            for (int l = (int)x - counterParam; l <= x + counterParam; l++) {
                if (mainTexture.width >= l && mainTexture.height >= k) {
                    v = v + mainTexture.GetPixel(l, k).a;
                    pc++;
                }
            }

            v = (v / pc - .5f) * 2;
            clrY = clrY + v;

            if (isLeft) {
                px += Mathf.Lerp(x, x - lenght, v);
            } else {
                px += Mathf.Lerp(x, x + lenght, v);
            }
        }

        if (clrY != 3) {
            x = px = px / 3f;
        }

        px = 0;
        clrY = 0;

        for (int k = (int)x - counterParam; k <= x + counterParam; k++) {
            float v = 0;
            pc = 0;

            for (int l = (int)y - counterParam; l <= y + counterParam; l++) {
                if (mainTexture.width >= k && mainTexture.height >= l) {
                    v = v + mainTexture.GetPixel(k, l).a;
                    pc++;
                }
            }

            v = (v / pc - .5f) * 2;
            clrY = clrY + v;
            px += Mathf.Lerp(y, y + lenght, v);
        }

        if (clrY != 3) {
            y = px = px / 3f;
        }

        data["xC"] = x;
        data["yC"] = y;
        vertex = new Vector2(x, y);
        return data;
    }
}
