/*
 * On each left mouse click, loads an atlas image and its JSON description from Resources, copies
 * each listed sub-texture into its own Texture2D and passes it to
 * TextureParser.CollectTextureData. CreateSpriteMeshObject then triangulates each returned outline
 * with the TriangleNet library through CreateMesh, joins the pieces with CombineMeshes, attaches
 * the result to a new GameObject and saves it as JSON. The mainData and texture fields carry each
 * sub-texture's results from Test to the mesh code and to the TestAntiAliasing coroutine.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureParsingTester : MonoBehaviour {
    /// <summary>
    /// Result of the latest CollectTextureData call; CreateSpriteMeshObject reads it, so Test must
    /// set it first.
    /// </summary>
    Dictionary<string, object> mainData;
    public int currentTextureID = 5;
    float xP = -10f, yP;
    float xC, yC;
    Texture2D texture;

    void Start() {
    }

    void Update() {
        // A click rebuilds and writes every sub-texture mesh within that single frame.
        if (Input.GetMouseButtonDown(0)) {
            Test();
        }
    }

    void OnDrawGizmos() {
    }

    public void Test() {
        Texture2D mainTexture = Resources.Load<Texture2D>(Velterel.Constants.BoneAnimations.CarsDirectory + "PinkCar/texture");
        // The same resource path yields both the image and the JSON description, which lists
        // sub-textures under "SubTexture".
        TextAsset file = Resources.Load<TextAsset>(Velterel.Constants.BoneAnimations.CarsDirectory + "PinkCar/texture");
        TextReader tr = new StringReader(file.text);
        Dictionary<string, object> atlasData = Com.Norbenia.Utils.Json.Deserialize(tr) as Dictionary<string, object>;
        Debug.Log("startTime:" + Time.realtimeSinceStartup);

        foreach (Dictionary<string, object> subTextureData in atlasData["SubTexture"] as List<object>) {
            // Values are parsed as float and truncated, so "12.0" and "12" both give 12.
            int width = (int)float.Parse(subTextureData["width"].ToString());
            int textureX = (int)float.Parse(subTextureData["x"].ToString());
            int height = (int)float.Parse(subTextureData["height"].ToString());
            // The atlas measures y from the top, GetPixels from the bottom: a 1024-pixel texture,
            // y = 100 and height 50 give a start row of 1024 - 50 - 100 = 874.
            int textureHeight = mainTexture.height - height - (int)float.Parse(subTextureData["y"].ToString());
            texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.SetPixels(mainTexture.GetPixels(textureX, textureHeight, width, height));
            texture.Apply();
            mainData = TextureParser.CollectTextureData(texture);
            CreateSpriteMeshObject(subTextureData["name"].ToString());
        }

        Debug.Log("endTime:" + Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Merges one mesh per outline of every colour group, and writes x and y of each vertex, the
    /// triangle indices and the colours to name.json in the working directory, replacing any
    /// existing file.
    /// </summary>
    private void CreateSpriteMeshObject(string name) {
        GameObject spriteObject = null;
        Mesh combinedMesh = null;
        spriteObject = new GameObject(name);
        combinedMesh = new Mesh();
        List<Mesh> meshes = new List<Mesh>();
        Debug.Log("start creating" + Time.realtimeSinceStartup);

        // Keys "0" to Count - 1 are read, so mainData must use consecutive string keys starting at
        // "0".
        for (int i = 0; i < mainData.Count; i++) {
            Dictionary<string, object> subTexture = mainData[i.ToString()] as Dictionary<string, object>;
            List<List<Vector2>> vertices = subTexture["vertices"] as List<List<Vector2>>;
            Color color = (Color)subTexture["color"];
            color = new Color(color.r, color.g, color.b, 1f);
            List<List<Vector2>> externalVertices = vertices;
            List<List<List<Vector2>>> internalVertices = new List<List<List<Vector2>>>();

            for (int j = 0; j < externalVertices.Count; j++) {
                // Each outline gets a fresh mesh; one with fewer than three points stays empty but
                // is still added.
                Mesh mesh = new Mesh();
                CreateMesh(externalVertices[j], color, ref mesh);
                meshes.Add(mesh);
            }
        }

        combinedMesh = CombineMeshes(meshes);
        Shader shader = Shader.Find(Velterel.Constants.ShaderNames.TextureAndVerticesColor);
        Material material = new Material(shader);
        spriteObject.AddComponent<MeshRenderer>().material = material;
        spriteObject.AddComponent<MeshFilter>().mesh = combinedMesh;
        Vector3[] vertices2 = combinedMesh.vertices;
        int[] triangles = combinedMesh.triangles;
        Color[] colors = combinedMesh.colors;
        Dictionary<string, float>[] vertices2Data = new Dictionary<string, float>[vertices2.Length];

        for (int i = 0; i < vertices2Data.Length; i++) {
            vertices2Data[i] = new Dictionary<string, float>();
            vertices2Data[i]["x"] = vertices2[i].x;
            vertices2Data[i]["y"] = vertices2[i].y;
        }

        Dictionary<string, float>[] colorsData = new Dictionary<string, float>[colors.Length];

        for (int i = 0; i < colorsData.Length; i++) {
            colorsData[i] = new Dictionary<string, float>();
            colorsData[i]["r"] = colors[i].r;
            colorsData[i]["g"] = colors[i].g;
            colorsData[i]["b"] = colors[i].b;
            colorsData[i]["a"] = colors[i].a;
        }

        string result = Com.Norbenia.Utils.Json.Serialize(new Dictionary<string, object> { { "v", vertices2Data }, { "t", triangles }, { "c", colorsData } });
        FileStream fs = new FileStream(name + ".json", FileMode.Create);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(result);
        fs.Write(data, 0, data.Length);
        fs.Close();
    }

    /// <summary>
    /// Triangulates the closed outline and appends the result to mesh, each triangle with three
    /// vertices of its own, all coloured color.
    /// </summary>
    private void CreateMesh(List<Vector2> externalVertices, Color color, ref Mesh mesh) {
        TriangleNet.Geometry.InputGeometry geometry = new TriangleNet.Geometry.InputGeometry();
        List<TriangleNet.Geometry.Point> tVertices = new List<TriangleNet.Geometry.Point>();

        foreach (Vector2 v in externalVertices) {
            tVertices.Add(new TriangleNet.Geometry.Point(v.x, v.y));
        }

        if (tVertices.Count < 3) {
            return;
        }

        geometry.AddRing(tVertices, 0);

        TriangleNet.Mesh m = new TriangleNet.Mesh();
        m.Triangulate(geometry);

        int step = 0;
        Dictionary<int, TriangleNet.Data.Triangle> triangles = m.triangles;

        List<Vector3> vertices = new List<Vector3>(triangles.Count * 3);
        List<int> indices = new List<int>(triangles.Count * 3);

        foreach (var t in triangles) {
            TriangleNet.Data.Triangle tri = t.Value;
            TriangleNet.Data.Vertex v0 = tri.GetVertex(0);
            TriangleNet.Data.Vertex v1 = tri.GetVertex(1);
            TriangleNet.Data.Vertex v2 = tri.GetVertex(2);
            Vector3 p0 = new Vector3(v0.x, v0.y, 0f);
            Vector3 p1 = new Vector3(v1.x, v1.y, 0f);
            Vector3 p2 = new Vector3(v2.x, v2.y, 0f);
            vertices.Add(p0);
            vertices.Add(p1);
            vertices.Add(p2);
            // Indices are written in reverse, flipping each triangle's winding.
            indices.Add(step + 2);
            indices.Add(step + 1);
            indices.Add(step + 0);
            step += 3;
        }

        Vector3[] tmpVertices = new Vector3[mesh.vertices.Length + vertices.ToArray().Length];
        int vr = mesh.vertices.Length;

        for (int i = 0; i < tmpVertices.Length; i++) {
            if (i < mesh.vertices.Length) {
                tmpVertices[i] = mesh.vertices[i];
            } else {
                tmpVertices[i] = vertices.ToArray()[i - mesh.vertices.Length];
            }
        }

        mesh.vertices = tmpVertices;

        int[] tmpIndices = new int[mesh.triangles.Length + indices.ToArray().Length];

        for (int i = 0; i < tmpIndices.Length; i++) {
            if (i < mesh.triangles.Length) {
                tmpIndices[i] = mesh.triangles[i];
            } else {
                // New indices are offset by the old index count; every triangle owns three fresh
                // vertices, so index count equals vertex count and the offset lands on the
                // appended vertices.
                tmpIndices[i] = indices.ToArray()[i - mesh.triangles.Length] + mesh.triangles.Length;
            }
        }

        mesh.triangles = tmpIndices;
        mesh.RecalculateNormals();

        Vector3[] vertices2 = mesh.vertices;
        Color[] col = new Color[vertices2.Length];

        for (int i = 0; i < vertices2.Length; i++) {
            if (i < vr) {
                col[i] = mesh.colors[i];
            } else {
                col[i] = color;
            }
        }

        mesh.colors = col;
    }

    /// <summary>
    /// Concatenates vertices, indices and colours of all meshes. Each loop walks i over the output
    /// and moves j past used-up meshes, with lastMeshesVertexesCount holding where mesh j begins:
    /// meshes of 3 and 6 vertices put mesh 1's first vertex at i = 3. Empty meshes are passed over,
    /// since length 0 is never above the offset.
    /// </summary>
    private Mesh CombineMeshes(List<Mesh> meshes) {
        Mesh combinedMesh = new Mesh();
        int vCount = 0;
        int tCount = 0;

        foreach (Mesh m in meshes) {
            vCount += m.vertices.Length;
            tCount += m.triangles.Length;
        }

        Vector3[] vertices = new Vector3[vCount];
        int[] indices = new int[tCount];
        Color[] colors = new Color[vertices.Length];
        int j = 0;
        int lastMeshesVertexesCount = 0;

        for (int i = 0; i < vertices.Length; i++) {
            // !meshes[j] uses Unity's object test, which is true for a null or destroyed mesh.
            while (!meshes[j] || meshes[j].vertices.Length <= i - lastMeshesVertexesCount) {
                lastMeshesVertexesCount += meshes[j].vertices.Length;
                j++;
            }

            vertices[i] = meshes[j].vertices[i - lastMeshesVertexesCount];
        }

        j = 0;
        lastMeshesVertexesCount = 0;

        for (int i = 0; i < indices.Length; i++) {
            while (!meshes[j] || meshes[j].triangles.Length <= i - lastMeshesVertexesCount) {
                lastMeshesVertexesCount += meshes[j].triangles.Length;
                j++;
            }

            // Indices are shifted by the earlier meshes' index total, which equals their vertex
            // total for meshes built by CreateMesh.
            indices[i] = meshes[j].triangles[i - lastMeshesVertexesCount] + lastMeshesVertexesCount;
        }

        j = 0;
        lastMeshesVertexesCount = 0;

        for (int i = 0; i < colors.Length; i++) {
            while (!meshes[j] || meshes[j].colors.Length <= i - lastMeshesVertexesCount) {
                lastMeshesVertexesCount += meshes[j].colors.Length;
                j++;
            }

            colors[i] = meshes[j].colors[i - lastMeshesVertexesCount];
        }

        combinedMesh.vertices = vertices;
        combinedMesh.triangles = indices;
        combinedMesh.RecalculateNormals();
        combinedMesh.colors = colors;

        return combinedMesh;
    }

    /// <summary>
    /// Ten times over, steps through group "1"'s outline once per second, adjusting each point with
    /// TestUpdate and keeping input and result in xP, yP, xC and yC; points in the first half of
    /// the list count as the left side.
    /// </summary>
    private IEnumerator TestAntiAliasing() {
        Dictionary<string, object> data = mainData["1"] as Dictionary<string, object>;
        Dictionary<string, object> vertices = data["vertices"] as Dictionary<string, object>;
        Color color = (Color)data["color"];
        List<Vector2> externalVertices = vertices["externalVertices"] as List<Vector2>;

        for (int k = 0; k < 10; k++) {
            for (int j = 0; j < externalVertices.Count; j++) {
                bool isLeft = j < externalVertices.Count / 2;
                Dictionary<string, float> dic = TextureDataParser.TestUpdate(externalVertices[j], texture, isLeft);
                xP = dic["xP"];
                yP = dic["yP"];
                xC = dic["xC"];
                yC = dic["yC"];
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
