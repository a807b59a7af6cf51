/*
 * Finds groups of similarly colored pixels in a texture and turns each group into lists of outline
 * points. CollectTextureData works one color at a time. It marks that color's pixels in a 0/1
 * matrix and walks the boundary of each region cell by cell into a closed contour. It then crops
 * each contour's bounding box into a padded texture to find the grid cells the contour crosses and
 * alpha-adjusted positions for them. A second set of methods works on horizontal runs stored as
 * Vector3 (start x, row y, length): it collects runs per color, merges short runs into other color
 * groups and converts runs into edge polygons, using path queries on a static terrain that
 * CreateTerrainFromTextureData must fill before CanFindPath is called. Data passes between methods
 * as string-keyed dictionaries that use the key constants declared in the class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace dorriRia.Tools
{
    /// <summary>
    /// Every member shown is static, so the class holds no instance state; the only mutable shared
    /// value is the terrain field further down.
    /// </summary>
    public class TextureParser
    {
        #region ColorData

        /// <summary>
        /// Alpha cutoff used with different comparisons: FindUnusedColor and GetRawTextureData skip
        /// pixels whose alpha is below it, while AreColorsSimilar requires both alphas to be
        /// strictly above it.
        /// </summary>
        private const float minRecognizableAlphaValue = 0.15f;
        /// <summary>
        /// Per-channel tolerance for r, g and b in AreColorsSimilar; for 8-bit channels, 2/255 is
        /// about 0.0078 and 3/255 about 0.0118, so channels match only when they are at most 2
        /// steps apart.
        /// </summary>
        private const float maxColorValueDifference = 0.01f;

        #endregion

        #region VertexData

        /// <summary>
        /// Degrees of deflection, as returned by GetAngle, below which OptimizeVertexData drops a
        /// vertex; 0 means the three points lie on one straight line.
        /// </summary>
        private const float minOptimizationAngle = 6;
        /// <summary>
        /// GetRawTextureData keeps a run only when it is longer than this, so at 0 any run of one
        /// pixel or more counts; PostProcessPixelsYData adds 3 to it to get its joining gap.
        /// </summary>
        private const float minRecognizablePixelsWidth = 0;
        /// <summary>
        /// Horizontal jump between consecutive outline points above which PostProcessVertexData
        /// inserts an extra corner point.
        /// </summary>
        private const float maxPixelsDistance = 10;
        /// <summary>
        /// One-pixel horizontal offset: run merging joins two runs on a row only when exactly this
        /// gap separates them, and adds it to the merged length so the gap pixel is covered.
        /// </summary>
        private const float pixelsXOverlaySize = 1;
        /// <summary>
        /// One-pixel vertical offset: runs more than this many rows apart start a new strip, new
        /// strips get an extra point this far below their first row, and vertical merging samples
        /// this far above and below.
        /// </summary>
        private const float pixelsYOverlaySize = 1;

        #endregion

        #region TERRAIN_GRID_SIZE

        /// <summary>
        /// Side length passed to the Terrain constructor in CreateTerrainFromTextureData.
        /// </summary>
        private const int terrainSize = 9;
        /// <summary>
        /// Filled by CreateTerrainFromTextureData and read by CanFindPath; it must be built for the
        /// current color before any path query, and each rebuild replaces it for every caller.
        /// </summary>
        private static Terrain mainTextureAsTerrain;

        #endregion

        #region SIZE_RANGE

        private const int minPixelsWidthSize = 5;
        private const int minPixelsHeightSize = 4;

        #endregion

        #region COLLECT_DATA

        /// <summary>
        /// Step directions for the contour walk, in texture coordinates where Up raises y by one
        /// and Right raises x by one.
        /// </summary>
        private enum Direction
        {
            Up,
            Down,
            Left,
            Right,
            /// <summary>
            /// Returned by GetNextVertexDirection when no neighbor pattern fits, which stops the
            /// current trace.
            /// </summary>
            None
        }
        /// <summary>
        /// Keys shared by the color-group records: one holds the group's Color, the horizontal key
        /// holds its shape data, a list of Vector2 contours in the matrix path and a list of
        /// Vector3 runs in the run path.
        /// </summary>
        private const string colorKeyName = "color";
        private const string horizontalPixelsDataKeyName = "horizontalPixelsData";
        private const string verticalPixelsDataKeyName = "verticalPixelsData";

        /// <summary>
        /// Keys of the bounding-box dictionaries built by UpdateUsedRects; both the min and max
        /// bounds are inclusive pixel coordinates.
        /// </summary>
        private const string minX = "minX";
        private const string minY = "minY";
        private const string maxX = "maxX";
        private const string maxY = "maxY";

        #endregion

        #region NEW_LOGIC

        /// <summary>
        /// Returns one entry per detected color, keyed by its zero-based position as a string ("0",
        /// "1", ...), each holding the color and its traced contours under "vertices". When no
        /// pixel passes the alpha cutoff, GetRawTextureData2 finds no color and an empty dictionary
        /// comes back after a warning.
        /// </summary>
        public static Dictionary<string, object> CollectTextureData(Texture2D texture)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<Dictionary<string, object>> data = GetRawTextureData2(texture);
            if (data.Count == 0)
            {
                Debug.LogWarning("Empty texture data. Please check texture import settings");
                return result;
            }

            for (int i = 0; i < data.Count; ++i)
            {
                Dictionary<string, object> itemData = data[i];
                result[i.ToString()] = new Dictionary<string, object>();
                Dictionary<string, object> itemResult = new Dictionary<string, object>();
                // GetRawTextureData2 has already forced this color's alpha to 1; the cast only
                // unboxes it from object.
                itemResult[colorKeyName] = (Color)itemData[colorKeyName];
                itemResult["vertices"] = new Dictionary<string, object>();

                // GetRawTextureData2 stores the traced contours under this key, one List<Vector2>
                // per closed outline.
                List<List<Vector2>> vertices = itemData[horizontalPixelsDataKeyName] as List<List<Vector2>>;

                // Reads the contours to build grid cells and alpha-adjusted positions; it does not
                // change the lists, so the vertices stored next are the raw traced points.
                GetTouchingSquares(vertices, texture);

                itemResult["vertices"] = vertices;
                result[i.ToString()] = itemResult;
            }
            return result;
        }

        /// <summary>
        /// For each contour, grows a fresh bounding box over all its points and crops the texture
        /// to that box, padded to a multiple of 6. It then collects the size-by-size cells of the
        /// crop that contain a contour point and passes those cell corners on to GetCenterPosition
        /// and CreateGizmos. The size parameter sets only the cell side; the crop padding uses
        /// CreateTextureForCurrentColorGroup's own default of 6.
        /// </summary>
        private static void GetTouchingSquares(List<List<Vector2>> vertices, Texture2D texture, int size = 2)
        {
            // Boxes build up across contours, but each iteration uses only the last one, which was
            // just opened for the current contour.
            List<Dictionary<string, int>> usedRects = new List<Dictionary<string, int>>();

            foreach (List<Vector2> vertex in vertices)
            {
                // Opens a zero-size box at the first point; the loop below widens it to cover
                // every point, visiting the first point again without effect.
                UpdateUsedRects(ref usedRects, (int)vertex[0].x, (int)vertex[0].y, true);
                for (int j = 0; j < vertex.Count; ++j)
                {
                    UpdateUsedRects(ref usedRects, (int)vertex[j].x, (int)vertex[j].y);
                }

                Texture2D texForCurrentColorGroup =
                    CreateTextureForCurrentColorGroup(usedRects[usedRects.Count - 1], texture);

                List<Vector2> rectsPositions =
                    GetRectsPositions(usedRects[usedRects.Count-1], size, texForCurrentColorGroup, vertex);


                List<Vector2> centerPositon = GetCenterPosition(rectsPositions, texForCurrentColorGroup);

                CreateGizmos(rectsPositions, centerPositon, texForCurrentColorGroup);
            }
        }

        /// <summary>
        /// Copies the box region of mainTexture into a new RGBA32 texture whose sides are rounded
        /// up to multiples of size, with the padding filled with transparent black.
        /// </summary>
        private static Texture2D CreateTextureForCurrentColorGroup(Dictionary<string, int> data, Texture2D mainTexture, int size = 6)
        {
            // Width and height are pixel counts, with both box bounds included. A box from x = 3
            // to x = 15 gives width 13.
            int width = data[maxX] - data[minX] + 1;
            int height = data[maxY] - data[minY] + 1;
            // Grows width until it divides by size, then height. With size 6, a 13 by 7 box
            // becomes 18 by 12. Size must not be 0, because the integer modulo would throw.
            while (true)
            {
                if (width % size == 0)
                {
                    if (height % size == 0)
                    {
                        break;
                    }
                    else
                        height++;
                }
                else
                    width++;
            }

            Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false);
            for (int i = 0; i < result.height; ++i)
            {
                for (int j = 0; j < result.width; ++j)
                {
                    // Only pixels inside the original box are sampled, offset by its minimum
                    // corner, so local (0, 0) is texture (minX, minY); the padding added above
                    // stays transparent.
                    if (j <= data[maxX] - data[minX] && i <= data[maxY] - data[minY])
                        result.SetPixel(j, i, mainTexture.GetPixel(data[minX] + j, data[minY] + i));
                    else
                        result.SetPixel(j, i, new Color(0, 0, 0, 0));
                }
            }

            // Uploads the SetPixel writes without rebuilding mipmaps; the texture was created
            // without any.
            result.Apply(false);
            return result;
        }

        /// <summary>
        /// Steps over the crop in size-by-size cells and returns the local lower-left corners of
        /// cells that contain at least one contour point. The corners are shifted by the box
        /// minimum before the test, because the contour points are in full-texture coordinates.
        /// </summary>
        private static List<Vector2> GetRectsPositions(Dictionary<string, int> data, int size, Texture2D texture, List<Vector2> vertices)
        {
            List<Vector2> result = new List<Vector2>();
            for (int i = 0; i < texture.height; i+=size)
            {
                for (int j = 0; j < texture.width; j+=size)
                {
                    if (RectTouchesBorder(j + data[minX], i + data[minY], size, vertices))
                    {
                        result.Add(new Vector2(j, i));
                    }                    
                }
            }
            return result;
        }

        /// <summary>
        /// Tests each point's pixel center (coordinate + 0.5) against the open interval of the
        /// cell, so a cell starting at x covers pixels x through x + size - 1. With size 2 and x =
        /// 4, points at x 4 and 5 (centers 4.5 and 5.5) are inside and x 6 (center 6.5) is not. The
        /// method stops at the first hit, and an empty list gives false.
        /// </summary>
        private static bool RectTouchesBorder(int x, int y, int size, List<Vector2> vertices)
        {
            foreach (Vector2 point in vertices)
            {
                if (point.x + 0.5f > x && point.x + 0.5f < x + size && 
                    point.y + 0.5f > y && point.y + 0.5f < y + size)
                    return true;
            } 
            return false;
        }

        private static void CreateGizmos(List<Vector2> rects, List<Vector2> points, Texture2D texture)
        {
        }

        /// <summary>
        /// Loops until no pixel is left whose color differs from every color already found. Each
        /// pass takes the first such pixel, records its color with alpha set to 1, marks all
        /// similar pixels in a 0/1 matrix and traces that matrix into contours. Every pass adds
        /// exactly one record, so the record count equals the number of colors found.
        /// </summary>
        private static List<Dictionary<string, object>> GetRawTextureData2(Texture2D texture)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            List<Color> usedColors = new List<Color>();

            while (true)
            {
                Color mainColor = FindUnusedColor(texture, usedColors);
                // FindUnusedColor signals that it found nothing by returning the default Color
                // with every channel zero; a pixel it does return has alpha of at least the
                // cutoff, so it cannot be mistaken for that value.
                if (mainColor == new Color())
                    break;
                else
                    mainColor = new Color(mainColor.r, mainColor.g, mainColor.b, 1);

                result.Add(new Dictionary<string, object>());

                usedColors.Add(mainColor);
                int[][] currColorMatrix = GetCurrentColorMatrix(texture, mainColor);

                Debug.Log(mainColor);

                result[result.Count - 1][colorKeyName] = mainColor;
                result[result.Count - 1][horizontalPixelsDataKeyName] = GetVertexGroupesFromMatrix(currColorMatrix);
            }
            return result;
        }

        /// <summary>
        /// Scans rows from y = 0 upward, left to right, and returns the first pixel at or above the
        /// alpha cutoff that is not similar to any used color. Each call restarts at the corner, so
        /// finding k colors costs up to k + 1 full scans.
        /// </summary>
        private static Color FindUnusedColor(Texture2D texture, List<Color> usedColors)
        {
            for (int i = 0; i < texture.height; i++)
            {
                for (int j = 0; j < texture.width; j++)
                {
                    Color currColor = texture.GetPixel(j, i);
                    if (currColor.a < minRecognizableAlphaValue)
                        continue;

                    bool colorIsSimilarToAnother = false;
                    foreach (Color color in usedColors)
                    {
                        if (AreColorsSimilar(color, currColor))
                        {
                            colorIsSimilarToAnother = true;
                            break;
                        }
                    }
                    if (!colorIsSimilarToAnother)
                        return currColor;
                }
            }
            return new Color();
        }

        /// <summary>
        /// Generates matrix, where all pixels the same color as target, are in place of 1.
        /// </summary>
        private static int[][] GetCurrentColorMatrix(Texture2D texture, Color targetColor)
        {
            // Rows are indexed by y and columns by x, so every reader below accesses a cell as
            // matrix[y][x].
            int[][] result = new int[texture.height][];
            for(int i = 0; i < result.Length;i++)
            {
                result[i]=new int[texture.width];
            }
            for (int i = 0; i < texture.height; i++)
            {
                for (int j = 0; j < texture.width; j++)
                {
                    Color currColor = texture.GetPixel(j, i);

                    // Pixels below the alpha cutoff always get 0, because AreColorsSimilar rejects
                    // them whatever their RGB.
                    if (AreColorsSimilar(targetColor, currColor))
                    {
                        result[i][j] = 1;
                    }
                    else
                    {
                        result[i][j] = 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Traces one outline per region of 1s. It finds a start cell, then steps along boundary
        /// cells with GetNextVertexDirection until it is back at the start, and repeats until no
        /// unvisited 1 lies outside the boxes of earlier outlines. A closed outline lists its start
        /// cell at both ends.
        /// </summary>
        private static List<List<Vector2>> GetVertexGroupesFromMatrix(int[][] matrix)
        {
            List<List<Vector2>> result = new List<List<Vector2>>();
            List<Dictionary<string, int>> usedRects = new List<Dictionary<string, int>>();
            // Example: a 3 by 3 block of 1s at x 0–2, y 0–2 starts at (0,0). The walk goes Up to
            // (0,2), Right to (2,2), Down to (2,0) and Left back to (0,0), giving nine points with
            // (0,0) first and last. Its box then covers the whole block, so the next scan finds no
            // start and the loop ends.
            while (true)
            {
                Direction startDir = Direction.Up;
                Direction currDirection = Direction.Up;
                bool startFound = false;
                int entryPointX = 0;
                int entryPointY = 0;
                int currX = 0;
                int currY = 0;
                for (int y = 0; y < matrix.Length; ++y)
                {
                    for (int x = 0; x < matrix[y].Length; ++x)
                    {
                        // A 1 inside the bounding box of any earlier outline is passed over, so a
                        // region lying entirely within such a box never starts an outline of its
                        // own.
                        if (!startFound && matrix[y][x] == 1 && CanUseAsEntryPoint(usedRects, x, y))
                        {
                            UpdateUsedRects(ref usedRects, x, y, true);

                            result.Add(new List<Vector2>());
                            result[result.Count - 1].Add(new Vector2(x, y));
                            entryPointX = x;
                            entryPointY = y;
                            startFound = true;

                            // This break leaves only the x loop; the y loop keeps running, but
                            // startFound blocks any second start.
                            break;
                        }
                    }
                }
                currX = entryPointX;
                currY = entryPointY;
                // Every walk begins with Up as the previous direction, which the corner rules read
                // as arriving from below.
                currDirection = startDir;
                if (startFound)
                {
                    while (true)
                    {
                        // The previous step's direction chooses between a corner's two exits, or
                        // keeps the walk straight along an edge.
                        currDirection = GetNextVertexDirection(matrix, currX, currY, currDirection);

                        // When no rule fits, the walk stops and this outline keeps the points
                        // gathered so far without returning to its start.
                        if (currDirection == Direction.None)
                        {
                            Debug.LogError("Wasn't able to find direction!!!");
                            break;
                        }

                        Vector2 nextPosition = GetNextPositionByDirection(currX, currY, currDirection);
                        result[result.Count - 1].Add(nextPosition);
                        currX = (int)nextPosition.x;
                        currY = (int)nextPosition.y;

                        // Widens the current outline's box with each visited cell;
                        // CanUseAsEntryPoint checks these boxes on later scans.
                        UpdateUsedRects(ref usedRects, currX, currY);
                        if (currX == entryPointX && currY == entryPointY)
                            break;
                    }
                }
                else
                    break;
            }
            return result;
        }

        /// <summary>
        /// With createNew, appends a box of zero size at (x, y); otherwise widens the last box to
        /// include (x, y). A box must be opened first, because without one the lookup of the last
        /// element throws.
        /// </summary>
        private static void UpdateUsedRects(ref List<Dictionary<string, int>> usedRects, int x, int y, bool createNew = false)
        {
            if (createNew)
            {
                usedRects.Add(new Dictionary<string, int>());
                usedRects[usedRects.Count - 1][minX] = x;
                usedRects[usedRects.Count - 1][maxX] = x;
                usedRects[usedRects.Count - 1][minY] = y;
                usedRects[usedRects.Count - 1][maxY] = y;
            }
            else
            {
                usedRects[usedRects.Count - 1][minX] = Mathf.Min(x, usedRects[usedRects.Count - 1][minX]);
                usedRects[usedRects.Count - 1][maxX] = Mathf.Max(x, usedRects[usedRects.Count - 1][maxX]);
                usedRects[usedRects.Count - 1][minY] = Mathf.Min(y, usedRects[usedRects.Count - 1][minY]);
                usedRects[usedRects.Count - 1][maxY] = Mathf.Max(y, usedRects[usedRects.Count - 1][maxY]);
            }
        }

        /// <summary>
        /// Returns false when (x, y) lies inside any recorded box, edges included; with no boxes
        /// yet, every cell qualifies.
        /// </summary>
        private static bool CanUseAsEntryPoint(List<Dictionary<string, int>> usedRects, int x, int y)
        {
            foreach(Dictionary<string,int> item in usedRects)
            {
                if (x >= item[minX] && x <= item[maxX] && y >= item[minY] && y <= item[maxY])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the four edge neighbors of (x, y), counting cells outside the matrix as 0, and
        /// matches them against fixed patterns. The patterns are outer corners (two adjacent
        /// neighbors 0), straight edges (one neighbor 0) and inner corners (all four 1 with one
        /// diagonal 0). The arriving direction picks the exit. A pattern whose listed arrivals do
        /// not include it falls through to the later checks and may end in None.
        /// </summary>
        private static Direction GetNextVertexDirection(int[][] matrix, int x, int y, Direction primaryDirection)
        {
            int topItemValue;
            if ((y + 1) < matrix.Length)
                topItemValue = matrix[y + 1][x];
            else
                topItemValue = 0;

            int bottomItemValue;
            if ((y - 1) >= 0)
                bottomItemValue = matrix[y - 1][x];
            else
                bottomItemValue = 0;

            int rightItemValue;
            int leftItemValue;
            // Uses the first row's length for every row, which holds for the rectangular matrix
            // that GetCurrentColorMatrix builds.
            if ((x + 1) < matrix[0].Length)
                rightItemValue = matrix[y][x + 1];
            else
                rightItemValue = 0;
            if ((x - 1) >= 0)
                leftItemValue = matrix[y][x - 1];
            else
                leftItemValue = 0;

            int topLeftItemValue = 0;
            int topRightItemValue = 0;
            int bottomLeftItemValue = 0;
            int bottomRightItemValue = 0;
            // Diagonals are read only when all four neighbors are 1. Since outside cells count as
            // 0, that guarantees x ± 1 and y ± 1 are in range. Otherwise the diagonals stay 0, and
            // the inner-corner rules still cannot match, because they also need all four neighbors
            // to be 1.
            if (leftItemValue == 1 && rightItemValue == 1 && topItemValue == 1 && bottomItemValue == 1)
            {
                topLeftItemValue = matrix[y + 1][x - 1];
                topRightItemValue = matrix[y + 1][x + 1];
                bottomLeftItemValue = matrix[y - 1][x - 1];
                bottomRightItemValue = matrix[y - 1][x + 1];
            }

            // Lower-left outer corner: arriving Down turns Right, anything else goes Up. With the
            // three corner rules below, the walk runs clockwise in y-up coordinates: up the left
            // side, right along the top, down the right side and left along the bottom.
            if (bottomItemValue == 0 && leftItemValue == 0 &&
                topItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Down)
                    return Direction.Right;
                else
                    return Direction.Up;
            }
            // Lower-right corner: arriving Right turns Up, anything else goes Left along the
            // bottom.
            if (bottomItemValue == 0 && rightItemValue == 0 &&
                topItemValue == 1 && leftItemValue == 1)
            {
                if (primaryDirection == Direction.Right)
                    return Direction.Up;
                else
                    return Direction.Left;
            }
            // Upper-left corner: arriving Left turns Down, anything else goes Right along the top.
            if (topItemValue == 0 && leftItemValue == 0 &&
                bottomItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Left)
                    return Direction.Down;
                else
                    return Direction.Right;
            }
            // Upper-right corner: arriving Up turns Left, anything else goes Down the right side.
            if (topItemValue == 0 && rightItemValue == 0 &&
                bottomItemValue == 1 && leftItemValue == 1)
            {
                if (primaryDirection == Direction.Up)
                    return Direction.Left;
                else
                    return Direction.Down;
            }
            // Left edge, with only the left neighbor empty: Up and Down continue straight, while
            // arriving Left or Right falls through to the later rules.
            if (leftItemValue == 0 && topItemValue == 1 &&
                bottomItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Up)
                    return Direction.Up;
                else if (primaryDirection == Direction.Down)
                    return Direction.Down;
            }
            // Top edge: Right and Left continue straight.
            if (topItemValue == 0 && leftItemValue == 1 &&
                bottomItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Right)
                    return Direction.Right;
                else if (primaryDirection == Direction.Left)
                    return Direction.Left;
            }
            // Bottom edge: the same straight-through rule as the top edge.
            if (bottomItemValue == 0 && leftItemValue == 1 &&
                topItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Right)
                    return Direction.Right;
                else if (primaryDirection == Direction.Left)
                    return Direction.Left;
            }
            // Right edge: Up and Down continue straight.
            if (rightItemValue == 0 && leftItemValue == 1 &&
                topItemValue == 1 && bottomItemValue == 1)
            {
                if (primaryDirection == Direction.Up)
                    return Direction.Up;
                else if (primaryDirection == Direction.Down)
                    return Direction.Down;
            }

            // Inner corner with the lower-left diagonal empty: arriving Up turns Left and arriving
            // Right turns Down, wrapping around the notch.
            if (bottomLeftItemValue == 0 && bottomItemValue == 1 &&
                topItemValue == 1 && leftItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Up)
                    return Direction.Left;
                else if (primaryDirection == Direction.Right)
                    return Direction.Down;
            }

            // Lower-right diagonal empty: arriving Up turns Right and arriving Left turns Down.
            if (bottomRightItemValue == 0 && bottomItemValue == 1 &&
                topItemValue == 1 && leftItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Up)
                    return Direction.Right;
                else if (primaryDirection == Direction.Left)
                    return Direction.Down;
            }
            // Upper-left diagonal empty: arriving Right turns Up and arriving Down turns Left.
            if (topLeftItemValue == 0 && bottomItemValue == 1 &&
                topItemValue == 1 && leftItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Right)
                    return Direction.Up;
                else if (primaryDirection == Direction.Down)
                    return Direction.Left;
            }
            // Upper-right diagonal empty: arriving Left turns Up and arriving Down turns Right.
            if (topRightItemValue == 0 && bottomItemValue == 1 &&
                topItemValue == 1 && leftItemValue == 1 && rightItemValue == 1)
            {
                if (primaryDirection == Direction.Left)
                    return Direction.Up;
                else if (primaryDirection == Direction.Down)
                    return Direction.Right;
            }

            // Reached when no rule fits. Examples are a lone pixel, whose four neighbors are all
            // 0, or a cell in a one-pixel-wide vertical line, whose left and right neighbors are
            // both 0.
            return Direction.None;
        }

        /// <summary>
        /// Moves one cell in the given direction. None leaves the result at (0, 0) rather than (x,
        /// y), so callers must check for None first, as the trace loop does.
        /// </summary>
        private static Vector2 GetNextPositionByDirection(int x, int y, Direction direction)
        {
            Vector2 result = Vector2.zero;
            switch (direction)
            {
                case Direction.Up:
                    result = new Vector2(x, (y + 1));
                    break;
                case Direction.Down:
                    result = new Vector2(x, (y - 1));
                    break;
                case Direction.Left:
                    result = new Vector2(x - 1, y);
                    break;
                case Direction.Right:
                    result = new Vector2(x + 1, y);
                    break;
            }
            return result;
        }

        #endregion


        /// <summary>
        /// Each pass over the whole texture takes the first pixel not similar to any earlier pass
        /// color as its own color. It then records, row by row, the horizontal runs of pixels
        /// similar to that color as Vector3 (start x, row y, length). Passes repeat until one finds
        /// no new color, and then PostProcessPixelsData runs seven times to fold short runs into
        /// other groups.
        /// </summary>
        private static List<Dictionary<string, object>> GetRawTextureData(Texture2D texture)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            List<Color> usedColors = new List<Color>();
            List<Vector3> lineData;
            List<List<Vector3>> totalData = new List<List<Vector3>>();
            bool searchFinished = false;
            while (!searchFinished)
            {
                Color mainColor = new Color();
                lineData = new List<Vector3>();

                for (int i = 0; i < texture.height; i++)
                {
                    int pixelsWidth = 0;
                    for (int j = 0; j < texture.width; j++)
                    {
                        Color currColor = texture.GetPixel(j, i);
                        // Transparent pixels are skipped only while no run is open; once a run is
                        // open, such a pixel fails AreColorsSimilar's alpha test and ends the run.
                        if (currColor.a < minRecognizableAlphaValue && pixelsWidth == 0)
                            continue;

                        // Until this pass has a color, pixels similar to an earlier pass color are
                        // passed over; the first other pixel becomes the pass color and starts a
                        // run of length 1.
                        if (mainColor == new Color())
                        {
                            bool colorIsSimilarToAnother = false;
                            foreach (Color color in usedColors)
                            {
                                if (AreColorsSimilar(currColor, color))
                                {
                                    colorIsSimilarToAnother = true;
                                    break;
                                }
                            }
                            if (colorIsSimilarToAnother)
                                continue;
                            mainColor = currColor;
                            usedColors.Add(mainColor);
                            pixelsWidth++;
                        }
                        else
                        {
                            if (mainColor == new Color())
                                continue;

                            // A run ends at the first dissimilar pixel or at the row's end.
                            if (!AreColorsSimilar(currColor, mainColor))
                            {
                                if (pixelsWidth > minRecognizablePixelsWidth)
                                {
                                    // The run ended at j - 1, so it began at j - pixelsWidth.
                                    // Example: with pass color A and a row A A B A, the pixel at j
                                    // = 2 closes (0, i, 2), and the row end then adds (3, i, 1).
                                    lineData.Add(new Vector3(j - pixelsWidth, i, pixelsWidth));
                                }
                                pixelsWidth = 0;
                            }
                            else
                            {
                                pixelsWidth++;
                            }
                        }
                    }
                    // A run still open at the row's end reaches the last column, so it starts at
                    // width - pixelsWidth.
                    if (pixelsWidth > minRecognizablePixelsWidth)
                        lineData.Add(new Vector3(texture.width - pixelsWidth, i, pixelsWidth));
                }

                // A pass that found no color means every remaining pixel is transparent or similar
                // to an earlier color, which ends the search.
                if (mainColor == new Color())
                {
                    searchFinished = true;
                }
                else
                {
                    if (lineData.Count > 0)
                    {
                        result.Add(new Dictionary<string, object>());
                        result[result.Count - 1][colorKeyName] = mainColor;
                        result[result.Count - 1][horizontalPixelsDataKeyName] = lineData;

                        totalData.Add(lineData);
                    }
                }
            }

            // Runs the merge a fixed seven times; each pass works on the lists the previous pass
            // left.
            for (int i = 0; i < 7; i++)
                PostProcessPixelsData(ref result, texture);

            return result;
        }

        /// <summary>
        /// For each group, walks its runs in order and treats a run shorter than 5 pixels as a
        /// candidate when it lies more than one row from the last kept run, or when fewer than 4
        /// runs have been kept since the last merge. A candidate samples the texture on either side
        /// of the run and picks the sample closest in color to its group. It then widens every run
        /// of a target group that lies exactly one pixel from one of this group's runs on the same
        /// row. The candidate is then marked with zero and dropped, and groups left with no runs
        /// are removed.
        /// </summary>
        private static void PostProcessPixelsData(ref List<Dictionary<string, object>> data, Texture2D texture)
        {
            List<Dictionary<string, object>> newData = new List<Dictionary<string, object>>();
            for (int i = 0; i < data.Count; ++i)
            {
                List<Vector3> item = data[i][horizontalPixelsDataKeyName] as List<Vector3>;
                int numberOfoccurrences = 0;
                // Starts far from any texture row, so the first run always counts as the start of
                // a new stretch.
                float lastY = -10;

                int tail = 0;
                for (int j = 0; j < item.Count; ++j)
                {
                    numberOfoccurrences = (int)item[j].z;
                    // Example: a run of length 3 on row 8, right after a kept run on row 7 with
                    // tail at 4, is not a candidate; the same run on row 12 is, because 12 - 7 is
                    // more than one row.
                    if (numberOfoccurrences < 5)
                    {
                        if (Mathf.Abs(item[j].y - lastY) > pixelsYOverlaySize ||
                            tail < 4)
                        {
                            tail = 0;
                            List<Color> closeColors = new List<Color>();
                            // Samples one pixel left of the run start and, below, the pixel at x +
                            // z + 1, which is one past the first pixel after the run; each sample
                            // is skipped when it falls off the texture.
                            if (item[j].x - pixelsXOverlaySize >= 0)
                            {
                                closeColors.Add(texture.GetPixel(
                                    (int)(item[j].x - pixelsXOverlaySize),
                                    (int)(item[j].y)));
                            }
                            if (item[j].x + item[j].z + pixelsXOverlaySize < texture.width)
                            {
                                closeColors.Add(texture.GetPixel(
                                    (int)(item[j].x + item[j].z + pixelsXOverlaySize),
                                    (int)(item[j].y)));
                            }

                            Color targetColor = closeColors[
                                FindClosestColor((Color)data[i][colorKeyName], closeColors)];

                            int targetIndex = 0;
                            for (int k = 0; k < data.Count; ++k)
                            {
                                if ((Color)data[i][colorKeyName] == targetColor)
                                {
                                    targetIndex = k;
                                    break;
                                }
                            }

                            List<Vector3> target = data[targetIndex][horizontalPixelsDataKeyName] as List<Vector3>;
                            // Merging covers every run of the group, not only run j. Example: item
                            // (3, 10, 2) spans x 3–4 and target (6, 10, 4) spans 6–9; since 3 + 2
                            // equals 6 - 1, the target becomes (3, 10, 7), covering 3–9 including
                            // the gap pixel 5.
                            for (int k = 0; k < item.Count; ++k)
                            {
                                for (int m = 0; m < target.Count; ++m)
                                {
                                    if (target[m].y == item[k].y)
                                    {
                                        if (item[k].x < target[m].x)
                                        {
                                            if (item[k].x + item[k].z == target[m].x - pixelsXOverlaySize)
                                            {
                                                target[m] = new Vector3(
                                                    item[k].x,
                                                    item[k].y,
                                                    item[k].z + target[m].z + pixelsXOverlaySize);
                                            }
                                            else
                                            {
                                                // When this target run does not touch, the next
                                                // target run on the same row is tried; otherwise the
                                                // break below ends the search for this item run.
                                                if (m < target.Count - 1)
                                                {
                                                    if (target[m + 1].y == item[k].y)
                                                        continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (target[m].x + target[m].z == item[k].x - pixelsXOverlaySize)
                                            {
                                                target[m] = new Vector3(
                                                    target[m].x,
                                                    target[m].y,
                                                    target[m].z + item[k].z + pixelsXOverlaySize);
                                            }
                                            else
                                            {
                                                if (m < target.Count - 1)
                                                {
                                                    if (target[m + 1].y == item[k].y)
                                                        continue;
                                                }
                                            }
                                        }

                                        break;
                                    }
                                }
                            }

                            // The target list was edited in place and is stored back. The
                            // candidate run is then overwritten with Vector3.zero, which marks it
                            // for removal below; real runs always have a length above 0, so none
                            // of them equals that marker.
                            data[targetIndex][horizontalPixelsDataKeyName] = target;
                            (data[i][horizontalPixelsDataKeyName] as List<Vector3>)[j] = Vector3.zero;
                            // Skips the tail and lastY updates, so a merged run does not count as
                            // kept.
                            continue;
                        }
                    }

                    tail++;
                    lastY = item[j].y;
                }
                // Rebuilds the group's list without the zero markers, keeping the order of the
                // remaining runs.
                List<Vector3> widePixelsData = new List<Vector3>();
                for (int k = 0; k < (data[i][horizontalPixelsDataKeyName] as List<Vector3>).Count; ++k)
                {
                    if ((data[i][horizontalPixelsDataKeyName] as List<Vector3>)[k] != Vector3.zero)
                    {
                        widePixelsData.Add((data[i][horizontalPixelsDataKeyName] as
                                            List<Vector3>)[k]);
                    }
                }
                data[i][horizontalPixelsDataKeyName] = widePixelsData;
            }

            // Groups with no runs left are dropped; because data is passed by ref, the caller sees
            // the shortened list.
            for (int i = 0; i < data.Count; ++i)
            {
                if ((data[i][horizontalPixelsDataKeyName] as List<Vector3>).Count > 0)
                {
                    newData.Add(data[i]);
                }
            }
            data = newData;
        }

        /// <summary>
        /// Vertical counterpart of PostProcessPixelsData. It counts how many distinct rows each
        /// unbroken vertical stretch of a group covers. When a stretch closes with 1 to 3 rows, or
        /// the group has at most 4 runs, it samples below and above the run's middle column to pick
        /// a target group. It then rebuilds the target's list as its runs below the group's first
        /// row, then the group's runs on the closing row, each joined to a nearby target run or
        /// inserted, then the remaining target runs.
        /// </summary>
        private static void PostProcessPixelsYData(ref List<Dictionary<string, object>> data, Texture2D texture)
        {
            List<Dictionary<string, object>> newData = new List<Dictionary<string, object>>();
            for (int i = 0; i < data.Count; ++i)
            {
                List<Vector3> item = data[i][horizontalPixelsDataKeyName] as List<Vector3>;
                int numberOfoccurrences = 0;
                float lastY = -10;


                for (int j = 0; j < item.Count; ++j)
                {
                    if (item.Count <= 0)
                        continue;

                    // A stretch closes at a jump of more than one row or at the group's last run.
                    if (Mathf.Abs(item[j].y - lastY) > pixelsYOverlaySize ||
                        j == item.Count - 1)
                    {
                        // && binds tighter than ||, so this reads as (the count is between 1 and
                        // 3) or (the group has at most 4 runs).
                        if (numberOfoccurrences > 0 && numberOfoccurrences < 4 ||
                            item.Count <= 4)
                        {
                            List<Color> closeColors = new List<Color>();
                            // Samples at the run's middle column, x + z / 2 truncated, one row
                            // below and one row above, skipping rows that fall off the texture.
                            if (item[j].y - pixelsYOverlaySize >= 0)
                            {
                                closeColors.Add(texture.GetPixel(
                                    (int)(item[j].x + item[j].z / 2),
                                    (int)(item[j].y - pixelsYOverlaySize)));
                            }
                            if (item[j].y + pixelsYOverlaySize < texture.height)
                            {
                                closeColors.Add(texture.GetPixel(
                                    (int)(item[j].x + item[j].z / 2),
                                    (int)(item[j].y + pixelsYOverlaySize)));
                            }

                            Color targetColor = closeColors[
                                FindClosestColor((Color)data[i][colorKeyName], closeColors)];

                            int targetIndex = 0;
                            for (int k = 0; k < data.Count; ++k)
                            {
                                if ((Color)data[i][colorKeyName] == targetColor)
                                {
                                    targetIndex = k;
                                    break;
                                }
                            }

                            List<Vector3> target = data[targetIndex][horizontalPixelsDataKeyName] as List<Vector3>;
                            int endIndex = 0;
                            List<Vector3> newPixelsData = new List<Vector3>();
                            // Target runs on rows below the group's first run are copied first;
                            // endIndex ends at the last such run, or stays 0 when there is none.
                            for (int k = 0; k < target.Count; ++k)
                            {
                                if (target[k].y < item[0].y)
                                {
                                    newPixelsData.Add(target[k]);
                                    endIndex = k;
                                }
                            }
                            for (int k = 0; k < item.Count; ++k)
                            {
                                bool targetPosibleFound = false;
                                if (item[k].y == item[j].y)
                                {
                                    for (int m = 0; m < target.Count; ++m)
                                    {
                                        if (target[m].y == item[k].y)
                                        {
                                            targetPosibleFound = true;
                                            if (item[k].x < target[m].x)
                                            {
                                                // Joins when the distance between the item's end and
                                                // the target's start is under 3 pixels, whichever
                                                // side it falls. Example: item (2, 5, 3) ends at 5
                                                // and target (7, 5, 4) starts at 7; |5 - 7| = 2, so
                                                // the target becomes (2, 5, 8).
                                                if (Mathf.Abs(item[k].x + item[k].z - target[m].x) <
                                                    (minRecognizablePixelsWidth + 3))
                                                {
                                                    target[m] = new Vector3(
                                                    item[k].x,
                                                    item[k].y,
                                                    item[k].z + target[m].z + pixelsXOverlaySize);
                                                    break;
                                                }
                                                else
                                                {
                                                    if (m < target.Count - 1)
                                                    {
                                                        if (target[m + 1].y == item[k].y)
                                                            continue;
                                                    }
                                                    newPixelsData.Add(item[k]);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (Mathf.Abs(target[m].x + target[m].z - item[k].x)<
                                                    (minRecognizablePixelsWidth + 3))
                                                {
                                                    target[m] = new Vector3(
                                                    target[m].x,
                                                    target[m].y,
                                                    target[m].z + item[k].z + pixelsXOverlaySize);
                                                    break;
                                                }
                                                else
                                                {
                                                    if (m < target.Count - 1)
                                                    {
                                                        if (target[m + 1].y == item[k].y)
                                                            continue;
                                                    }
                                                    newPixelsData.Add(item[k]);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (item[k].y > target[endIndex].y && !targetPosibleFound)
                                {
                                    newPixelsData.Add(item[k]);
                                    break;
                                }
                            }
                            // Target runs after endIndex are appended, the rebuilt list replaces
                            // the target's, and the current run is zeroed for removal.
                            for (int k = endIndex + 1; k < target.Count; ++k)
                            {
                                newPixelsData.Add(target[k]);
                            }
                            data[targetIndex][horizontalPixelsDataKeyName] = newPixelsData;
                            (data[i][horizontalPixelsDataKeyName] as List<Vector3>)[j] = Vector3.zero;
                        }
                        else
                        {
                            // Starts counting a new stretch at this run's row.
                            numberOfoccurrences = 1;
                            lastY = item[j].y;
                        }
                    }
                    else if (lastY != item[j].y)
                    {
                        // Counts each new row within a stretch once, even when several runs share
                        // that row.
                        numberOfoccurrences++;
                        lastY = item[j].y;
                    }
                }
                List<Vector3> widePixelsData = new List<Vector3>();
                for (int k = 0; k < (data[i][horizontalPixelsDataKeyName] as List<Vector3>).Count; ++k)
                {
                    if ((data[i][horizontalPixelsDataKeyName] as List<Vector3>)[k] != Vector3.zero)
                    {
                        widePixelsData.Add((data[i][horizontalPixelsDataKeyName] as
                                            List<Vector3>)[k]);
                    }
                }
                data[i][horizontalPixelsDataKeyName] = widePixelsData;
            }

            for (int i = 0; i < data.Count; ++i)
            {
                if ((data[i][horizontalPixelsDataKeyName] as List<Vector3>).Count > 0)
                {
                    newData.Add(data[i]);
                }
            }
            data = newData;
        }

        /// <summary>
        /// Folds every small group, one whose runs total fewer than 5 pixels, into the large group
        /// with the closest color. Runs exactly one pixel apart on the same row are merged, and
        /// other runs are interleaved by row. Whenever a small group exists, at least one large
        /// group must exist too, because FindClosestColor reads the first element of the list it is
        /// given.
        /// </summary>
        private static void PostProcessPixelsData2(ref List<Dictionary<string, object>> data)
        {
            List<int> bigGroupeIndexes = new List<int>();
            List<Color> bigGroupeColors = new List<Color>();
            for (int i = 0; i < data.Count; ++i)
            {
                Dictionary<string, object> item = data[i];
                int numberOfoccurrences = 0;

                List<Vector3> target = item[horizontalPixelsDataKeyName] as List<Vector3>;
                for (int j = 0; j < target.Count; ++j)
                {
                    // Adds run lengths, so this counts pixels rather than runs. Example: runs of
                    // length 2 and 2 total 4, a small group, while 2 and 3 total 5, a large one.
                    numberOfoccurrences += (int)target[j].z;
                }

                if (numberOfoccurrences >= 5)
                {
                    // These indexes are positions in data before any merging; data is not
                    // reordered until the final filter, so they stay valid through the loop.
                    bigGroupeIndexes.Add(i);
                    bigGroupeColors.Add((Color)item[colorKeyName]);
                }
            }

            List<Dictionary<string, object>> newData = new List<Dictionary<string, object>>();
            for (int i = 0; i < data.Count; ++i)
            {
                Dictionary<string, object> item = data[i];
                int numberOfoccurrences = 0;

                List<Vector3> source = item[horizontalPixelsDataKeyName] as List<Vector3>;

                for (int j = 0; j < source.Count; ++j)
                {
                    numberOfoccurrences += (int)source[j].z;
                }

                if (numberOfoccurrences < 5)
                {
                    // Maps the closest color's position in bigGroupeColors back to its index in
                    // data.
                    int targetIndex = bigGroupeIndexes[FindClosestColor((Color)data[i][colorKeyName],
                                                                        bigGroupeColors)];

                    List<Vector3> target = data[targetIndex][horizontalPixelsDataKeyName] as List<Vector3>;
                    Color targetColor = (Color)data[targetIndex][colorKeyName];
                    int endIndex = -1;
                    List<Vector3> newPixelsData = new List<Vector3>();
                    // Target runs on rows below the source's first row go first; endIndex marks
                    // the last target run already emitted, or -1 when there is none.
                    for (int j = 0; j < target.Count; ++j)
                    {
                        if (target[j].y < source[0].y)
                        {
                            newPixelsData.Add(target[j]);
                            endIndex = j;
                        }
                    }

                    for (int j = 0; j < source.Count; ++j)
                    {
                        bool targetPosibleFound = false;
                        for (int k = 0; k < target.Count; ++k)
                        {
                            if (target[k].y < source[0].y && endIndex < k)
                            {
                                newPixelsData.Add(target[k]);
                                endIndex = k;
                            }
                            // Same row: runs one pixel apart are emitted as one merged run
                            // covering the gap; otherwise both are emitted in x order, unless the
                            // next target run shares the row, in which case that run is tried
                            // first.
                            if (target[k].y == source[j].y)
                            {
                                if (source[j].x < target[k].x)
                                {
                                    if (source[j].x + source[j].z == target[k].x - pixelsXOverlaySize)
                                    {
                                        newPixelsData.Add(
                                            new Vector3(source[j].x,
                                                        source[j].y,
                                                        source[j].z + target[k].z + pixelsXOverlaySize));
                                    }
                                    else
                                    {
                                        if (k < target.Count - 1)
                                        {
                                            if (target[k + 1].y == source[j].y)
                                                continue;
                                        }
                                        newPixelsData.Add(source[j]);
                                        newPixelsData.Add(target[k]);
                                    }
                                }
                                else
                                {
                                    if (target[k].x + target[k].z == source[j].x - pixelsXOverlaySize)
                                    {
                                        newPixelsData.Add(
                                            new Vector3(target[k].x,
                                                        target[k].y,
                                                        target[k].z + source[j].z + pixelsXOverlaySize));
                                    }
                                    else
                                    {
                                        if (k < target.Count - 1)
                                        {
                                            if (target[k + 1].y == source[j].y)
                                                continue;
                                        }
                                        newPixelsData.Add(target[k]);
                                        newPixelsData.Add(source[j]);
                                    }
                                }
                                targetPosibleFound = true;
                                endIndex = k;
                                break;
                            }

                            // The target has passed the source's row without a match, so the
                            // source run is placed just before this target run.
                            if (target[k].y > source[j].y && !targetPosibleFound)
                            {
                                newPixelsData.Add(source[j]);
                                newPixelsData.Add(target[k]);
                                endIndex = k;
                                break;
                            }
                        }
                    }

                    // Appends the target runs after the last one used.
                    for (int j = endIndex + 1; j < target.Count; ++j)
                    {
                        newPixelsData.Add(target[j]);
                    }

                    data[targetIndex][horizontalPixelsDataKeyName] = newPixelsData;
                    // Empties the small group so the filter below removes it.
                    data[i][horizontalPixelsDataKeyName] = new List<Vector3>();
                }
            }

            for (int i = 0; i < data.Count; ++i)
            {
                if ((data[i][horizontalPixelsDataKeyName] as List<Vector3>).Count > 0)
                {
                    newData.Add(data[i]);
                }
            }
            data = newData;
        }

        /// <summary>
        /// With bigGroupes in ascending order, returns the nearest entries on either side of index:
        /// element 0 is the last entry below it and element 1 the first entry at or above it, each
        /// left at 0 when no such entry exists. Example: [2, 5, 9] with index 6 gives [5, 9], and
        /// index 10 gives [9, 0].
        /// </summary>
        private static int[] FindClosestGroupes(List<int> bigGroupes, int index)
        {
            int[] result = new int[2];
            for (int i = 0; i < bigGroupes.Count; ++i)
            {
                if (bigGroupes[i] < index)
                {
                    result[0] = bigGroupes[i];
                }
                else
                {
                    result[1] = bigGroupes[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index of the color with the smallest sum of absolute r, g, b and a
        /// differences; on a tie the earliest index wins, because only a strictly smaller sum
        /// replaces the current best. The list must not be empty. Example: for (1, 0, 0, 1) against
        /// (0.9, 0, 0, 1) and (1, 0.2, 0, 1), the sums are 0.1 and 0.2, so the result is 0.
        /// </summary>
        private static int FindClosestColor(Color mainColor, List<Color> colors)
        {
            float minDif;
            float currDif;
            int result = 0;
            minDif = Mathf.Abs(mainColor.r - colors[0].r) +
                                      Mathf.Abs(mainColor.g - colors[0].g) +
                                      Mathf.Abs(mainColor.b - colors[0].b) +
                                      Mathf.Abs(mainColor.a - colors[0].a);
            // Starts again at 0 and measures the first color a second time; that sum cannot be
            // strictly smaller than itself, so the result does not change.
            for (int i = 0; i < colors.Count; ++i)
            {
                currDif = Mathf.Abs(mainColor.r - colors[i].r) +
                          Mathf.Abs(mainColor.g - colors[i].g) +
                          Mathf.Abs(mainColor.b - colors[i].b) +
                          Mathf.Abs(mainColor.a - colors[i].a);
                if (currDif < minDif)
                {
                    minDif = currDif;
                    result = i;
                }
            }

            return result;
        }

        /// <summary>
        /// True when r, g and b each differ by less than the tolerance and both alphas exceed the
        /// cutoff; the difference between the two alphas is never compared. Example: (0.50, 0.20,
        /// 0.20, 1) and (0.505, 0.20, 0.20, 0.4) are similar, while a red of 0.52, or an alpha of
        /// 0.1 on either side, is not.
        /// </summary>
        private static bool AreColorsSimilar(Color firstColor, Color secondColor)
        {
            bool rValue = Mathf.Abs(firstColor.r - secondColor.r) < maxColorValueDifference;
            bool gValue = Mathf.Abs(firstColor.g - secondColor.g) < maxColorValueDifference;
            bool bValue = Mathf.Abs(firstColor.b - secondColor.b) < maxColorValueDifference;
            bool aValue = firstColor.a > minRecognizableAlphaValue &&
                                      secondColor.a > minRecognizableAlphaValue;

            return rValue && gValue && bValue && aValue;
        }
        #region OLD_LOGIC

        /// <summary>
        /// Turns a list of runs into outline polygons. Pass number step handles only runs that are
        /// the step-th run on their row. Each such run joins an existing strip when CanFindPath
        /// links it to that strip's last left point, or else opens a new strip. Passes continue
        /// until one handles no run. Each strip keeps a left edge (run start x) and a right edge
        /// (run end x + z), which are then widened, joined into loops and simplified.
        /// mainTextureAsTerrain must already be built, because CanFindPath reads it.
        /// </summary>
        private static List<List<Vector2>> ProcessRawData(List<Vector3> linesData)
        {
            List<List<Vector2>> result = new List<List<Vector2>>();
            List<List<Vector2>> part0 = new List<List<Vector2>>();
            List<List<Vector2>> part2 = new List<List<Vector2>>();
            int step = 1;
            while (true)
            {
                // pixelsOccurences is the 1-based position of the current run among the runs on
                // its row, with runs arriving row by row in x order. Example: runs (0,3,2),
                // (5,3,1), (0,4,4) get positions 1, 2 and 1, so pass 1 handles the first and third
                // and pass 2 the second.
                int pixelsOccurences = 1;
                float lastY = -1f;
                // The first run equals lastData on i = 0, so it keeps position 1.
                Vector3 lastData = linesData[0];

                for (int i = 0; i < linesData.Count; ++i)
                {
                    Vector3 currData = linesData[i];
                    if (currData != lastData)
                    {
                        if (currData.y == lastData.y)
                            pixelsOccurences++;
                        else
                            pixelsOccurences = 1;
                    }

                    if (pixelsOccurences == step)
                    {
                        #region COMBINE_VERTEXES
                        // lastY is -1 only until the pass handles its first run, and that run
                        // opens a strip without any path test.
                        if (lastY != -1)
                        {
                            bool pixelsAdded = false;
                            if (part0[part0.Count - 1].Count >0)
                            {                                
                                // The last left-edge point of the newest strip, converted to
                                // Vector3 with z = 0; only its x and y feed the path test.
                                Vector3 prevLine =
                                    (Vector3)part0[part0.Count - 1][part0[part0.Count - 1].Count - 1];

                                if (CanFindPath(
                                    (int)currData.x,
                                    (int)currData.y,
                                    (int)prevLine.x,
                                    (int)prevLine.y,
                                    true))
                                {
                                    pixelsAdded = true;
                                    // A jump of more than one row opens a new strip whose first
                                    // point sits one row below the run, giving the strip a bottom
                                    // edge; a run on the next row just extends the current strip.
                                    if (Mathf.Abs(lastY - currData.y) > 1)
                                    {
                                        part0.Add(new List<Vector2>());
                                        part2.Add(new List<Vector2>());
                                        part0[part0.Count - 1].Add(new Vector2(currData.x,
                                                                        currData.y - pixelsYOverlaySize));
                                        part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z,
                                                                        currData.y - pixelsYOverlaySize));
                                    }
                                    part0[part0.Count - 1].Add(new Vector2(currData.x, currData.y));
                                    part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z, currData.y));
                                    lastY = currData.y;
                                }
                                else
                                {
                                    // Falls back to testing every strip's last left point in order
                                    // and stops at the first one that is reachable.
                                    for (int j = 0; j < part0.Count; ++j)
                                    {
                                        if (part0[j].Count > 0)
                                        {
                                            prevLine =
                                            (Vector3)part0[j][part0[j].Count - 1];
                                            if (CanFindPath(
                                                (int)currData.x,
                                                (int)currData.y,
                                                (int)prevLine.x,
                                                (int)prevLine.y,
                                                true))
                                            {
                                                pixelsAdded = true;
                                                if (Mathf.Abs(prevLine.y - currData.y) > 1)
                                                {
                                                    part0.Add(new List<Vector2>());
                                                    part2.Add(new List<Vector2>());
                                                    part0[part0.Count - 1].Add(new Vector2(currData.x,
                                                                                    currData.y - pixelsYOverlaySize));
                                                    part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z,
                                                                                    currData.y - pixelsYOverlaySize));
                                                }
                                                part0[part0.Count - 1].Add(new Vector2(currData.x, currData.y));
                                                part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z, currData.y));
                                                lastY = currData.y;
                                                break;
                                            }
                                        }
                                    }

                                    // With no reachable strip, the run opens its own strip,
                                    // starting one row below it.
                                    if (!pixelsAdded)
                                    {
                                        part0.Add(new List<Vector2>());
                                        part2.Add(new List<Vector2>());
                                        part0[part0.Count - 1].Add(new Vector2(currData.x,
                                                                                    currData.y - pixelsYOverlaySize));
                                        part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z,
                                                                                    currData.y - pixelsYOverlaySize));
                                        part0[part0.Count - 1].Add(new Vector2(currData.x, currData.y));
                                        part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z, currData.y));
                                        lastY = currData.y;        
                                        pixelsAdded = true;
                                    }
                                }
                            }
                            else
                            {
                                pixelsAdded = true;
                                if (Mathf.Abs(lastY - currData.y) > 1)
                                {
                                    part0.Add(new List<Vector2>());
                                    part2.Add(new List<Vector2>());
                                    part0[part0.Count - 1].Add(new Vector2(currData.x,
                                                                    currData.y - pixelsYOverlaySize));
                                    part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z,
                                                                    currData.y - pixelsYOverlaySize));
                                }
                                part0[part0.Count - 1].Add(new Vector2(currData.x, currData.y));
                                part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z, currData.y));
                                lastY = currData.y;
                            }
                        }
                        else
                        {
                            part0.Add(new List<Vector2>());
                            part2.Add(new List<Vector2>());
                            part0[part0.Count - 1].Add(new Vector2(currData.x,
                                                                    currData.y - pixelsYOverlaySize));
                            part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z,
                                                                    currData.y - pixelsYOverlaySize));
                            part0[part0.Count - 1].Add(new Vector2(currData.x, currData.y));
                            part2[part2.Count - 1].Add(new Vector2(currData.x + currData.z, currData.y));
                            lastY = currData.y;
                        }
                        #endregion
                    }
                    lastData = currData;
                }

                step++;
                // No run was handled in this pass, meaning no row has this many runs, so the loop
                // ends.
                if (lastY == -1)
                    break;
            }


            // Finds the highest row among all left-edge points. Below, every strip is widened by
            // one pixel on each side, and points on that highest row are lifted by one so the top
            // edge sits above it.
            float maxY = -1;
            for (int i = 0; i < part0.Count; ++i)
            {
                for (int j = 0; j < part0[i].Count; ++j)
                {
                    if (part0[i][j].y > maxY)
                    {
                        maxY = part0[i][j].y;
                    }
                }
            }
            for (int i = 0; i < part0.Count; ++i)
            {
                for (int j = 0; j < part0[i].Count; ++j)
                {
                    if (part0[i][j].y == maxY)
                    {
                        part0[i][j] = new Vector2(part0[i][j].x - 1, part0[i][j].y + 1);
                        part2[i][j] = new Vector2(part2[i][j].x + 1, part2[i][j].y + 1);
                    }
                    else
                    {
                        part0[i][j] = new Vector2(part0[i][j].x - 1, part0[i][j].y);
                        part2[i][j] = new Vector2(part2[i][j].x+1, part2[i][j].y);
                    }
                }
            }


            // Each polygon is its left edge from bottom to top followed by its right edge from top
            // to bottom, which forms a closed loop; the part0 lists themselves become the results.
            for (int i = 0; i < part0.Count; ++i)
            {
                result.Add(part0[i]);
                for (int j = part2[i].Count - 1; j >= 0; --j)
                {                    
                    result[i].Add(part2[i][j]);
                }
            }

            PostProcessVertexData(ref result);

            OptimizeVertexData(ref result);

            return result;
        }

        /// <summary>
        /// Groups runs by reachability with GroupVertexData. For each group it builds a left edge
        /// from run starts and a right edge from run ends, and joins them into one loop: the left
        /// edge in run order, then the right edge reversed. A run on the same row as the previous
        /// one adds no left point and instead moves the last right point to its own end.
        /// </summary>
        private static List<List<Vector2>> ProcessRawData2(List<Vector3> linesData)
        {
            List<List<Vector2>> result = new List<List<Vector2>>();
            List<List<Vector3>> linesGroupes = GroupVertexData(linesData);

            foreach (List<Vector3> linesGroup in linesGroupes)
            {
                List<Vector2> part0 = new List<Vector2>();
                List<Vector2> part2 = new List<Vector2>();
                // The first run equals lastData, so it always adds both of its points.
                Vector3 lastData = linesGroup[0];
                for (int i = 0; i < linesGroup.Count; ++i)
                {
                    bool wideWallFound = false;
                    Vector3 currData = linesGroup[i];
                    if (currData != lastData)
                    {
                        if (currData.y == lastData.y)
                        {
                            part2[part2.Count - 1] = new Vector2(currData.x + currData.z,
                                                                    currData.y);
                            wideWallFound = true;
                        }
                    }

                    if (!wideWallFound)
                    {
                        part0.Add(new Vector2(currData.x, currData.y));
                        part2.Add(new Vector2(currData.x + currData.z, currData.y));
                    }
                    lastData = currData;
                }

                // curr refers to the same list as part0, so the right edge is appended to the
                // left-edge list itself.
                List<Vector2> curr = part0;
                for (int j = part2.Count - 1; j >= 0; --j)
                {
                    curr.Add(part2[j]);
                }
                result.Add(curr);
            }

            return result;
        }

        /// <summary>
        /// Adds each run to every existing group whose first run has a path to it on the shared
        /// terrain, or to a new group when none does, so one run can land in several groups.
        /// Example: if runs A and B connect and C connects to neither, the result is [[A, B], [C]].
        /// </summary>
        private static List<List<Vector3>> GroupVertexData(List<Vector3> linesData)
        {
            List<List<Vector3>> result = new List<List<Vector3>>();
            for (int i = 0; i < linesData.Count; ++i)
            {
                Vector3 currItem = linesData[i];
                bool itemAdded = false;
                if (result.Count > 0)
                {
                    for (int j = 0; j < result.Count; ++j)
                    {
                        Vector3 targetItem = result[j][0];
                        if (CanFindPath((int)targetItem.x, (int)targetItem.y,
                            (int)currItem.x,(int)currItem.y, false))
                        {
                            result[j].Add(currItem);
                            itemAdded = true;
                        }
                    }
                }
                if (!itemAdded)
                {
                    result.Add(new List<Vector3>());
                    result[result.Count - 1].Add(currItem);                    
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts an extra point wherever two consecutive points are more than maxPixelsDistance
        /// apart in x, placed at the first point's x and the second point's y, which replaces a
        /// long slanted segment with a vertical segment and a horizontal one. Example: (2, 5)
        /// followed by (20, 6) differ by 18 in x, so (2, 6) goes between them. Each group must hold
        /// at least one point, because the last point is read unconditionally.
        /// </summary>
        private static void PostProcessVertexData(ref List<List<Vector2>> vertexGroupes)
        {
            for (int i = 0; i < vertexGroupes.Count; ++i)
            {
                List<Vector2> group = vertexGroupes[i];
                List<Vector2> newTarget = new List<Vector2>();
                for (int j = 0; j < group.Count - 1; ++j)
                {
                    newTarget.Add(group[j]);
                    if (Mathf.Abs(group[j].x - group[j + 1].x) > maxPixelsDistance)
                    {
                        newTarget.Add(new Vector2(group[j].x, group[j + 1].y));
                    }
                }
                newTarget.Add(group[group.Count - 1]);
                vertexGroupes[i] = newTarget;
            }
        }

        /// <summary>
        /// Replaces the shared terrain: every cell of a terrainSize-square grid is first set to
        /// Wall, then each texture pixel's cell becomes Free when the pixel is similar to
        /// groupColor and Wall otherwise. CanFindPath then queries this grid.
        /// </summary>
        private static void CreateTerrainFromTextureData(Texture2D texture, Color groupColor)
        {
            mainTextureAsTerrain = new Terrain(terrainSize);
            Cell currCell = Cell.Wall;
            for (int i = 0; i < mainTextureAsTerrain.Size; ++i)
            {
                for (int j = 0; j < mainTextureAsTerrain.Size; ++j)
                {
                    mainTextureAsTerrain.SetCell(j, i, currCell);
                }
            }


            // Texture pixel (j, i) maps to terrain cell (j, i), with no scaling.
            for (int i = 0; i < texture.height; ++i)
            {
                for (int j = 0; j < texture.width; ++j)
                {
                    Color itemColor = texture.GetPixel(j, i);
                    currCell = AreColorsSimilar(itemColor, groupColor) ? Cell.Free : Cell.Wall;
                    mainTextureAsTerrain.SetCell(j, i, currCell);
                }
            }
        }

        /// <summary>
        /// Asks Pathfinder for a route between the two cells on the shared terrain and reports
        /// whether the result is non-null; the route itself is not kept, and searchDirectPath is
        /// passed through unchanged.
        /// </summary>
        private static bool CanFindPath(int startX, int startY, int endX, int endY, bool searchDirectPath = false)
        {

            bool canFindPath = false;
            List<IntVector2> path = Pathfinder.FindPath(
                new IntVector2(startX, startY),
                new IntVector2(endX, endY),
                mainTextureAsTerrain,
                searchDirectPath);

            if (path != null)
            {                
                canFindPath = true;
            }

            return canFindPath;
        }

        /// <summary>
        /// Makes three passes over each outline. In each pass, every interior point whose
        /// deflection is under minOptimizationAngle is marked using the positions at the start of
        /// that pass, then removed from the highest index down so the lower indexes stay valid. The
        /// first and last points are never removed. Example: (0,0), (1,0), (2,0) gives 0 degrees at
        /// the middle point, which is removed, while a right-angle corner gives 90 and stays.
        /// </summary>
        private static void OptimizeVertexData(ref List<List<Vector2>> vertices)
        {
            for (int i = 0; i < vertices.Count; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    List<int> badItemIndexes = new List<int>();
                    for (int k = 1; k < vertices[i].Count - 1; ++k)
                    {
                        float vertAngle = GetAngle(vertices[i][k - 1], vertices[i][k], vertices[i][k + 1]);
                        if (vertAngle<minOptimizationAngle)
                        {
                            badItemIndexes.Add(k);
                        }
                    }

                    for (int k = badItemIndexes.Count - 1; k >= 0; --k)
                    {
                        vertices[i].RemoveAt(badItemIndexes[k]);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the angle at p1 between p0 and p2 by the law of cosines and returns 180 minus it,
        /// so a straight line gives 0 and a hairpin gives nearly 180. Example: p0 (0,0), p1 (1,0),
        /// p2 (1,1) give sides 1, 1 and √2, a cosine of 0, an angle of 90 and a result of 90. If p1
        /// coincides with p0 or p2, the result is NaN, and NaN compares false against any
        /// threshold.
        /// </summary>
        private static float GetAngle(Vector2 p0, Vector2 p1, Vector2 p2)
        {
            float firstDist = Mathf.Sqrt((float)(Math.Pow(p1.x - p0.x, 2) + Math.Pow(p1.y - p0.y, 2)));
            float secondDist = Mathf.Sqrt((float)(Math.Pow(p1.x - p2.x, 2) + Math.Pow(p1.y - p2.y, 2)));
            float thirdDist = Mathf.Sqrt((float)(Math.Pow(p2.x - p0.x, 2) + Math.Pow(p2.y - p0.y, 2)));

            float result = 180 - Mathf.Acos((secondDist * secondDist + firstDist * firstDist -
            thirdDist * thirdDist) / (2 * secondDist * firstDist)) * Mathf.Rad2Deg;
            return result;
        }

        /// <summary>
        /// For each input position, samples a 2 by 2 block of alpha starting at that position: row
        /// by row to adjust x, then column by column to adjust y. Each average alpha a becomes t =
        /// (a - 0.5) * 2, and Mathf.Lerp, which clamps t to 0..1, moves x toward x - 1 and y toward
        /// y + 1 by t. Coverage at or below one half therefore leaves a coordinate where it is. The
        /// sum of the moved values, divided by 3, replaces the coordinate unless the t values total
        /// exactly 3.
        /// </summary>
        private static List<Vector2> GetCenterPosition(List<Vector2> targetVertices, Texture2D mainTexture)
        {
            List<Vector2> result = new List<Vector2>();

            float lastY = -1;
            bool equalOnStart = true;
            for (int i = 0; i < targetVertices.Count; ++i)
            {
                float xpos = targetVertices[i].x;
                float ypos = targetVertices[i].y;

                float xsum = 0;
                float ysum = 0;

                int error = 1;
                float xShift = 1;
                float valueFactor = 0;

                for (int y = (int)ypos; y <= ypos + error; y++)
                {
                    float alpha = 0;
                    ysum = 0;

                    for (int x = (int)xpos; x <= xpos + error; x++)
                    {
                        // Only the upper bound is checked, and it also admits x equal to the
                        // width; for coordinates outside the texture, GetPixel clamps or repeats
                        // according to the texture's wrap mode.
                        if (mainTexture.width >= x && mainTexture.height >= y)
                        {
                            alpha += mainTexture.GetPixel(x, y).a;
                            ysum++;
                        }
                    }
                    // Example: alphas 1 and 0.5 average 0.75, giving t = 0.5 and a half-pixel
                    // move; an average of 0.4 gives t = -0.2, which still adds to valueFactor but
                    // produces no move, because Lerp clamps it to 0.
                    alpha = (alpha / ysum - 0.5f) * 2;
                    valueFactor += alpha;
                    if (equalOnStart)
                        xsum += Mathf.Lerp(xpos, xpos - xShift, alpha);
                    else
                        xsum += Mathf.Lerp(xpos, xpos + xShift, alpha);
                }

                if (valueFactor != 3)
                    xpos = xsum = xsum / 3;


                xsum = 0;
                valueFactor = 0;
                // The second pass starts at the x just computed, truncated, so the y adjustment
                // samples the shifted block.
                for (int x = (int)xpos; x <= xpos + error; x++)
                {
                    float alpha = 0;
                    ysum = 0;

                    for (int y = (int)ypos; y <= ypos + error; y++)
                    {
                        if (mainTexture.width >= x && mainTexture.height >= y)
                        {
                            alpha += mainTexture.GetPixel(x, y).a;
                            ysum++;
                        }
                    }
                    alpha = (alpha / ysum - 0.5f) * 2;
                    valueFactor += alpha;
                    // xsum is reused here to sum the y values.
                    xsum += Mathf.Lerp(ypos, ypos + xShift, alpha);
                }

                if (valueFactor != 3)
                    ypos = xsum = xsum / 3;
                result.Add(new Vector2(xpos, ypos));
                lastY = ypos;
            }
            return result;
        }

        /// <summary>
        /// Applies the same alpha-driven nudge as GetCenterPosition, in place, to every outline,
        /// but over a 3 by 3 block centered on each vertex. The x move points left until a vertex
        /// lands on the same row as the previously adjusted one, and from then on it points right
        /// for the rest of that outline. Dividing by 3 matches the three rows or columns: when all
        /// three are fully opaque, the t values total 3 and the vertex stays where it is.
        /// </summary>
        private static void SmoothVertices(ref List<List<Vector2>> vertices, Texture2D mainTexture)
        {
            for (int i = 0; i < vertices.Count; ++i)
            {
                float lastY = -1;
                bool equalOnStart = true;
                for (int j = 0; j < vertices[i].Count; ++j)
                {
                    float xpos = vertices[i][j].x;
                    float ypos = vertices[i][j].y;

                    // equalOnStart flips at most once per outline and never back; lastY holds the
                    // adjusted y of the previous vertex, and it starts at -1, so a first vertex on
                    // a non-negative row does not trigger the flip.
                    if (equalOnStart && lastY == ypos)
                    {
                        equalOnStart = false;
                    }

                    float xsum = 0;
                    float ysum = 0;

                    int error = 1;
                    float xShift = 1;
                    float valueFactor = 0;

                    for (int y = (int)ypos - error; y <= ypos + error; y++)
                    {
                        float alpha = 0;
                        ysum = 0;

                        for (int x = (int)xpos - error; x <= xpos + error; x++)
                        {
                            if (mainTexture.width >= x && mainTexture.height >= y)
                            {
                                alpha += mainTexture.GetPixel(x, y).a;
                                ysum++;
                            }
                        }
                        alpha = (alpha / ysum - 0.5f) * 2;
                        valueFactor += alpha;
                        if (equalOnStart)
                            xsum += Mathf.Lerp(xpos, xpos - xShift, alpha);
                        else
                            xsum += Mathf.Lerp(xpos, xpos + xShift, alpha);
                    }

                    // Example: row averages of 1, 1 and 0.75 give t values 1, 1 and 0.5 (total
                    // 2.5), so while moves still point left, x becomes ((x - 1) + (x - 1) + (x -
                    // 0.5)) / 3, which is x - 5/6.
                    if (valueFactor != 3)
                        xpos = xsum = xsum / 3;


                    xsum = 0;
                    valueFactor = 0;
                    for (int x = (int)xpos - error; x <= xpos + error; x++)
                    {
                        float alpha = 0;
                        ysum = 0;

                        for (int y = (int)ypos - error; y <= ypos + error; y++)
                        {
                            if (mainTexture.width >= x && mainTexture.height >= y)
                            {
                                alpha += mainTexture.GetPixel(x, y).a;
                                ysum++;
                            }
                        }
                        alpha = (alpha / ysum - 0.5f) * 2;
                        valueFactor += alpha;
                        xsum += Mathf.Lerp(ypos, ypos + xShift, alpha);
                    }

                    if (valueFactor != 3)
                        ypos = xsum = xsum / 3;
                    // Writes the adjusted point back, so the next vertex's row comparison uses
                    // adjusted coordinates.
                    vertices[i][j] = new Vector2(xpos, ypos);
                    lastY = ypos;
                }
            }
        }

        #endregion
    }
}
