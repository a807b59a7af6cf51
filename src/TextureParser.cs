/*
 * Turns a texture into outlines, one set per colour group. GetRawTextureData scans the texture
 * once per group and records the group's pixels as horizontal runs. For each group,
 * CollectTextureData rebuilds the static pathfinding terrain with that group's pixels free, then
 * hands the runs to ProcessRawData, which chains runs from row to row into vertex lists. The
 * terrain is shared between CreateTerrainFromTextureData and CanFindPath, so it must be built for
 * a group before that group's runs are processed. OptimizeVertexData and SmoothVertices edit such
 * vertex lists in place: the first thins near-straight points and the second shifts points by
 * nearby alpha.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextureParser
{
    #region Private static fields

    /// <summary>
    /// A pixel below this alpha is skipped unless a run is already open, so a nearly transparent
    /// pixel can never start a run or set a group colour.
    /// </summary>
    private const float minRecognizableAlphaValue = 0.55f;
    private const float maxColorValueDifference = 0.01f; // from 0 to 1
    private const float minOptimizationAngle = 6f;
    private const int terrainSize = 9; // grid of 2^9 + 1 cells a side

    private const string colorKeyName = "color";
    private const string pixelsDataKeyName = "pixelsData";

    
    /// <summary>
    /// Rebuilt by CreateTerrainFromTextureData for each group and read by CanFindPath, so at any
    /// moment it holds only the group processed last.
    /// </summary>
    private static Terrain mainTextureAsTerrain = null; // для поиска пути, чтобы чисто для алгоритма Pathfinder

    #endregion

    #region Public static methods

    /// <summary>
    /// The result is keyed "0", "1" and so on, in the order groups were found; each value holds
    /// "color" and "vertices", a list of outlines. When no pixel reaches minRecognizableAlphaValue,
    /// a warning is logged and an empty dictionary comes back.
    /// </summary>
    public static Dictionary<string, object> CollectTextureData(Texture2D texture)
    {
        Dictionary<string, object> mainReturnDict = new Dictionary<string,object>();

        List<Dictionary<string, object>> rawTextureData = GetRawTextureData(texture);
        if (rawTextureData.Count == 0)
        {
            Debug.LogWarning("Empty texture data. Please check texture import settings");
            return mainReturnDict;
        }

		for(int i=0; i<rawTextureData.Count; ++i)
        {
            Dictionary<string, object> textureDict = rawTextureData[i];
            mainReturnDict[i.ToString()] = new Dictionary<string, object>();
            Dictionary<string, object> pixelDataDict = new Dictionary<string,object>();
			// This has to run before ProcessRawData on the next lines, because CanFindPath inside
			// it searches the terrain built here for this colour.
			CreateTerrainFromTextureData(texture, (Color)textureDict[colorKeyName]);
            pixelDataDict[colorKeyName] = (Color)textureDict[colorKeyName];
            pixelDataDict["vertices"] = new Dictionary<string, object>();
            // GetRawTextureData stores a group only when it has at least one run, and
            // ProcessRawData relies on that when it reads the list's first entry.
            List<List<Vector2>> pixelVertices = ProcessRawData(textureDict[pixelsDataKeyName] as List<Vector3>);
            pixelDataDict["vertices"] = pixelVertices;
            mainReturnDict[i.ToString()] = pixelDataDict;
        }

        return mainReturnDict;
    }

    #endregion

    #region Private static methods

    /// <summary>
    /// Each pass of the while loop scans every row and takes as its colour the first visible pixel
    /// that is not similar to an earlier group. It then records each run of similar pixels as
    /// Vector3(startX, y, length). A pass that finds no new colour ends the loop. Example: in the
    /// red pass, row 2 = [clear, red, red, blue, red] gives (1, 2, 2) and (4, 2, 1).
    /// </summary>
    private static List<Dictionary<string, object>> GetRawTextureData(Texture2D texture)
    {
        List<Dictionary<string, object>> textureData = new List<Dictionary<string, object>>();
        List<Color> groupsColorsData = new List<Color>();
        List<Vector3> groupLinesDataArray;
        List<List<Vector3>> groupsData = new List<List<Vector3>>();
        bool isAllTextureChecked = false;

        while (!isAllTextureChecked)
        {
            Color currentGroupColor = new Color();
            groupLinesDataArray = new List<Vector3>();
                
            // проходимся по всем y, чтобы собрать данные о координатах x и y пикселей, попадающих в текущую цветовую группу
            for (int j = 0; j < texture.height; ++j)
            {
                int currentLineLength = 0;
                
                // проходимся по всем X, чтобы собрать данные о всех строках
                for (int i = 0; i < texture.width; ++i)
                {
                    Color pixel = texture.GetPixel(i, j);

                    if (pixel.a < minRecognizableAlphaValue && currentLineLength == 0)
                        continue;

                    // при первом же пикселе в таком цвете y и x данные сохраняются
                    if (currentGroupColor == new Color())
                    {
                        // проверяем, не попадает ли цвет текущего пикселя в уже ранее добавленные группы
                        {
                            bool isFindSimilarGroupColor = false;
                            foreach(Color colorFormer in groupsColorsData)
                            {
                                if (AreColorsSimilar(pixel, colorFormer))
                                {
                                    isFindSimilarGroupColor = true;
                                    break;
                                }
                                    
                            }
                            // Until this pass has a colour, pixels of already collected groups are
                            // passed over; once it has one, they fall to the else branch and end a
                            // run or never start one.
                            if (isFindSimilarGroupColor)
                                continue;
                        }

                        // если такого цвета группы нет, то создаем новый и добавляем его в список цветов групп
                        currentGroupColor = pixel;
                        groupsColorsData.Add(currentGroupColor);
                        // The pixel that sets the colour is also the first pixel of its run, so
                        // its column counts toward the run length.
                        ++currentLineLength;
                    }
                    else
                    {
                        if (!AreColorsSimilar(pixel, currentGroupColor))
                        {
                            if (currentLineLength > 0)
                            {
                                // i is the first column past the run, so the start is i minus the
                                // length: a run of length 2 that ends at i = 3 is stored as (1, j,
                                // 2).
                                groupLinesDataArray.Add(new Vector3(i - currentLineLength, j, currentLineLength));
                            }
                            currentLineLength = 0;
                            // данные для строки хранятся в виде вектора (Vector3(x, y, z)), x - начальная координата X
                            // y - координата Y, z - длина строки
                        }
                        else
                            ++currentLineLength;
                    }
                }
                // A run still open at the row's end reaches the last column.
                if (currentLineLength > 0)
                    groupLinesDataArray.Add(new Vector3(texture.width - currentLineLength, j, currentLineLength));
            }
            // No colour was found in this pass, so every visible pixel already belongs to a group
            // and the scan is finished.
            if (currentGroupColor == new Color())
            {
                isAllTextureChecked = true;
                break;
            }

            // добавляем информацию о строке для группы вертикальных координат
            if (groupLinesDataArray.Count > 0)
            {
                textureData.Add(new Dictionary<string, object>());
                textureData[textureData.Count - 1][colorKeyName] = currentGroupColor;
                textureData[textureData.Count - 1][pixelsDataKeyName] = groupLinesDataArray;
                groupsData.Add(groupLinesDataArray);
            }
        }
        // Writes the runs of all groups as JSON to 1.json in the current working directory,
        // replacing any earlier file. This happens on every call, even when no group was found.
        string encoded  = Com.Norbenia.Utils.Json.Serialize(groupsData);
        FileStream fs = new FileStream("1.json", FileMode.Create);
        byte[] info = System.Text.Encoding.UTF8.GetBytes(encoded);
        fs.Write(info, 0, info.Length);
        fs.Close();

        return textureData;
    }

    /// <summary>
    /// Returns true only when r, g, b and a each differ by less than maxColorValueDifference: 0.50
    /// and 0.505 match, 0.50 and 0.52 do not. The test is not transitive, so a pixel close to two
    /// group colours ends up in the runs of both groups.
    /// </summary>
    private static bool AreColorsSimilar(Color firstColor, Color secondColor)
    {
        bool isColorDifferenceValid = Mathf.Abs(firstColor.r - secondColor.r) < maxColorValueDifference;
        isColorDifferenceValid &= Mathf.Abs(firstColor.g - secondColor.g) < maxColorValueDifference;
        isColorDifferenceValid &= Mathf.Abs(firstColor.b - secondColor.b) < maxColorValueDifference;
        isColorDifferenceValid &= Mathf.Abs(firstColor.a - secondColor.a) < maxColorValueDifference;
        return isColorDifferenceValid;
    }

    /// <summary>
    /// Pass k of the outer loop takes the k-th run of every row and chains those runs into outlines
    /// in increasing y. Each run adds left points (x, y) and (x, y + 0.999) and right points (x +
    /// z, y) and (x + z, y + 0.999); x + z is one column past the run's last pixel. Each outline is
    /// its left points followed by its right points in reverse, so the single run (1, 2, 2) gives
    /// (1,2), (1,2.999), (3,2.999), (3,2).
    /// </summary>
    private static List<List<Vector2>> ProcessRawData(List<Vector3> linesData)
    {
        List<List<Vector2>> returnData = new List<List<Vector2>>();
        List<List<Vector2>> leftCoordinatesData = new List<List<Vector2>>();
        List<List<Vector2>> rightCoordinatesData = new List<List<Vector2>>();

        int currentLineDataIndex = 1;
        while (true)
        {
            int similarY = 1;
            float lastY = -1;
            Vector3 lastVector = linesData[0];
            for (int j = 0; j < linesData.Count; ++j)
            {
                Vector3 currentLine = linesData[j];
                // The first entry equals lastVector, so similarY stays 1 for it. After that,
                // similarY is the run's 1-based position within its row: the second run in row 4
                // gets 2.
                if (currentLine != lastVector)
                {
                    if (currentLine.y == lastVector.y)
                        ++similarY;
                    else
                        similarY = 1;
                }
                if (similarY == currentLineDataIndex)
                {
                    if (lastY != -1)
                    {
                        bool isConnectionShapePathFound = false;
                        if (leftCoordinatesData[leftCoordinatesData.Count - 1].Count > 0)
                        {
                            // The first left vertex of an outline is the top-left corner of its
                            // first run. The candidate run joins the outline only if the
                            // pathfinder reaches that corner from the run's start on this group's
                            // terrain.
                            Vector3 lastVertex = (Vector3)leftCoordinatesData[leftCoordinatesData.Count - 1][0];
                            if (CanFindPath((int)currentLine.x, (int)currentLine.y, (int)lastVertex.x, (int)lastVertex.y, true))
                            {
                                isConnectionShapePathFound = true;
                                // Even when a path exists, a run more than one row below the last
                                // accepted run starts a new outline: y 3 after y 1 splits it, y 2
                                // after y 1 continues it.
                                if (Mathf.Abs(lastY - currentLine.y) > 1)
                                {
                                    leftCoordinatesData.Add(new List<Vector2>());
                                    rightCoordinatesData.Add(new List<Vector2>());
                                }
                                leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y));
                                rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y));

                                leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y + 0.999f));
                                rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y + 0.999f));
                                lastY = currentLine.y;
                            }
                            if (!isConnectionShapePathFound)
                            {
                                leftCoordinatesData.Add(new List<Vector2>());
                                rightCoordinatesData.Add(new List<Vector2>());
                                leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y));
                                rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y));

                                leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y + 0.999f));
                                rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y + 0.999f));
                                lastY = currentLine.y;
                                isConnectionShapePathFound = true;
                            }
                        }
                        else
                        {
                            isConnectionShapePathFound = true;
                            if (Mathf.Abs(lastY - currentLine.y) > 1)
                            {
                                leftCoordinatesData.Add(new List<Vector2>());
                                rightCoordinatesData.Add(new List<Vector2>());
                            }
                          
                            leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y));
                            rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y));

                            leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y + 0.999f));
                            rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y + 0.999f));
                            lastY = currentLine.y;
                        }
                    }
                    else
                    {
                        // lastY == -1 marks the first matching run of this pass, which always
                        // opens a new outline.
                        leftCoordinatesData.Add(new List<Vector2>());
                        rightCoordinatesData.Add(new List<Vector2>());
                        leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y));
                        rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y));

                        leftCoordinatesData[leftCoordinatesData.Count - 1].Add(new Vector2(currentLine.x, currentLine.y + 0.999f));
                        rightCoordinatesData[rightCoordinatesData.Count - 1].Add(new Vector2(currentLine.x + currentLine.z, currentLine.y + 0.999f));
                        lastY = currentLine.y;
                    }
                }
                lastVector = currentLine;
            }
            // On to the next position within each row. A pass that matched nothing leaves lastY at
            // -1, and the loop stops there, since no row with fewer than k runs can have k + 1.
            ++currentLineDataIndex;
            // группа вершин окончена
            if (lastY == -1)
                break;
        }


        for (int i = 0; i < leftCoordinatesData.Count; ++i)
        {
            // returnData[i] refers to the same list as leftCoordinatesData[i], so the reversed
            // right points are appended to that list itself.
            returnData.Add(leftCoordinatesData[i]);
            for (int j = rightCoordinatesData[i].Count - 1; j >= 0; --j)
            {
                returnData[i].Add(rightCoordinatesData[i][j]);
            }
        }

        return returnData;
    }

    /// <summary>
    /// Every cell of the Size by Size terrain is first set to Wall, so cells outside the texture
    /// stay blocked. Then each pixel's cell (column, row) becomes Free when its colour matches
    /// groupColor and Wall otherwise.
    /// </summary>
    private static void CreateTerrainFromTextureData(Texture2D texture, Color groupColor)
    {
        mainTextureAsTerrain = new Terrain(terrainSize);
        Cell cell = Cell.Wall;
        for (int i = 0; i < mainTextureAsTerrain.Size; ++i)
            for (int j = 0; j < mainTextureAsTerrain.Size; ++j)
            {
                mainTextureAsTerrain.SetCell(j, i, cell);
            }

        for (int i = 0; i < texture.height; ++i)
            for (int j = 0; j < texture.width; ++j)
            {
                Color pixel = texture.GetPixel(j, i);
                cell = AreColorsSimilar(pixel, groupColor) ? Cell.Free : Cell.Wall;
                mainTextureAsTerrain.SetCell(j, i, cell);
            }
    }
        
    /// <summary>
    /// Any non-null path from Pathfinder counts as reachable; searchDirectPath is passed on
    /// unchanged.
    /// </summary>
    private static bool CanFindPath(int startX, int startY, int endX, int endY, bool searchDirectPath = false)
    {
        bool returnValue = false;
        List<IntVector2> path = Pathfinder.FindPath(new IntVector2(startX, startY), new IntVector2(endX, endY), mainTextureAsTerrain, searchDirectPath);
        if (path != null)
            returnValue = true;
        return returnValue;
    }

    /// <summary>
    /// Runs three rounds per outline. Each round measures the interior vertices only, so the first
    /// and last vertices always stay. A whole round is measured before anything is deleted, so two
    /// neighbouring near-straight vertices can both be removed in the same round.
    /// </summary>
    private static void OptimizeVertexData(ref List<List<Vector2>> vertices)
    {
        for (int i = 0; i < vertices.Count; ++i)
        {
            for (int k = 0; k < 3; ++k)
            {
                List<int> IndicesToRemove = new List<int>();
                for (int j = 1; j < vertices[i].Count - 1; ++j)
                {
                    float angle = GetAngle(vertices[i][j-1], vertices[i][j], vertices[i][j+1]);
                    if (angle < minOptimizationAngle)
                        IndicesToRemove.Add(j);
                }
                // начиная с крайнего, удаляем те, углы с соседями у которых меньше 6 градусов
                for(int j = IndicesToRemove.Count- 1; j >= 0; --j)
                    vertices[i].RemoveAt(IndicesToRemove[j]);
            }
            
        }
    }

    /// <summary>
    /// Returns the turning angle at p1 in degrees. The law of cosines gives the interior angle from
    /// side lengths a, b and c; the result of Acos is converted from radians to degrees and
    /// subtracted from 180. Points (0,0), (1,0), (2,0) give 0, and (0,0), (1,0), (1,1) give 90. If
    /// p1 coincides with a neighbour, the ratio is 0/0 and the angle is NaN, so the &lt; test fails
    /// and the vertex stays.
    /// </summary>
    private static float GetAngle(Vector2 p0, Vector2 p1, Vector2 p2)
    {
        float a = Mathf.Sqrt((float)(Math.Pow(p1.x - p0.x, 2f) + Math.Pow(p1.y - p0.y, 2f)));
        float b = Mathf.Sqrt((float)(Math.Pow(p1.x - p2.x, 2) + Math.Pow(p1.y - p2.y, 2)));
        float c = Mathf.Sqrt((float)(Math.Pow(p2.x - p0.x, 2) + Math.Pow(p2.y - p0.y, 2)));
        float angle = 180 - Mathf.Acos((b * b + a * a - c * c) / (2 * b * a)) * 57.2957795f;

        return angle;
    }

    /// <summary>
    /// Moves each vertex along x first, then along y using the new x. For x, each of the three rows
    /// around the vertex scores (mean alpha of its nearby pixels - 0.5) * 2. Mathf.Lerp clamps its
    /// factor to 0..1, so a row yields x - score for a positive score and x otherwise. Example at x
    /// = 5 with scores 1, 0 and -1: (4 + 5 + 5) / 3 ≈ 4.67.
    /// </summary>
    private static void SmoothVertices(ref List<List<Vector2>> vertices, Texture2D mainTexture)
    {
        for (int i = 0; i < vertices.Count; ++i)
        {
            for (int j = 0; j < vertices[i].Count; ++j)
            {
                float x = vertices[i][j].x;
                float y = vertices[i][j].y;
                float returnX = 0;
                float returnY = 0;

                int nearPointsRadius = 1;
                float positionOffsetDistance = 1;
                float currentTotalPixelsToProcess = 0;

                float checkTroughtX = 0;
                for (int m = (int)y - nearPointsRadius; m <= y + nearPointsRadius; ++m)
                {
                    float score = 0;
                    currentTotalPixelsToProcess = 0;
                    for (int n = (int)x - nearPointsRadius; n <= x + nearPointsRadius; ++n)
                    {
                        // Pixels past width or height are left out of the mean, so vertices at the
                        // edge average fewer samples.
                        if (mainTexture.width >= n && mainTexture.height >= m)
                        {
                            score += mainTexture.GetPixel(n, m).a;
                            ++currentTotalPixelsToProcess;
                        }
                    }
                    score = (score / currentTotalPixelsToProcess - 0.5f) * 2;
                    checkTroughtX += score;
                    returnX += Mathf.Lerp(x, x - positionOffsetDistance, score);
                }
                // When all three rows are fully opaque the scores sum to 3 and x stays where it
                // is; averaging would have moved it a whole pixel to x - 1.
                if (checkTroughtX != 3)
                {
                    x = returnX / 3;
                }

                float checkThroughtY = 0;
                for (int m = (int)x - nearPointsRadius; m <= x + nearPointsRadius; ++m)
                {
                    float score = 0;
                    currentTotalPixelsToProcess = 0;
                    for (int n = (int)y - nearPointsRadius; n <= y + nearPointsRadius; ++n)
                    {
                        if (mainTexture.width >= m && mainTexture.height >= n)
                        {
                            score += mainTexture.GetPixel(m, n).a;
                            ++currentTotalPixelsToProcess;
                        }
                    }
                    score = (score / currentTotalPixelsToProcess - 0.5f) * 2;
                    checkThroughtY += score;
                    // The y step mirrors the x step but moves toward y + 1, and it reads columns
                    // around the already smoothed x.
                    returnY += Mathf.Lerp(y, y + positionOffsetDistance, score);
                }
                if (checkThroughtY != 3)
                {
                    y = returnY / 3;
                }

                vertices[i][j] = new Vector2(x, y);
            }
        }
    }

    #endregion
}
